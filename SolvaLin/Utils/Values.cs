namespace SolvaLin.Utils
{
    public static class Values
    {
        /// <summary>
        /// The app's package is "com." + PackageName, and its intents start with the same prefix.
        /// </summary>
        public const string PackageName = "daldarix.kcapture";
    }

    public static class GlobalStringDefinitions
    {
        public const string ExternalScannerData = "ExternalScannerData";
    }
}
