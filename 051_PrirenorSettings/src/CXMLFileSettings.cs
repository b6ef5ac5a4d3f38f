/*
 * Keeps application settings in an XML file of add elements with key and value attributes under an
 * appSettings root, and mirrors them into the base collection after passing each value through
 * DecryptString. Construction loads the file into a DataSet and copies every row into the base.
 * The string indexer reads from the base, but setting it rewrites the whole file. Each write first
 * re-reads the file into dsSettings and collects "key:text" comments into keyXML, then regenerates
 * every element with its comment and changes or appends one key. Writes lock on the instance, and
 * errors raised while writing are appended to a dated trace log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;

/// <summary>
/// Summary description for CXMLFileSettings
/// </summary>
namespace Prirenor.Settings
{
    [Serializable]
    public class CXMLFileSettings : CAppSettings
    {
        #region Define const

        /// <summary>
        /// Looked up in both APP_BASE_PATH and the common application path, so both copies must
        /// share this name.
        /// </summary>
        public const string FILE_NAME = "appsettings.xml";
        /// <summary>
        /// Cache behind ConfigFile; once resolved it is not checked again, even if the base-path
        /// file appears or disappears later.
        /// </summary>
        private string _configFile;
        /// <summary>
        /// Shared loop counter for updateSetting, reset on each call; reaching 10 ends the loop,
        /// and a successful write jumps straight to 10.
        /// </summary>
        private int _retries;
        /// <summary>
        /// Prefix of the trace log name, followed by "_" and the current day as yyyyMMdd with a
        /// .log extension.
        /// </summary>
        private const string TraceName = "Prirenor_Error_Appsettings";

        /// <summary>
        /// Maps a key to the text of a "key:text" comment found in the file, so rewrites can put
        /// each comment back above its element.
        /// </summary>
        Dictionary<string, string> keyXML { get; set; }

        string ConfigFile
        {
            get
            {
                // Resolution order: the file next to the application wins if it exists, otherwise
                // the per-application common path is used, whether or not that file exists yet.
                if (String.IsNullOrEmpty(_configFile))
                {
                    if (File.Exists(Path.Combine(APP_BASE_PATH, FILE_NAME)))
                    {
                        _configFile = Path.Combine(APP_BASE_PATH, FILE_NAME);
                    }
                    else
                    {
                        _configFile = Path.Combine(CPathManager.CurrentApplicationCommonPath, FILE_NAME);
                    }
                }

                return _configFile;
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Filled by ReadXml with an inferred schema, so the add elements become a table named
        /// "add" with key and value columns taken from their attributes.
        /// </summary>
        private DataSet dsSettings = new DataSet("Settings");

        #endregion

        #region Constructors

        public CXMLFileSettings()
            : base()
        {
            // The source must be set before loading, because the parameterless base constructor
            // does not receive it.
            appSettingsSrc = EAppSettingsSource.PreferencesFile;
            loadAppSettingsFile();
        }

        public CXMLFileSettings(EAppSettingsSource appSettingsSrc)
            : base(appSettingsSrc)
        {

            loadAppSettingsFile();
        }

        #endregion
        #region base class override

        public override string this[string name]
        {
            get
            {
                // Values in the base were already passed through DecryptString at load or write
                // time, so no further conversion happens here.
                var val = BaseGet(name);
                if (val == null)
                {
                    return null;
                }

                return val.ToString();
            }
            // Assigning persists to disk at once through updateSetting, not only in memory.
            set { updateSetting(name, value); }
        }

        public override string this[int index]
        {
            get
            {
                // Position follows the order entries entered the base: file order at load, then
                // keys added later.
                var val = BaseGet(index);
                if (val == null)
                {
                    return null;
                }

                return val.ToString();
            }
        }

        /// <summary>
        /// Add a new papam / value to configuration file
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public override void Add(string name, string value)
        {
            lock (this)
            {
                // The dataset and comment map are refreshed from disk so the rewrite below keeps
                // every entry currently in the file.
                LoadConfigFile();
                ReadXMLData();
                try
                {
                    // Opening the writer truncates the file, so every existing element must be
                    // written out again by ConfKeyAppSettings.
                    using (XmlTextWriter writer = new XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        writer.WriteStartElement("appSettings");
                        ConfKeyAppSettings(name, value, writer);
                        writer.WriteEndDocument();
                        // The raw value goes to the file, while the base receives the
                        // DecryptString result, the same form loadAppSettingsFile stores.
                        BaseAdd(name, DecryptString(name, @value));
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        // A failure to write the log is swallowed, so Add never throws from this
                        // block.
                        File.AppendAllText(Path.Combine(CPathManager.PrireNorPaths.HomeTrace, string.Format("{0}_{1}.log", TraceName, DateTime.Now.ToString("yyyyMMdd"))), "CXMLFileSettings - Add"+ex.ToString());
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Same lookup order as ConfigFile but without caching, so it checks the disk on every
        /// call.
        /// </summary>
        public static string GetConfigFilePath()
        {
            string filepath;
            if (File.Exists(Path.Combine(CAppSettings.APP_BASE_PATH, CXMLFileSettings.FILE_NAME)))
            {
                filepath = Path.Combine(CAppSettings.APP_BASE_PATH, CXMLFileSettings.FILE_NAME);
            }
            else
            {
                filepath = Path.Combine(CPathManager.CurrentApplicationCommonPath, CXMLFileSettings.FILE_NAME);
            }
            return filepath;
        }


        #region Private Methods

        /// <summary>
        /// Configure the keys states of the file appSettings.xml
        /// </summary>
        /// <param name="name">Key name</param>
        /// <param name="value">key value</param>
        /// <param name="writer">XmlTextWriter object</param>
        private void ConfKeyAppSettings(string name, string value, XmlTextWriter writer)
        {
            // Select with no filter returns all rows in table order; each is written back before
            // the new key.
            DataRow[] rows = dsSettings.Tables["add"].Select();
            if (rows.Length != 0)
            {
                foreach (DataRow dr in rows)
                {
                    string comments = string.Empty;
                    if (keyXML != null)
                        if (keyXML.ContainsKey(dr["key"].ToString()))
                            comments = string.Format("{0}:{1}", dr["key"].ToString(), keyXML[dr["key"].ToString()].ToString());

                    CreateKeyAppSettings(comments, dr["key"].ToString(), dr["value"].ToString(), writer);
                }
            }
            // The new key is written last and without a comment.
            CreateKeyAppSettings(string.Empty, name, value, writer);
        }

        /// <summary>
        /// Create a new item in appSettings xml file
        /// </summary>
        /// <param name="comment">comments associated to key</param>
        /// <param name="key">key name</param>
        /// <param name="value">key value</param>
        /// <param name="writer"> XmlTextWriter object</param>
        private static void CreateKeyAppSettings(string comment, string key, string value, XmlTextWriter writer)
        {
            // An empty comment writes nothing, so keys without a "key:text" comment get just their
            // element.
            if (!string.IsNullOrEmpty(comment))
                writer.WriteComment(comment);
            writer.WriteStartElement("add");
            writer.WriteAttributeString("key", key);
            writer.WriteAttributeString("value", value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Update the value of a key file 
        /// </summary>
        /// <param name="sKey"> Key name</param>
        /// <param name="sValue"> Key value </param>
        void updateSetting(string sKey, string sValue)
        {
            lock (this)
            {
                // Each call gets its own ten tries.
                _retries = 0;
                // Locked-file waits, failed writes and the Add path each count one try; only a
                // successful write sets the counter to 10 and stops.
                do
                {
                    FileInfo file = new FileInfo(ConfigFile);

                    if (!IsFileLocked(file))
                    {
                        LoadConfigFile();

                        // Single quotes are doubled for the DataTable filter syntax, so a key
                        // O'Neil becomes 'O''Neil'; a null key is searched as an empty string.
                        // With the DataSet's default case setting, the match ignores case.
                        DataRow[] rows = dsSettings.Tables["add"].Select("key = '" + (sKey ?? string.Empty).Replace("'", "''") + "'");
                        // Run after Select only to refresh keyXML; the matching rows were already
                        // captured.
                        ReadXMLData();
                        if (rows.Length != 0)
                        {
                            try
                            {
                                using (XmlTextWriter writer = new XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    writer.WriteStartDocument();
                                    writer.WriteStartElement("appSettings");
                                    ConfWriteAppSettingsUpdate(sKey, sValue, writer);
                                    writer.WriteEndDocument();
                                    BaseSet(sKey, DecryptString(sKey, @sValue));
                                    writer.Close();
                                    _retries = 10;
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    File.AppendAllText(Path.Combine(CPathManager.PrireNorPaths.HomeTrace, string.Format("{0}_{1}.log", TraceName, DateTime.Now.ToString("yyyyMMdd"))), "CXMLFileSettings - updateSetting"+ex.ToString());
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }
                                // A failed write is logged and counted, so up to ten attempts are
                                // made before giving up.
                                _retries++;
                            }
                        }
                        else
                        {
                            // After Add appends the key, the loop runs again; on the next pass the
                            // row is found, the update path writes it and the counter jumps to 10.
                            Add(sKey, sValue);
                            _retries++;
                        }
                    }
                    else
                    {
                        // Waits 10 ms per locked check, so ten locked checks give up after roughly
                        // 100 ms of sleeping.
                        System.Threading.Thread.Sleep(10);
                        _retries++;
                        continue;
                    }
                } while (_retries < 10);
            }

        }


        /// <summary>
        /// Validate if the appSettings.xml file are locked
        /// </summary>
        /// <param name="file">fileInfo object </param>
        /// <returns></returns>
        protected virtual bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                // An exclusive open fails with IOException when another handle has the file open;
                // a missing file raises FileNotFoundException, which is also caught and reported
                // as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    // The probe handle is released at once so the writer can open the file
                    // afterwards.
                    stream.Close();
                }
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Configure the items of the update file appSettings.xml
        /// </summary>
        /// <param name="sKey">Key name</param>
        /// <param name="sValue">Key value</param>
        /// <param name="writer">XmlTextWriter object</param>
        private void ConfWriteAppSettingsUpdate(string sKey, string sValue, XmlTextWriter writer)
        {
            DataRow[] rows = dsSettings.Tables["add"].Select();
            if (rows.Length != 0)
            {
                foreach (DataRow dr in rows)
                {
                    if (dr["key"] != null)
                    {
                        string comments = string.Empty;
                        // Keys are compared case-insensitively; the matching element is rewritten
                        // with sKey's spelling and the new value, and its comment is not written
                        // again.
                        if (dr["key"].ToString().ToUpper() != sKey.ToUpper())
                        {
                            if (keyXML != null)
                                if (keyXML.ContainsKey(dr["key"].ToString()))
                                    comments = string.Format("{0}:{1}", dr["key"].ToString(), keyXML[dr["key"].ToString()].ToString());
                            CreateKeyAppSettings(comments, dr["key"].ToString(), dr["value"].ToString(), writer);
                        }
                        else
                        {
                            CreateKeyAppSettings(string.Empty, sKey, sValue, writer);
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Load appSettings.xml file's items on collecction base
        /// </summary>
        private void loadAppSettingsFile()
        {
            LoadConfigFile();
            // ReadXml creates no tables when the file holds no add elements, so this guard skips
            // the loop for an empty settings file.
            if (dsSettings.Tables.Count > 0)
            {
                foreach (DataRow dr in dsSettings.Tables["add"].Rows)
                {
                    BaseAdd(dr["key"].ToString(), DecryptString(dr["key"].ToString(), dr["value"].ToString()));
                }
            }

        }

        /// <summary>
        /// Reading the xml file appSettings and converts it in a dataset object 
        /// </summary>
        private void LoadConfigFile()
        {
            // The common directory is created, and access granted, only the first time it is
            // missing.
            if (!Directory.Exists(CPathManager.CurrentApplicationCommonPath))
            {
                Directory.CreateDirectory(CPathManager.CurrentApplicationCommonPath);
                GrantFileAccess(CPathManager.CurrentApplicationCommonPath);
            }
            // Copies the template in when the settings file does not exist yet, so the reads below
            // have a file to open.
            CreateConfigFile();
            ReadXMLData();
            // Clear removes rows but keeps the inferred tables, so repeated loads do not pile up
            // duplicate rows.
            dsSettings.Clear();
            // The whole text is read first, so no handle on the file stays open while parsing; a
            // null XmlResolver stops external resources from being fetched.
            using (XmlTextReader read = new XmlTextReader(new StringReader(File.ReadAllText(ConfigFile))))
            {
                read.XmlResolver = null;
                dsSettings.ReadXml(read, XmlReadMode.Auto);
                read.Close();
            }
        }

        /// <summary>
        /// Add comments associated to the appSettings.xml file's keys on a dictionary  
        /// </summary>
        private void ReadXMLData()
        {
            using (XmlTextReader nodeRead = new XmlTextReader(ConfigFile))
            {
                nodeRead.XmlResolver = null;
                // Rebuilt on every call, so comments removed from the file disappear from the map.
                keyXML = new Dictionary<string, string>();
                while (nodeRead.Read())
                {
                    // For each comment, the text before the first colon is the key and the text up
                    // to the next colon is kept: "Timeout:seconds:ms" maps Timeout to "seconds".
                    // If a key has several comments, the first one wins.
                    if (nodeRead.NodeType == XmlNodeType.Comment && nodeRead.Value.Contains(":"))
                    {
                        if (!keyXML.ContainsKey(nodeRead.Value.Split(':')[0].ToString()))
                            keyXML.Add(nodeRead.Value.Split(':')[0].ToString(), nodeRead.Value.Split(':')[1].ToString());
                    }
                }
                nodeRead.Close();
            }

        }


        /// <summary>
        /// Copies appSettings base configuration in the Specific App to modify configuration.
        /// </summary>
        private void CreateConfigFile()
        {

            // Only a missing target is filled; an existing file is never overwritten by the
            // template.
            if (!File.Exists(ConfigFile))
            {
                File.Copy(APP_BASE_PATH + FILE_NAME, ConfigFile);
                GrantFileAccess(ConfigFile);
            }

        }

        /// <summary>
        /// Grant permission access to the files in the file folder configuration.
        /// </summary>
        /// <param name="path">File folder configuration(appSetting.xml)</param>
        private void GrantFileAccess(string path)
        {
            // Create a new directory with a DirectorySecurity object.
            DirectoryInfo directoryInfo = new DirectoryInfo(path);

            // Add the FileSystemAccessRule to the security settings. 
            DirectorySecurity security = directoryInfo.GetAccessControl();
            // Gives the current Windows user full control, inherited by child files and folders;
            // NoPropagateInherit limits inheritance to the immediate children.
            security.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

            // Set the new access settings.
            directoryInfo.SetAccessControl(security);
        }

        #endregion

        #region Unused members

        public void Add(System.Collections.Specialized.NameValueCollection c)
        {
        }
        public void Clear()
        {
        }

        public override void AddHashTableParams(System.Collections.Hashtable htParameters)
        {
        }

        public void Remove(string name)
        {
        }
        public void Set(string name, string value)
        {
        }

        #endregion
    }
}
