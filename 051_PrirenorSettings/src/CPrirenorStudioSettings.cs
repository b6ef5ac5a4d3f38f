/*
 * Holds one shared set of key/value settings read from appsettings.xml in a per-channel folder
 * under CPathManager.CommonFilePath. The first read of Instance builds the object, which loads the
 * XML into a DataSet, decrypts each "add" row's value and caches it in a NameValueCollection.
 * Assigning through the indexer edits the matching row or appends a new one, rewrites the whole
 * file from the DataSet, then refreshes the cached value. Padlock serializes instance creation and
 * every write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace Prirenor.Settings
{
    /// <summary>
    /// Settings file for prirenor studio
    /// </summary>
    public class CPrirenorStudioSettings
    {
        #region Fields

        /// <summary>
        /// Shared by Instance, UpdateSetting and Add; the lock is reentrant, so Add taking it again
        /// inside UpdateSetting does not block.
        /// </summary>
        private static readonly object Padlock = new object();
        private const string FileName = "appsettings.xml";
        public const string pathforSettings = "Prirenor";
        private string _applicationPath;
        private string _configFile;
        private DataSet _dsSettings;
        private static CPrirenorStudioSettings _instance;
        private const string TraceName = "Prirenor_Error_Appsettings";

        #endregion Fields

        #region Constructor

        private CPrirenorStudioSettings()
        {
            this.Settings = new NameValueCollection();
            LoadSettingsFile();
        }

        #endregion Constructor

        #region Properties

        private NameValueCollection Settings { get; set; }

        private string ApplicationPath
        { 
            get
            {
                // Computed once and cached as CommonFilePath\Prirenor\Enterprise\PrirenorStudio
                // followed by the channel name.
                if (string.IsNullOrEmpty(_applicationPath))
                {
                    var path = new DirectoryInfo(Application.StartupPath).Parent.FullName;
                    var channel1 = "PrirenorStudio" + CAppSettings.ExecutingChannelName;
                    var channel2 = "PrirenorStudio" + CAppSettings.ExecutingChannelName;
                    _applicationPath = Path.Combine(CPathManager.CommonFilePath, pathforSettings , "Enterprise",  channel1);

                    if (!Directory.Exists(_applicationPath))
                        _applicationPath = Path.Combine(CPathManager.CommonFilePath, pathforSettings, "Enterprise", channel2);
                }
                return _applicationPath;
            }
        }

        public string ConfigFile
        {
            get {
                // Built once from ApplicationPath and reused by every load and write.
                if (String.IsNullOrEmpty(_configFile))
                {
                    _configFile = Path.Combine(ApplicationPath, FileName);
                }
                return _configFile;
            }
        }

        #endregion Properties

        #region Operations

        private void LoadSettingsFile()
        {
            _dsSettings = new DataSet("Settings");

            using (XmlTextReader xmlSetting = new XmlTextReader(ConfigFile))
            {
                // With no resolver, the reader does not fetch external resources referenced by the
                // file.
                xmlSetting.XmlResolver = null;
                _dsSettings.ReadXml(xmlSetting, XmlReadMode.Auto);
                xmlSetting.Close();
            }

            // The file must hold add elements carrying key and value, since table "add" and those
            // columns are read directly. A key listed twice is appended to the collection, so the
            // indexer returns both values joined by a comma.
            foreach (DataRow row in _dsSettings.Tables["add"].Rows)
            {
                var key = row["key"].ToString();
                var value = row["value"].ToString();
                value = CAppSettings.DecryptString(key, value);
                Settings.Add(key, value);
            }
        }

        private void UpdateSetting(string sKey, string sValue)
        {
            lock (Padlock)
            {
                //Update setttings
                DataRow[] rows = _dsSettings.Tables["add"].Select(String.Format("key = '{0}'", (sKey ?? string.Empty).Replace("'", "''")));
                if (rows.Length != 0)
                {
                    try
                    {
                        // Opening the writer replaces the file's contents, and only the first
                        // matching row is edited before the whole DataSet is written back.
                        using (XmlTextWriter _writer = new XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8))
                        {
                            DataRow row = rows[0];
                            row.BeginEdit();
                            row["value"] = sValue;
                            row.EndEdit();

                            _writer.Formatting = Formatting.Indented;
                            _writer.Indentation = 4;

                            _dsSettings.WriteXml(_writer);
                            _writer.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            var newLine = "CPrirenorStudioSettings - UpdateSetting" + ex.ToString();
                            // Failures are appended to a per-day log named from TraceName and the
                            // date; an error while logging is ignored.
                            File.AppendAllText(Path.Combine(CPathManager.PrireNorPaths.HomeTrace, String.Format("{0}_{1}.log", TraceName, DateTime.Now.ToString("yyyyMMdd"))), newLine);
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    //Add setting if doesn't exist
                    this.Add(sKey, sValue);
                }

                //Update cached settings
                this.Settings[sKey] = CAppSettings.DecryptString(sValue);
            }
        }

        private void Add(string name, string value)
        {
            lock (Padlock)
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8))
                {
                    // The new row is added to the DataSet, and the complete DataSet is written
                    // over the file.
                    var row = _dsSettings.Tables["add"].NewRow();
                    row["key"] = name;
                    row["value"] = value;
                    _dsSettings.Tables["add"].Rows.Add(row);
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.Indentation = 4;

                    _dsSettings.WriteXml(xmlWriter);
                    xmlWriter.Close();
                }
            }
        }

        #endregion Operations

        #region Indexers

        public string this[string name]
        {
            get
            {
                // Keys is a case-sensitive list, so a name that differs from the stored key only
                // in case returns null here.
                if (!Keys.Contains(name))
                    return null;

                return Settings[name];

            }
            set
            {
                UpdateSetting(name, value);
            }
        }

        public List<String> Keys
        {
            // A new list is built on each call, so changing it does not affect the stored
            // settings.
            get { return Settings.AllKeys.ToList(); }
        }

        #endregion Indexers

        #region Singleton Instance

        public static CPrirenorStudioSettings Instance
        {
            get
            {
                // The check and the creation share the lock, so concurrent callers get a single
                // instance.
                lock (Padlock)
                {
                    if (_instance == null)
                        _instance = new CPrirenorStudioSettings();

                    return _instance;
                }
            }
        }

        #endregion Singleton Instance
    }
}
