/*
 * A plain holder of a level's resource name, pack number and level number, passed in the scene
 * load data.
 */
using UnityEngine;

public class StageData
{
    public string levelResource;
    public int levelPackNumber;
    public int levelNumber;

    public StageData(string levelResource, int levelPackNumber, int levelNumber)
    {
        this.levelResource = levelResource;
        this.levelPackNumber = levelPackNumber;
        this.levelNumber = levelNumber;
    }
}
