using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;

namespace Vision.Settings
{
    /// <summary>
    /// This class allow read settings from application configuration file
    /// </summary>
    [Serializable]
    public class CAppConfigFileSettings : CAppSettings
    {
        /// <summary>
        /// Records the source here because this constructor does not pass one to the base.
        /// </summary>
        public CAppConfigFileSettings()
        {
            appSettingsSrc = EAppSettingsSource.AppConfigFile;
            loadAppSettingsFile();
        }

        public CAppConfigFileSettings(EAppSettingsSource appSettingsSrc) : base(appSettingsSrc)
        {
            loadAppSettingsFile();
        }

        #region Override properties
        /// <summary>
        /// When you override the Item property, you are required to perform the following tasks:
        /// Return a value for an existing key: Return the value associated with the specified key name.
        /// Return a null value when the key doesn't exist.
        /// Return an Item value with given index; if not return null.
        /// Add a given key name/value pair if it doesn't exist or modify an existing key's value.
        /// </summary>
        public override string this[string name]
        {
            get
            {
                object propValue = BaseGet(name);
                if (propValue == null)
                {
                    return null;
                }
                return propValue.ToString();
            }
            // Assignments are discarded. Values come only from the config file and from parameters
            // merged in AddHashTableParams.
            set
            { }
        }

        /// <summary>
        /// When you override the Item property, you are required to perform the following tasks:
        /// Return a value for an existing key: Return the value associated with the specified key name.
        /// Return a null value when the key doesn't exist.
        /// Return an Item value with given index; if not return null.
        /// Add a given key name/value pair if it doesn't exist or modify an existing key's value.
        /// </summary>
        public override string this[int index]
        {
            get
            {
                object propValue = BaseGet(index);
                if (propValue == null)
                {
                    return null;
                }
                return propValue.ToString();
            }
        }
        #endregion

        #region Overriding BaseClass methods

        /// <summary>
        /// Does nothing, like Clear, Remove and Set below, so loaded values cannot be changed or
        /// removed through these calls.
        /// </summary>
        public void Add(string key, string value)
        {
        }

        public void Add(NameValueCollection c)
        {
        }

        /// <summary>
        /// Clear item
        /// </summary>
        public void Clear()
        {
        }

        public void Remove(string name)
        {
        }

        public void Set(string name, string value)
        {
        }

        private void loadAppSettingsFile()
        {
            foreach (string key in ConfigurationManager.AppSettings.Keys)
            {
                string value = ConfigurationManager.AppSettings[key];
                // Only values recognised by IsEncrypted are decrypted. Plain values are stored
                // exactly as written in the config file.
                if (IsEncrypted(value))
                {
                    BaseAdd(key, DecryptString(key, value));
                }
                else
                {
                    BaseAdd(key, value);
                }
            }
        }

        /// <summary>
        /// Merges extra parameters without overriding them: a key already loaded from the config
        /// file keeps its value.
        /// </summary>
        public override void AddHashTableParams(System.Collections.Hashtable htParameters)
        {
            System.Collections.IEnumerator myEnumerator = htParameters.Keys.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Keys and values are taken via ToString, so non-string entries are stored as
                // their text form.
                string key = myEnumerator.Current.ToString();
                string value = htParameters[myEnumerator.Current].ToString();
                if (BaseGet(key) == null)
                {
                    if (IsEncrypted(value))
                    {
                        BaseAdd(key, DecryptString(key, value));
                    }
                    else
                    {
                        BaseAdd(key, value);
                    }
                }
            }
        }
        #endregion
    }
}
