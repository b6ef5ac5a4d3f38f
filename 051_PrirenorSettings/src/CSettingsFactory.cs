/*
 * Builds one shared CAppSettings on first use, from the source named by DefaultSettingsType or,
 * when that is None, from the first source it detects. It then merges the table passed to
 * Initialize and raises OnSettingsInitialized. Initialize and Clean drop the cached object so the
 * next Settings read rebuilds it. The remaining methods export the current settings as an
 * appSettings XML document and map setting names to a canonical spelling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;
using Prirenor.Settings.FileUtil;

namespace Prirenor.Settings
{

    /// <summary>
    /// This class create a AppSettings object of several sources:
    ///    1- AppSettings default from app.config
    ///    2- CAppSettings object from command line arguments
    ///    3- CAppSettings object from external xml file
    ///
    /// This should not be used directly.  Instead you should use the CSettingsFactory to 
    /// properly set up the one you want to use. 
    ///
    /// </summary>
    public class CSettingsFactory
    {

        #region Properties

        /// <summary>
        /// Raised with a null sender on every build, including rebuilds after Initialize, Clean or
        /// an empty collection.
        /// </summary>
        public static event EventHandler<ConfigurationEventArgs> OnSettingsInitialized;

        public static CAppSettings Settings
        {
            get
            {
                // An empty collection counts as unbuilt, so a source without entries is rebuilt,
                // and the event raised, on every read.
                if (_settings == null || _settings.Count == 0)
                {
                    // With no source found, parameters given to Initialize are still served.
                    _settings = GetSettings() ?? (_htParameters != null ? new CAppConfigFileSettings(EAppSettingsSource.AppConfigFile) : null);
                    // The Initialize table is merged after the source loads; CXMLFileSettings
                    // overrides AddHashTableParams with an empty body, so the table has no effect
                    // with the XML file source.
                    if (_settings != null && _htParameters != null)
                        _settings.AddHashTableParams(_htParameters);
                    if (OnSettingsInitialized != null)
                        OnSettingsInitialized(null, new ConfigurationEventArgs { Settings = _settings });
                }
                return _settings;
            }
        }

        public static void Initialize(Hashtable htData)
        {
            // Only stores the table and drops the cache; nothing is rebuilt until Settings is next
            // read.
            _htParameters = htData;
            _settings = null;
        }

        static CAppSettings _settings;

        /// <summary>
        /// None means detect. Changing it does not drop an object that is already built, so it only
        /// affects the next build.
        /// </summary>
        public static EAppSettingsSource DefaultSettingsType
        {
            get { return _defaultSettingsType; }
            set { _defaultSettingsType = value; }
        }

        static EAppSettingsSource _defaultSettingsType = EAppSettingsSource.None;

        static Hashtable _htParameters;


        #endregion

        #region Private Methods

        /// <summary>
        /// When test framework is initialized it creates the corresponding settings object 
        /// 
        /// </summary>
        /// <returns>
        /// Invokes the corresponding constructor depending on the source of the appsettings object
        /// </returns>


        private static CAppSettings GetSettings()
        {
            var source = _defaultSettingsType;

            //Try to Detect SettingSource in case of None

            if (source == EAppSettingsSource.None)
            {
                var args = Environment.GetCommandLineArgs();
                // Detection order: any app.config appSettings entry first. Then appsettings.xml
                // under APP_BASE_PATH, joined by plain concatenation so that path must end with a
                // separator, or under CurrentApplicationCommonPath. Last comes a command line with
                // more than one argument.
                if (ConfigurationManager.AppSettings.Count > 0)
                {
                    source = EAppSettingsSource.AppConfigFile;
                }
                else if (SettingsFileManager.Exists(CAppSettings.APP_BASE_PATH + "appsettings.xml") || SettingsFileManager.Exists(CPathManager.CurrentApplicationCommonPath + @"\appsettings.xml"))
                {
                    source = EAppSettingsSource.PreferencesFile;
                }
                else if (args.Length > 1 &&
                         args[0].IndexOf("aspnet_wp.exe", StringComparison.Ordinal) < 0 &&
                         args[0].IndexOf("ASPNET_WP.EXE", StringComparison.Ordinal) < 0)
                {
                    source = EAppSettingsSource.CommandLine;
                }
                else
                {
                    // With no source, Settings builds an app config object only if Initialize
                    // supplied parameters; otherwise it stays null.
                    return null;
                }
            }

            switch (source)
            {
                case EAppSettingsSource.AppConfigFile:
                    return new CAppConfigFileSettings(EAppSettingsSource.AppConfigFile);
                case EAppSettingsSource.PreferencesFile:
                    return new CXMLFileSettings(EAppSettingsSource.PreferencesFile);
                case EAppSettingsSource.CommandLine:
                    return new CCommandLineSettings(EAppSettingsSource.CommandLine);
                // Any other source value yields no settings object.
                default:
                    return null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates a configuration file at the requested path with all AppSettings including overrided values
        /// </summary>
        /// <param name="sPath">Path where the file is created</param>
        /// <param name="sFileName">File name</param>
        /// <returns></returns>
        public static string GenerateConfigurationFile(string sPath, string sFileName)
        {
            String filePath = SettingsFileManager.PathCombine(sPath, sFileName);
            System.IO.FileStream fs = SettingsFileManager.FileModeManager(filePath, System.IO.FileMode.Create);
            // The document is saved through the stream from SettingsFileManager, and the combined
            // file path is returned.
            GenerateConfigurationFileAsXMLDocument().Save(fs);
            fs.Close();

            return filePath;
        }

        /// <summary>
        /// Generates a appsetting.xml configuration file with the options and theirs values from settings.
        /// </summary>
        public static XmlDocument GenerateConfigurationFileAsXMLDocument()
        {
            XmlDocument doc = new XmlDocument();

            //Create Document Declaration
            XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "utf-8", "");
            // With no root yet, InsertBefore with a null reference node appends, so the
            // declaration becomes the first node.
            doc.InsertBefore(declaration, doc.DocumentElement);

            //Create Document Root
            XmlNode appSettings = doc.CreateNode(XmlNodeType.Element, "appSettings", "");
            doc.AppendChild(appSettings);

            //Create Settings Document; with no settings source, appSettings stays empty
            var settings = Settings;
            if (settings == null)
                return doc;
            // Writes one add element per key in AllKeys order, with values as the settings object
            // serves them, so the file reflects merged parameters rather than a single source.
            foreach (string key in settings.AllKeys)
            {
                //Create Node   
                XmlNode node = doc.CreateNode(XmlNodeType.Element, "add", "");
                //Create Attribute to Node
                XmlAttribute attName = doc.CreateAttribute(@"key");
                attName.Value = key;
                XmlAttribute attValue = doc.CreateAttribute(@"value");
                attValue.Value = settings[key];
                //Append Attribute to element.
                if (node.Attributes != null)
                {
                    node.Attributes.Append(attName);
                    node.Attributes.Append(attValue);
                }

                //Append Node
                appSettings.AppendChild(node);
            }

            return doc;
        }

        /// <summary>
        /// Gets a boolean setting
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetBoolean(string key, bool defaultValue = false)
        {
            // Both helpers dereference Settings, so they need a detected source or Initialize
            // parameters.
            return Settings.GetBoolean(key, defaultValue);
        }

        /// <summary>
        /// Gets a setting value, convert it to typeof(T), return default value if key don't exist
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetValue<T>(string key, T defaultValue = default(T))
        {
            return Settings.GetValue(key, defaultValue);
        }

        /// <summary>
        /// For example, enabletrace returns EnableTrace; a name not in the list, an empty string or
        /// null comes back unchanged.
        /// </summary>
        public static string GetEnvironmentPropertyName(string property)
        {
            //Accept different naming convention to retain backward compatibility
            string match = new List<string> 
            { 
                "AttribMaxLengthThreshold",
                "EntityTesting",
                "EnableEmail",
                "SMTPServer",
                "SMTPSenderAcc",
                "SendEmailCopyTo",
                "Logging",
                "EnableEntityLog",
                "EnableTrace",
                "CacheExpirationCheckInterval",
                "EntityTableCacheTimeout",
                "ParamEntityInstancesThreshold",
                "CacheAvailableMemoryPercentageLimit",
                "UploadMaxFileSize",
                "UploadPath",
                "PrirenorSchedulerInterval",
                "EnableMMFactLog",
                "FarmNodes",
                "WebProjectName",
                "SOABusinessKeyEnforcement",
                "WebDavUrl",
                "WebDavFolder",
                "RepDSNDB",
                "RepProviderType",
                "LoginResource",
                "SendEmailBCCTo",
                "WebServicesTimeOut",
                "DisableAbortNotifications",
                "InterfaceThresholdTime",
                "CryptographyHashAlgorithm",
                "CryptographyEncryptionAlgorithm",
                "CryptographyKeyUrl",
                "DataStoreEnabled",
                "SkipRecipients",
                "EmailRecipient"
            }.SingleOrDefault(r => r.Equals(property, StringComparison.InvariantCultureIgnoreCase));

            if (String.IsNullOrEmpty(match))
                match = property;

            return match;
        }

        /// <summary>
        /// Drops only the cached object and the Initialize parameters; DefaultSettingsType is left
        /// as it is.
        /// </summary>
        public static void Clean()
        {
            _settings = null;
            _htParameters = null;
        }

        #endregion
    }
}
