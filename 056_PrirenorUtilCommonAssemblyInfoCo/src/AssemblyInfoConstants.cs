/*
 * Compile-time constants for assembly attributes and version strings; the combined version strings
 * are literals, not built from the part constants beside them.
 */
using System;

namespace Prirenor.UtilCommon.AssemblyInfoConstants
{
    /// <summary>
    /// Version information for this Prirenor Library.
    /// </summary>
    public class AssemblyInfoConstants
    {
        #region Fields

        private const string SuiteMajorVersion = "11";
        private const string SuiteDatabaseVersion = "2";
        private const string SuiteOficialVersion = "0";
        private const string SuiteDailyVersion = "000";
        /// <summary>
        /// Editing the four Suite parts above leaves this string unchanged, since it is not
        /// composed from them.
        /// </summary>
        public const string AssemblyVersion = "11.2.5.1148";

        public const int DatabaseBuildNumber = 509;

        //Modeler
        private const string ModelerMajorVersion = "1";
        private const string ModelerDatabaseVersion = "6";
        private const string ModelerOficialVersion = "110";
        private const string ModelerDailyVersion = "1222";
        /// <summary>
        /// Likewise independent of the four Modeler parts above.
        /// </summary>
        public const string ModelerAssemblyVersion = "1.6.110.21222";

        private const string sIdEdition = "2";

        public const string AssemblyEdition = "Enterprise";
        /// <summary>
        /// A const alias, so other assemblies embed this value at compile time and keep the old
        /// text until they are rebuilt.
        /// </summary>
        public const string AssemblyVersionExt = AssemblyVersion;

        public const string FullDescription = "";

        public const string AssemblyCompany = "Prirenor Group Ltd.";
        public const string AssemblyProduct = "Prirenor";
        public const string AssemblyCopyright = "Prirenor Group Ltd.";
        public const string AssemblyTrademark = "";
        public const string AssemblyCulture = "";

        /// <summary>
        /// Express and Enterprise currently hold the same suffix text.
        /// </summary>
        public const string Express = " (x64)";
        public const string Enterprise = " (x64)";
        public const string Debug = " DEBUG";

        #endregion Fields
    }
}
