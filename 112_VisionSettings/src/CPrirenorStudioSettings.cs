/*
 * Keeps one shared set of key/value settings loaded from appsettings.xml in a common application
 * data folder. The first access to Instance builds the object, which reads every add row of the
 * file into memory and decrypts each value through CAppSettings. Writing through the indexer
 * updates the matching row or appends a new one, rewrites the whole file from the DataSet, then
 * refreshes the value held in memory. Reads are served from memory only, so changes made to the
 * file by other code after loading are not seen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace Vision.Settings
{
    public class CPrirenorStudioSettings
    {
        private const string FileName = "appsettings.xml";
        private string _applicationPath;
        private string _configFile;
        /// <summary>
        /// Keeps the parsed XML so that a write can rewrite the file with all rows, not only the
        /// changed one.
        /// </summary>
        DataSet dsSettings;
        static CPrirenorStudioSettings _instance;
        /// <summary>
        /// Guards creation of the instance and every file write, so concurrent setters rewrite the
        /// file one at a time.
        /// </summary>
        static readonly object Padlock = new object();



        private CPrirenorStudioSettings()
        {
            // The collection has to exist before LoadSettingsFile fills it.
            Settings = new System.Collections.Specialized.NameValueCollection();
            //local values
            LoadSettingsFile();
        }

        //Private properties
        private System.Collections.Specialized.NameValueCollection Settings { get; set; }

        private string ApplicationPath
        {
            get
            {
                if (string.IsNullOrEmpty(_applicationPath))
                {
                    // Prefers the PrireNorStudio folder. The PrireNorMC path is used whenever the
                    // first is absent, whether or not it exists, and the result is cached.
                    _applicationPath = Path.Combine(CPathManager.CommonFilePath, Application.ProductName, "Enterprise", "PrireNorStudio");
                    if (!Directory.Exists(_applicationPath))
                    {
                        _applicationPath = Path.Combine(CPathManager.CommonFilePath, Application.ProductName, "Enterprise", "PrireNorMC");
                    }
                }
                return _applicationPath;
            }
        }

        public string ConfigFile
        {
            get
            {
                // Computed once, so a folder created later does not move the file.
                if (string.IsNullOrEmpty(_configFile))
                {
                    _configFile = Path.Combine(ApplicationPath, FileName);
                }
                return _configFile;
            }
        }

        #region Private Methods

        private void LoadSettingsFile()
        {
            dsSettings = new DataSet("Settings");
            using (var xmlReader = new System.Xml.XmlTextReader(this.ConfigFile))
            {
                // A null resolver stops the reader from fetching external DTDs or entities named
                // in the file.
                xmlReader.XmlResolver = null;
                dsSettings.ReadXml(xmlReader, XmlReadMode.Auto);
                xmlReader.Close();
            }

            string name;
            string value;
            // ReadXml maps each add element to a row of a table named add, with key and value
            // columns. This loop needs that table, so the file must contain at least one add
            // element.
            foreach (DataRow row in dsSettings.Tables["add"].Rows)
            {
                name = row["key"].ToString();
                value = row["value"].ToString();
                value = CAppSettings.DecryptString(name, value);
                // NameValueCollection.Add appends, so a key listed twice reads back as both values
                // joined by a comma.
                Settings.Add(name, value);
            }
        }

        private void UpdateSetting(string sKey, string sValue)
        {
            lock (Padlock)
            {
                // Single quotes are doubled for the DataTable.Select filter, so the key it's
                // becomes key = 'it''s'.
                var selectString = "key = '" + (sKey ?? string.Empty).Replace("'", "''") + "'";
                DataRow[] foundRows = dsSettings.Tables["add"].Select(selectString);
                if (foundRows.Length > 0)
                {
                    // Opening the writer truncates the file before the row is changed, and the
                    // whole DataSet is then written back. Only the first matching row is updated.
                    using (var writer = new System.Xml.XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8))
                    {
                        DataRow row = foundRows[0];
                        row.BeginEdit();
                        row["value"] = sValue;
                        row.EndEdit();
                        writer.Formatting = System.Xml.Formatting.Indented;
                        writer.Indentation = 4;
                        dsSettings.WriteXml(writer);
                        writer.Close();
                    }
                }
                else
                {
                    // Add takes Padlock again. Monitor locks are reentrant, so the same thread
                    // does not block.
                    Add(sKey, sValue);
                }
                // The file keeps the value as given, while memory holds the result of
                // CAppSettings.DecryptString.
                Settings[sKey] = CAppSettings.DecryptString(sValue);
            }
        }

        private void Add(string name, string value)
        {
            lock (Padlock)
            {
                using (var writer = new System.Xml.XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8))
                {
                    DataRow newRow = dsSettings.Tables["add"].NewRow();
                    newRow["key"] = name;
                    newRow["value"] = value;
                    dsSettings.Tables["add"].Rows.Add(newRow);
                    writer.Formatting = System.Xml.Formatting.Indented;
                    writer.Indentation = 4;
                    dsSettings.WriteXml(writer);
                    writer.Close();
                }
            }
        }

        #endregion

        //Public properties
        public List<string> Keys
        {
            get
            {
                // Builds a new list of all key names on every read, so the indexer's check costs
                // time in proportion to the number of settings.
                return Settings.AllKeys.ToList();
            }
        }

        //Public methods
        public string this[string name]
        {
            get
            {
                if (!Keys.Contains(name))
                {
                    return null;
                }
                return Settings[name];
            }
            set
            {
                // A set writes to disk at once and creates the key if it is absent.
                UpdateSetting(name, value);
            }
        }

        public static CPrirenorStudioSettings Instance
        {
            get
            {
                // Locking on every read lets only one thread create the instance, and the
                // constructor's file load runs inside the lock.
                lock (Padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new CPrirenorStudioSettings();
                    }
                    return _instance;
                }
            }
        }
    }
}
