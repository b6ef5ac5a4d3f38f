/*
 * Keeps application settings in an XML file of add elements under an appSettings root, and holds a
 * copy in the base collection for lookups. On construction the file is located under the common
 * application path, copied from a template if absent, parsed into a DataSet, and each key/value
 * row is loaded into the collection. Add and the string indexer setter reload the file and collect
 * its key-prefixed comments. They then rewrite the whole file from the DataSet rows plus the new
 * or changed entry before updating the in-memory collection. Both write paths lock on the
 * instance, and the update path may call Add while holding that lock.
 */
namespace Vision.Settings
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Xml;
    using System.Linq;
    using System.Collections.Specialized;

    /// <summary>
    /// Contains methods to read, edit and save configuration settings in an XML file
    /// </summary>
    /// <since>28/01/2016</since>
    [Serializable]
    public class CXMLFileSettings : CAppSettings
    {
        public const string FILE_NAME = "appsettings.xml";
        private string _configFile;

        /// <summary>
        /// Maps a setting key to the comment text that came before it in the file, parsed from
        /// comments of the form key:text. It is rebuilt on each ReadXMLData call and is used only
        /// to write those comments back when the file is rewritten.
        /// </summary>
        private Dictionary<string, string> keyXML { get; set; }//<key, comment>

        private string ConfigFile
        {
            get
            {
                // The path is resolved once and cached, so a later change to the common path does
                // not move the file for this instance.
                if (string.IsNullOrEmpty(_configFile))
                {
                    _configFile = Path.Combine(CPathManager.CurrentApplicationCommonPath, FILE_NAME);
                }
                return _configFile;
            }
        }

        /// <summary>
        /// Holds the latest parse of the file, with one row per add element in table add. Write
        /// paths reload it first, so each rewrite starts from what is on disk rather than from the
        /// in-memory collection.
        /// </summary>
        private DataSet dsSettings = new DataSet("Settings");

        /// <summary>
        /// Create a new XMLFileSettings object.
        /// </summary>
        public CXMLFileSettings()
        {
            this.appSettingsSrc = EAppSettingsSource.PreferencesFile;
            this.loadAppSettingsFile();
        }

        public CXMLFileSettings(EAppSettingsSource appSettingsSrc)
            : base(appSettingsSrc)
        {
            this.loadAppSettingsFile();
        }

        /// <summary>
        /// Gets or sets the value of the setting with specified key.
        /// Null is returned if the specified key does not exist
        /// </summary>
        /// <param name="name">Key name of the setting to retrieve</param>
        /// <returns>The value of the setting, or null</returns>
        /// <since>28/01/2016</since>
        public override string this[string name]
        {
            get
            {
                object value = this.BaseGet(name);
                return value == null ? null : value.ToString();
            }
            set
            {
                // Writes to disk as well as memory; an unknown key is added rather than rejected.
                this.updateSetting(name, value);
            }
        }

        public override string this[int index]
        {
            get
            {
                object value = this.BaseGet(index);
                return value == null ? null : value.ToString();
            }
        }

        /// <summary>
        /// Adds a new setting with specified key and value
        /// </summary>
        /// <param name="name">Key name of the setting to retrieve</param>
        /// <param name="value">Value of the setting to add.</param>
        /// <since>28/01/2016</since>
        public override void Add(string name, string value)
        {
            lock (this)
            {
                // Rows must be reloaded before the writer opens, because opening the writer
                // truncates the file and the rewrite is built only from dsSettings and keyXML.
                this.LoadConfigFile();
                this.ReadXMLData();
                using (XmlTextWriter writer = new XmlTextWriter(this.ConfigFile, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("appSettings");
                    this.ConfKeyAppSettings(name, value, writer);
                    // WriteEndDocument also closes the still-open appSettings element.
                    writer.WriteEndDocument();

                    //Add key and value to BaseCollecction
                    this.BaseAdd(name, CAppSettings.DecryptString(name, value));

                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Writes every existing row in file order and puts a key:text comment before any row whose
        /// key has an entry in keyXML. It then appends the new entry without a comment. Key lookup
        /// in keyXML is case-sensitive.
        /// </summary>
        private void ConfKeyAppSettings(string name, string value, XmlTextWriter writer)
        {
            DataRow[] rowSettings = this.dsSettings.Tables["add"].Select();
            if (rowSettings.Length > 0)
            {
                string comment;
                //Write all records to document in memory
                foreach (DataRow row in rowSettings)
                {
                    comment = string.Empty;
                    if (keyXML != null && keyXML.ContainsKey(row["key"].ToString()))
                    {
                        comment = string.Format("{0}:{1}", row["key"].ToString(), keyXML[row["key"].ToString()].ToString());
                    }
                    CreateKeyAppSettings(comment, row["key"].ToString(), row["value"].ToString(), writer);
                }
            }

            //Add new value
            CreateKeyAppSettings(string.Empty, name, value, writer);
        }

        
        /// <summary>
        /// A null or empty comment writes nothing before the add element.
        /// </summary>
        private static void CreateKeyAppSettings( string comment, string key, string value, XmlTextWriter writer)
        {
           if (!string.IsNullOrEmpty(comment))
                 writer.WriteComment(comment);

            writer.WriteStartElement("add");
            writer.WriteAttributeString("key", key);
            writer.WriteAttributeString("value", value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Update a setting  with specified key and value
        /// </summary>
        /// <param name="sKey">Key name of the setting to retrieve</param>
        /// <param name="sValue">Value of the setting to add.</param>
        /// <since>28/01/2016</since>
        private void updateSetting(string sKey, string sValue)
        {
            lock (this)
            {
                this.LoadConfigFile();
                // Single quotes are doubled so the key forms a valid string literal in the
                // DataTable filter; for example it's becomes 'it''s'. The match follows the
                // table's CaseSensitive setting, which is false by default, and that agrees with
                // the case-insensitive comparison used during the rewrite.
                DataRow[] row = this.dsSettings.Tables["add"].Select("key = '" + (sKey ?? string.Empty).Replace("'", "''") + "'");
                this.ReadXMLData();
                // Only an existing key is rewritten in place; a new key goes to Add, which takes
                // the same lock again. Monitor locks are re-entrant, so the nested lock does not
                // block.
                if (row.Length > 0)
                {
                    using (XmlTextWriter writer = new XmlTextWriter(this.ConfigFile, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        writer.WriteStartElement("appSettings");
                        this.ConfWriteAppSettingsUpdate(sKey, sValue, writer);
                        writer.WriteEndDocument();

                        //Add key and value to BaseCollecction
                        this.BaseSet(sKey, CAppSettings.DecryptString(sKey, sValue));

                        writer.Close();
                    }

                }
                else
                {
                    this.Add(sKey, sValue);
                }
            }
        }

        /// <summary>
        /// Rewrites the rows in file order and substitutes the new value at the row whose key
        /// equals sKey, ignoring case. That row is written with the caller's casing of sKey and
        /// without a comment. Example: rows Host=a and port=80 updated with PORT=81 are written as
        /// Host=a, then PORT=81.
        /// </summary>
        private void ConfWriteAppSettingsUpdate(string sKey, string sValue, XmlTextWriter writer)
        {
            DataRow[] rowSettings = this.dsSettings.Tables["add"].Select();
            if (rowSettings.Length > 0)
            {
                string comment;
                //Write all records to document in memory
                foreach (DataRow row in rowSettings)
                {
                    if (row["key"] != null)
                    {
                        comment = string.Empty;
                        if (row["key"].ToString().ToUpper() != sKey.ToUpper())
                        {
                            if (keyXML != null && keyXML.ContainsKey(row["key"].ToString()))
                            {
                                comment = string.Format("{0}:{1}", row["key"].ToString(), keyXML[row["key"].ToString()].ToString());
                            }
                            CreateKeyAppSettings(comment, row["key"].ToString(), row["value"].ToString(), writer);
                        }
                        else
                            CreateKeyAppSettings(string.Empty, sKey, sValue, writer);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the in-memory collection from the file rows once, at construction, adding each
        /// value as stored in the file.
        /// </summary>
        private void loadAppSettingsFile()
        {
            this.LoadConfigFile();
            // An empty DataSet means ReadXml turned no elements of the file into tables, so
            // nothing is loaded.
            if (this.dsSettings.Tables.Count > 0)
            {
                foreach (DataRow row in this.dsSettings.Tables["add"].Rows)
                    this.BaseAdd(row["key"].ToString(), row["value"].ToString());
            }
        }

        /// <summary>
        /// Ensures the directory and the file exist, refreshes keyXML, then replaces the rows of
        /// dsSettings with a fresh parse. Clear removes rows but keeps the inferred tables, so the
        /// add table from an earlier read stays in the schema.
        /// </summary>
        private void LoadConfigFile()
        {
            if (!Directory.Exists(CPathManager.CurrentApplicationCommonPath))
            {
                Directory.CreateDirectory(CPathManager.CurrentApplicationCommonPath);
                // A newly created directory gets full control for the current Windows user.
                GrantFileAccess(CPathManager.CurrentApplicationCommonPath);
            }
            this.CreateConfigFile();
            this.ReadXMLData();
            this.dsSettings.Clear();
            using (XmlTextReader xmlReader = new XmlTextReader(this.ConfigFile))
            {
                // Auto mode infers the schema: repeated add elements under the root become table
                // add, with key and value columns taken from their attributes.
                this.dsSettings.ReadXml(xmlReader, XmlReadMode.Auto);
                xmlReader.Close();
            }
        }

        /// <summary>
        /// Streams the whole file and records each comment that contains a colon. The text before
        /// the first colon becomes the key, and the text from there up to the next colon becomes
        /// the comment. If several comments share a key, the first one is kept and later ones are
        /// ignored.
        /// </summary>
        private void ReadXMLData()
        {
            XmlTextReader xmlReader = new XmlTextReader(this.ConfigFile);
            keyXML = new Dictionary<string, string>();
            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Comment:
                        if (xmlReader.Value.Contains(":"))
                        {
                            if (!keyXML.ContainsKey(xmlReader.Value.Split(':')[0].ToString()))
                                keyXML.Add(xmlReader.Value.Split(':')[0].ToString(), xmlReader.Value.Split(':')[1].ToString());
                        }
                        break;
                }
            }
            xmlReader.Close();
        }

        private void CreateConfigFile()
        {
            if (!File.Exists(this.ConfigFile))
            {
                // The template path is built by joining APP_BASE_PATH and FILE_NAME with no
                // separator, so the base path must end with one. The copy runs only when no
                // settings file exists, so the template does not replace an existing file.
                File.Copy(CAppSettings.APP_BASE_PATH + FILE_NAME, this.ConfigFile);
                GrantFileAccess(this.ConfigFile);
            }
        }

        /// <summary>
        /// Adds an allow rule that gives the current Windows user full control. ObjectInherit and
        /// ContainerInherit with NoPropagateInherit make the rule apply to the directory's
        /// immediate files and subfolders but not deeper.
        /// </summary>
        private static void GrantFileAccess(string path)
        {
            var dInfo = new DirectoryInfo(path);
            var dSecurity = dInfo.GetAccessControl();
            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
            dInfo.SetAccessControl(dSecurity);
        }

        public void Add(NameValueCollection values)
        {
        }

        public void Clear()
        {
        }

        public override void AddHashTableParams(Hashtable htParameters)
        {
        }

        public void Remove(string name)
        {
        }

        public void Set(string name, string value)
        {
        }
    }
}
