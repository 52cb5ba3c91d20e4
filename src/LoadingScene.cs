/*
 * Receives the level data broadcast when the loading scene opens and checks it for a "restarted"
 * key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingScene : MonoBehaviour
{
    public void OnLevelDataSet(System.Collections.Hashtable levelData)
    {
        levelData.ContainsKey("restarted");
    }
}
