/*
 * Stand-in for the analytics service: events, with their LitJson payloads, go to the log.
 */
using LitJson;
using UnityEngine;

public class AnalysisManager
{
    private static AnalysisManager instance;

    public static AnalysisManager Instance
    {
        get { return instance ?? (instance = new AnalysisManager()); }
    }

    public void Initialize()
    {
        Debug.Log("AnalysisManager: initialized");
    }

    public void onEvent(string eventName, JsonData data = null)
    {
        Debug.Log("AnalysisManager: " + eventName + (data == null ? "" : " " + data.ToJson()));
    }
}
