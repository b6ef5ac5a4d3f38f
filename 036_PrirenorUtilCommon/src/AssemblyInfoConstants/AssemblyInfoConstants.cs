namespace Prirenor.UtilCommon.AssemblyInfoConstants
{
    public class AssemblyInfoConstants
    {
        #region Suite Constants

        /// <summary>
        /// Gets the suite major version.
        /// </summary>
        /// <value>The suite major version.</value>
        private const string SuiteMajorVersion = "10";

        /// <summary>
        /// Gets the suite state version.
        /// </summary>
        /// <value>The suite state version.</value>
        private const string SuiteDatabaseVersion = "7";

        /// <summary>
        /// Gets the suite oficial version.
        /// </summary>
        /// <value>The suite oficial version.</value>
        private const string SuiteOficialVersion = "0";

        /// <summary>
        /// Gets the suite daily version.
        /// </summary>
        /// <value>The suite daily version.</value>
        private const string SuiteDailyVersion = "158";

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        /// <value>The assembly version.</value>
        public const string AssemblyVersion = SuiteMajorVersion + "." + SuiteDatabaseVersion + "." + SuiteOficialVersion + "." + "3" + SuiteDailyVersion;

        /// <summary>
        /// Gets the database build number.
        /// </summary>
        /// <value>The database build number.</value>
        public const int DatabaseBuildNumber = 368;

        #endregion

        #region Modeler Constants

        /// <summary>
        /// Gets the modeler major version.
        /// </summary>
        /// <value>The modeler major version.</value>
        private const string ModelerMajorVersion = "1";

        /// <summary>
        /// Gets the modeler state version.
        /// </summary>
        /// <value>The modeler state version.</value>
        private const string ModelerDatabaseVersion = "6";

        /// <summary>
        /// Gets the modeler oficial version.
        /// </summary>
        /// <value>The modeler oficial version.</value>
        private const string ModelerOficialVersion = "70";

        /// <summary>
        /// Gets the modeler daily version.
        /// </summary>
        /// <value>The modeler daily version.</value>
        private const string ModelerDailyVersion = SuiteDailyVersion;

        /// <summary>
        /// Gets the modeler assembly version.
        /// </summary>
        /// <value>The modeler assembly version.</value>
        public const string ModelerAssemblyVersion = ModelerMajorVersion + "." + ModelerDatabaseVersion + "." + ModelerOficialVersion + "." + "3" + ModelerDailyVersion;

        #endregion

        /// <summary>
        /// Gets the edition of the current assembly.
        /// </summary>
        /// <value>The edition.</value>
        private const string sIdEdition = "3";
        public const string AssemblyEdition = "Enterprise";

        /// <summary>
        /// Gets the company of the current assembly.
        /// </summary>
        /// <value>The company.</value>
        public const string AssemblyCompany = "Prirenor Group Ltd.";

        /// <summary>
        /// Gets the product of the current assembly.
        /// </summary>
        /// <value>The product.</value>
        public const string AssemblyProduct = "Prirenor";

        /// <summary>
        /// Gets the copyright of the current assembly.
        /// </summary>
        /// <value>The copyright.</value>
        public const string AssemblyCopyright = "Prirenor Group Ltd.";

        /// <summary>
        /// Gets the trademark of the current assembly.
        /// </summary>
        /// <value>The trademark.</value>
        public const string AssemblyTrademark = "";

        /// <summary>
        /// Gets the culture of the current assembly.
        /// </summary>
        /// <value>The culture.</value>
        public const string AssemblyCulture = "";

        /// <summary>
        /// Gets the prirenor express value.
        /// </summary>
        /// <value>The prirenor express value.</value>
        public const string Express = " (x64)";

        public const string Enterprise = " (x64)";

        /// <summary>
        /// Gets the debug value.
        /// </summary>
        /// <value>The debug value.</value>
#if DEBUG
        public const string Debug = " DEBUG";
#else
		public const string Debug = "";
#endif
    }
}
