/*
 * The build flavour this copy of the game runs as: Android on an Android device, else the test
 * build (a player off the device, which still takes the native audio path where an entry asks
 * for it).
 */
using UnityEngine;

public static class PlatformChecker
{
    public static PlatformTypes? PlatformType
    {
        get { return Application.platform == RuntimePlatform.Android ? PlatformTypes.Android : PlatformTypes.Test; }
    }
}
