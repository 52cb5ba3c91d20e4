namespace ALLETOR
{
    /*
     * Whether this is a debug build: debug builds assert clean save parsing and show debug
     * controls.
     */
    public static class DebugMode
    {
        public static bool IsDebug
        {
            get { return UnityEngine.Debug.isDebugBuild; }
        }
    }
}
