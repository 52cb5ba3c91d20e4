/*
 * The build flavour this copy of the game runs as; null on a platform with no native audio path.
 */
public static class PlatformChecker
{
    public static PlatformTypes? PlatformType
    {
        get { return null; }
    }
}
