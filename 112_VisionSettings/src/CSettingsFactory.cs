using System;
using System.Xml;
using System.IO;
using System.Collections;

namespace Vision.Settings
{
    /// <summary>
    /// Entry point for settings. It picks a source once and caches it until Initialize or Clean
    /// resets it.
    /// </summary>
    public class CSettingsFactory
    {

        //variable who contains the configuration file settings
        private static CAppSettings settings;

        //Hash Table containing additional params
        static Hashtable htParameters;

        public static CAppSettings Settings
        {
            get
            {
                // An empty collection is treated like a missing one, so a source with no keys is
                // rebuilt on every access.
                if (settings == null || settings.Count == 0)
                {
                    //Do Initialization
                    // With no source found, parameters given to Initialize are still served.
                    settings = getSettings() ?? (htParameters != null ? new CAppConfigFileSettings(EAppSettingsSource.AppConfigFile) : null);
                    // Extra parameters are merged after loading. Whether they apply depends on the
                    // source's AddHashTableParams.
                    if (settings != null && htParameters != null)
                        settings.AddHashTableParams(htParameters);
                }
                return settings;
            }
        }

        /// <summary>
        /// Initializes the factory settings with temporal hashtable 
        /// </summary>
        /// <param name="htData"></param>
        public static void Initialize(Hashtable htData)
        {
            // Clearing the cache makes the next Settings read rebuild the source and merge these
            // parameters.
            htParameters = htData;
            settings = null;
        }

        /// <summary>
        /// None means detect the source automatically; any other value skips detection.
        /// </summary>
        private static EAppSettingsSource m_oDefaultSettingsType = EAppSettingsSource.None;
        public static EAppSettingsSource DefaultSettingsType
        {
            get
            {
                return m_oDefaultSettingsType;
            }
            set
            {
                m_oDefaultSettingsType = value;
            }
        }


        private static CAppSettings getSettings()
        {
            //if Settings type predefined not done, do it automatic
            EAppSettingsSource oAutomaticSettingsSource = DefaultSettingsType;
            if (DefaultSettingsType == EAppSettingsSource.None)
            {
                //This is a hack for the aspnet process because when the application start, before our code of settings, the .net framework read the application configuration file


                string[] sArgs = Environment.GetCommandLineArgs();





                // Detection order: app config with any key, then appsettings.xml beside the
                // application or in its common data folder, then the command line. The command
                // line needs at least one argument beyond the program path and skips the ASP.NET
                // worker process, matched in all-lower or all-upper case only.
                if (System.Configuration.ConfigurationManager.AppSettings.Count > 0)
                {
                    oAutomaticSettingsSource = EAppSettingsSource.AppConfigFile;
                }
                else if (File.Exists(CAppSettings.APP_BASE_PATH + "appsettings.xml") || File.Exists(CPathManager.CurrentApplicationCommonPath + '\\' + "appsettings.xml"))
                {
                    oAutomaticSettingsSource = EAppSettingsSource.PreferencesFile;
                }
                else if (sArgs.Length > 1 && sArgs[0].IndexOf("aspnet_wp.exe", System.StringComparison.Ordinal) < 0 && sArgs[0].IndexOf("ASPNET_WP.EXE", System.StringComparison.Ordinal) < 0)
                {
                    oAutomaticSettingsSource = EAppSettingsSource.CommandLine;
                }
                else
                {
                    return null;
                }
            }

            switch (oAutomaticSettingsSource)
            {
                case EAppSettingsSource.AppConfigFile:
                    return new CAppConfigFileSettings(EAppSettingsSource.AppConfigFile);
                case EAppSettingsSource.PreferencesFile:
                    return new CXMLFileSettings(EAppSettingsSource.PreferencesFile);
                case EAppSettingsSource.CommandLine:
                    return new CCommandLineSettings(EAppSettingsSource.CommandLine);
            }

            return null;
        }

        /// <summary>
        /// Generates a configuration file based on the information that is in the settings passed
        /// </summary>
        /// <param name="sPath">Path where the configuration file will be generated</param>
        /// <param name="sFileName">File name</param>
        /// <returns>Returns the path of the configuration file generated</returns>
        public static string GenerateConfigurationFile(string sPath, string sFileName)
        {
            string sConfigurationFileName = System.IO.Path.Combine(sPath, sFileName);
            // FileMode.Create overwrites an existing file of the same name.
            FileStream fs = new FileStream(sConfigurationFileName, System.IO.FileMode.Create);
            XmlDocument xmlConfigFile = GenerateConfigurationFileAsXMLDocument();
            xmlConfigFile.Save(fs);
            fs.Close();
            return sConfigurationFileName;
        }

        /// <summary>
        /// Generates a configuration file based on the information that is in the settings passed
        /// </summary>
        /// <returns>Returns an XML document</returns>
        public static XmlDocument GenerateConfigurationFileAsXMLDocument()
        {
            //Creates the resultant xml document
            XmlDocument xmlConfigFile = new XmlDocument();

            XmlDeclaration xmldecl = xmlConfigFile.CreateXmlDeclaration("1.0", "utf-8", "");
            // The document is still empty, so DocumentElement is null and the declaration is added
            // as the first node.
            xmlConfigFile.InsertBefore(xmldecl, xmlConfigFile.DocumentElement);

            XmlNode configurationNode = xmlConfigFile.CreateNode(XmlNodeType.Element, "configuration", "");
            xmlConfigFile.AppendChild(configurationNode);

            XmlNode appSetting = xmlConfigFile.CreateNode(XmlNodeType.Element, "appSettings", "");
            configurationNode.AppendChild(appSetting);

            // Values are written as the settings indexer returns them, so values decrypted at load
            // are written in plain form. With no settings source, appSettings stays empty.
            CAppSettings oSettings = CSettingsFactory.Settings;
            if (oSettings == null)
                return xmlConfigFile;
            foreach (string sCurrentProp in oSettings.AllKeys)
            {
                XmlNode appAdd = xmlConfigFile.CreateNode(XmlNodeType.Element, "add", "");

                XmlAttribute appKeyAtrib = xmlConfigFile.CreateAttribute("key");
                appKeyAtrib.Value = sCurrentProp;

                XmlAttribute appValueAtrib = xmlConfigFile.CreateAttribute("value");
                appValueAtrib.Value = oSettings[sCurrentProp];

                if (appAdd.Attributes != null)
                {
                    appAdd.Attributes.Append(appKeyAtrib);
                    appAdd.Attributes.Append(appValueAtrib);
                }

                appSetting.AppendChild(appAdd);
            }

            return xmlConfigFile;
        }

        /// <summary>
        /// Drops both the cached settings and the extra parameters. The next read detects the
        /// source again without them.
        /// </summary>
        public static void Clean(){
            settings = null;
            htParameters = null;
	
        }

    }
}
