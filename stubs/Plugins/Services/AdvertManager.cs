/*
 * Stand-in for the rewarded-video ad service: there is no ad network here, so a requested video
 * plays to its end at once and onRewardVideoResult hears true.
 */
using System;
using UnityEngine;

public class AdvertManager
{
    private static AdvertManager instance;

    public Action<bool> onRewardVideoResult;

    public static AdvertManager Instance
    {
        get { return instance ?? (instance = new AdvertManager()); }
    }

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        IsInitialized = true;
    }

    public void ShowRewardVideo()
    {
        Debug.Log("AdvertManager: rewarded video played to its end");
        if (onRewardVideoResult != null) onRewardVideoResult(true);
    }
}
