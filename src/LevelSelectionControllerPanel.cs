/*
 * Turns 1-based level pack and level numbers into a StageData and loads the in-game scene with it.
 */
using ALLETOR.GuiManager;
using UnityEngine;
using System.Collections;

public class LevelSelectionControllerPanel : GiuPanel {

    private int levelPackNumber;

    /// <summary>
    /// Must be called before LoadLevel; pack 1 maps to index 0, and the default 0 gives -1.
    /// </summary>
    public void LevelPack(int levelPack = 0)
    {
        levelPackNumber = levelPack - 1;
    }

    public void LoadLevel (int level)
    {
        int levelNum = level - 1;
        StageData stageData = new StageData (PrefabDatabase.Instance.levelPacks [levelPackNumber].levelResources [levelNum], levelPackNumber, levelNum);
	    Hashtable parameters = new Hashtable ();
        parameters.Add ("stageData", stageData);
        SceneLoader.LoadLevel((int)Scenes.Ingame, parameters);
	}
}
