/*
 * The build flavour the game runs as: Android with the native audio plugin, the plain Android app,
 * Oculus, or a test build.
 */
public enum PlatformTypes
{
    Android,
    AndroidApp,
    Oculus,
    Test
}
