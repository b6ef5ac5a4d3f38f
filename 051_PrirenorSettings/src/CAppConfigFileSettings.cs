using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;

namespace Prirenor.Settings
{
    /// <summary>
    /// Handle Individual settings
    /// </summary>
    [Serializable]
    public class CAppConfigFileSettings : CAppSettings
    {
        #region Constructors

        /// <summary>
        /// The source is marked as the app config file before loading, so the entries are in place
        /// once construction ends.
        /// </summary>
        public CAppConfigFileSettings()
        {
            appSettingsSrc = EAppSettingsSource.AppConfigFile;
            loadAppSettingsFile();
        }

        /// <summary>
        /// The base constructor records the source first, and the app config entries are loaded
        /// after it.
        /// </summary>
        public CAppConfigFileSettings(EAppSettingsSource appSettingsSrc):base(appSettingsSrc){
            
            //Load data in the app.config file at runtime
            loadAppSettingsFile(); 
        }

        #endregion Constructors

        #region Public Methods

        public void Add(string key, string value)
        {
            //Don't allowed to modify as was not implemented  at least
        }

        public void Add(NameValueCollection c)
        {
            //Don't allowed to modify as was not implemented  at least
        }

        /// <summary>
        /// Has no effect, and the loaded entries stay in place.
        /// </summary>
        public void Clear()
        {
        }
        public void Remove(string name)
        {
            //Don't allowed to modify as was not implemented  at least
        }

        #endregion Public Methods

        #region CAppSettings Members

        /// <summary>
        /// Return single key
        /// </summary>
        /// <remarks>
        /// Searchs by Key. Fast Retrieval. Returns null on missing key
        /// </remarks>
        public override string this[string name]
        {
            get {  
                object value = BaseGet(name);
                return value == null ? (string) null : value.ToString();
            }
            // Writes straight to the collection, unlike Add and Set, which do nothing.
            set { BaseSet(name, value); }
        }

        /// <summary>
        /// Return key value at index
        /// </summary>
        /// <remarks>
        /// Expected Index Between [0,   this.GetAllKeys().Count]
        /// </remarks>
        public override string this[int index]
        {
            get {
                object value = BaseGet(index);
                return value == null ? (string)null : value.ToString();
            }

        }

        public void Set(string name, string value)
        {
            //Don't allowed to modify as was not implemented  at least
        }

        #endregion CAppSettings Members

        #region Private Methods

        /// <summary>
        /// Called only from the constructors, so the entries reflect the file as it was read at
        /// construction.
        /// </summary>
        private void loadAppSettingsFile()
        {
            string _value = null;

            //Add the params
            foreach (string key in ConfigurationManager.AppSettings.Keys)
            {
                _value = ConfigurationManager.AppSettings[key];

                // Protected values are decrypted here, so every read returns plain text.
                if (IsEncrypted(_value))
                    base.BaseAdd(key, DecryptString(key, _value));
                else
                    base.BaseAdd(key, _value);
            }
        }

        #endregion Private Methods

        #region Implement abstract methods

        /// <summary>
        /// Check the parameters in appsettings file and merge with params sent as dictionary
        /// </summary>
        /// <param name="htParameters">List of parameters that are not included in appsettings file but we want use it on settingsContainer</param>
        public override void AddHashTableParams(Hashtable htParameters)
        {
            IEnumerator i = htParameters.Keys.GetEnumerator();
            while (i.MoveNext())
            {
                var key = i.Current.ToString();
                var value = htParameters[i.Current].ToString();
                // Keys already loaded from the app config file win, and the table only fills in
                // missing keys. If both hold "Timeout", the app config value stays.
                if (BaseGet(key) == null)
                {
                    if (IsEncrypted(value))
                        BaseAdd(key, DecryptString(key, value));
                    else
                        BaseAdd(key, value);
                }
            }
        }

        #endregion Implement abstract methods
    }
}
