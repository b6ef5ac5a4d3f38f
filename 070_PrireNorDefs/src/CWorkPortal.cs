namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for CWorkPortal.
    /// </summary>
    public class CWorkPortal
    {
        //Prefix used by Prirenor content
        public static string pfxPrirenor = "WPbiz";

        //Prefix for Application content files
        public static string pfxApplication = "WPA_";

        //Prefix for Process content files
        public static string pfxProcess = "WPP_";

        //Prefix for SubProcess content (usually it is not used due to content may be child of process function)
        public static string pfxSubProcess = "WPSP_";

        /// <summary>
        /// These are public static fields rather than constants, so any code can reassign them at
        /// run time and every later reader sees the change.
        /// </summary>
        public static string colSettingsKey = "settingsKey";
        public static string colSettingsValue = "settingsValue";
        public static string dataImplementation = "OWPSettingsImplementation";
        public static string localizationSettings = "OWPSettingsLocalization";
    }
}
