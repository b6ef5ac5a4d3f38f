namespace Prirenor.Diagnostics.Collector.Database
{
    using System;
    using Prirenor.Settings;
    using System.Text;
    using System.Reflection;
    using System.Globalization;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;

    /// <summary>
    /// Provides in-server methods to access the database with minimal dependencies.
    /// </summary>
    public static class DatabaseHelper
    {
        private static Assembly _daAssembly;
        private static Type dbFactoryType;
        private static bool mockDatabase = false;

        static DatabaseHelper()
        {
            // Read once in the static constructor, so changing this setting takes effect only
            // after the process restarts.
            mockDatabase = CSettingsFactory.GetBoolean("MockDatabaseForDiagnostics", false);

            if (_daAssembly == null)
            {
                // The data-access assembly is loaded by name and bound through reflection and
                // dynamic calls, so renaming its types or methods breaks this only at run time.
                _daAssembly = Assembly.Load("Prirenor.DA");
            }

            // Load type CDatabaseFactory
            dbFactoryType = _daAssembly.GetType("Prirenor.DA.CDatabaseFactory");
        }

        #region Private Methods

        /// <summary>
        /// Returns the DBFactory.DataProvider object that is used to query the database.
        /// </summary>
        private static dynamic GetDataProvider()
        {
                // A null-conditional is used here, but if getDatabaseFactory is not found the null
                // result makes the dynamic call below throw.
                dynamic dbFactory = dbFactoryType.GetMethod("getDatabaseFactory")?.Invoke(null, null);

                return dbFactory.createDataProvider();
   
        }

        #endregion

        /// <summary>
        /// Begin a database Transaction.
        /// </summary>
        /// <returns>True if the transaction was correctly started, false otherwise.</returns>
        public static bool BeginTransaction()
        {
            // In mock mode no transaction is opened; Commit and Rollback skip the database the
            // same way.
            if (mockDatabase)
                return true;

            // Any failure to start the transaction is reported as false rather than thrown, so
            // callers must check the result.
            try
            {
                dynamic dataProvider = GetDataProvider();
                dataProvider.BeginTransaction();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Commit a database transaction.
        /// </summary>
        public static void Commit()
        {
            if (mockDatabase)
                return;

            dynamic dataProvider = GetDataProvider();
            dataProvider.Commit();
        }

        /// <summary>
        /// Rollback a database transaction.
        /// </summary>
        public static void Rollback()
        {
            if (mockDatabase)
                return;

            dynamic dataProvider = GetDataProvider();
            dataProvider.Rollback();
        }

        /// <summary>
        /// The mock returns the bundled default settings with only DiagnosticsEnabled taken from
        /// local settings, which defaults to true.
        /// </summary>
        private static string GetDiagnosticsSettingsMock()
        {
            bool diagnosticsEnabled = CSettingsFactory.GetBoolean("DiagnosticsEnabled", true);

            JObject diagnosticsJson = JObject.Parse(Properties.Resources.DefaultDiagnosticsSettings);
            diagnosticsJson["DiagnosticsEnabled"] = diagnosticsEnabled;
            return diagnosticsJson.ToString(Formatting.Indented);
        }

        /// <summary>
        /// Query the database for diagnostics settings, and return them as a Json in raw format.
        /// </summary>
        /// <returns>A Json object with the diagnostics settings, if the settings exist in the database, or null otherwise.</returns>
        public static string QueryDiagnosticsSettings()
        {
            if (mockDatabase)
                return GetDiagnosticsSettingsMock();

            dynamic dataProvider = GetDataProvider();
            // The stored blob is decoded as UTF-16 (Encoding.Unicode) and must stay in step with
            // how Create and Update encode it.
            byte[] settingsJson = (byte[])dataProvider.RunQueryScalar("SELECT SettingContent FROM BADATACATALOG WHERE SettingName = 'DiagnosticsSettings'");
            if (settingsJson == null)
                return null;
            return Encoding.Unicode.GetString(settingsJson);
        }

        /// <summary>
        /// Create default diagnostics settings in the database, and return them as a Json in raw format.
        /// </summary>
        /// <returns>A Json object with the default diagnostics settings, if the settings were inserted successfully in the database, or null otherwise.</returns>
        public static string CreateDiagnosticsSettings()
        {
            if (mockDatabase)
                return GetDiagnosticsSettingsMock();

            // Encoded as UTF-16 to match the decoding in QueryDiagnosticsSettings; the byte length
            // is passed as the parameter size.
            byte[] settingsJson= Encoding.Unicode.GetBytes(Properties.Resources.DefaultDiagnosticsSettings);

            dynamic dataProvider = GetDataProvider();
            // Each insert gets a fresh OwnerId, so calling this twice adds a second
            // DiagnosticsSettings row instead of replacing the first.
            dataProvider.AddParameter("OwnerId", Prirenor.DA.Defs.EDataType.Guid, 0, Guid.NewGuid());
            dataProvider.AddParameter("SettingContent", Prirenor.DA.Defs.EDataType.Image, settingsJson.Length, settingsJson);
            dataProvider.RunQuery("INSERT INTO BADATACATALOG(OwnerId,SettingName,SettingContent)VALUES(@OwnerId,'DiagnosticsSettings',@SettingContent)");

            if (settingsJson == null)
                return null;
            return Encoding.Unicode.GetString(settingsJson);
        }

        /// <summary>
        /// Updates the diagnostics settings in the database and return them as a Json in raw format.
        /// </summary>
        /// <returns>A Json object with the updated diagnostics settings, if the settings were updated successfully in the database, or null otherwise.</returns>
        public static string UpdateDiagnosticsSettings(string diagnosticsSettingsJson)
        {
            // In mock mode the input is echoed back unchanged and nothing is stored.
            if (mockDatabase)
                return diagnosticsSettingsJson;

            byte[] settingsJson = Encoding.Unicode.GetBytes(diagnosticsSettingsJson);
            dynamic dataProvider = GetDataProvider();
            dataProvider.AddParameter("SettingContent", Prirenor.DA.Defs.EDataType.Image, settingsJson.Length, settingsJson);
            // The update has no existence check; if no settings row exists yet, no row is changed.
            dataProvider.RunQuery("UPDATE BADATACATALOG SET SettingContent = @SettingContent WHERE SettingName ='DiagnosticsSettings'");

            if (settingsJson == null)
                return null;
            return Encoding.Unicode.GetString(settingsJson);
        }

        internal static void InsertCacheCommand()
        {
            if (mockDatabase)
                return;

            // The prefix is the current UTC tick count as invariant digits, e.g.
            // "638000000000000000", so culture settings cannot change its form.
            var prefix = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);

            dynamic dataProvider = GetDataProvider();

            dataProvider.AddParameter("csprefix", Prirenor.DA.Defs.EDataType.Text, prefix.Length, prefix);
            // Queues a LOADDIAG command so that servers reading the cache sync table reload
            // diagnostics settings.
            dataProvider.RunQuery("INSERT INTO BACACHESYNC(cscommand,csprefix) VALUES('LOADDIAG', @csprefix)");
        }

        /// <summary>
        /// Get the current processes environment prefix, or an empty string if the environment is not recognized.
        /// </summary>
        public static string GetEnvironmentPrefix()
        {
            if (mockDatabase)
                return "DEV";

            dynamic dataProvider = GetDataProvider();
            // A null result from the query makes the StartsWith calls below throw, so a missing
            // Environment row surfaces as an exception rather than an empty prefix.
            string environment = (string)dataProvider.RunQueryScalar("SELECT BAValue FROM bizagiinfo WHERE BAInfo = 'Environment'");

            // Order matters: each test is a prefix match, so longer names must come before the
            // shorter names they start with. "TestOptional" is checked before "Test" and
            // "DevelopmentOffline" before "Development"; swapping them would map "TestOptional" to
            // "TEST".
            if (environment.StartsWith("TestOptional", StringComparison.OrdinalIgnoreCase))
                return "TSTO";
            if (environment.StartsWith("DevelopmentOffline", StringComparison.OrdinalIgnoreCase))
                return "OFFL";
            if (environment.StartsWith("Development", StringComparison.OrdinalIgnoreCase))
                return "DEV";
            if (environment.StartsWith("Test", StringComparison.OrdinalIgnoreCase))
                return "TEST";
            if (environment.StartsWith("Production", StringComparison.OrdinalIgnoreCase))
                return "PROD";
            if (environment.StartsWith("Staging", StringComparison.OrdinalIgnoreCase))
                return "STAG";
            if (environment.StartsWith("Upgrade", StringComparison.OrdinalIgnoreCase))
                return "UPGR";
            return string.Empty;
        }
    }
}
