using System;


namespace Vision.Settings
{
    /// <summary>
    /// This class allow read settings from application command line windows
    /// </summary>
    [Serializable]
    public class CCommandLineSettings : CAppSettings
    {
        string[] sArgs;

        public CCommandLineSettings()
        {
            appSettingsSrc = EAppSettingsSource.CommandLine;
            loadAppSettings();
        }

        public CCommandLineSettings(EAppSettingsSource appSettingsSrc) : base(appSettingsSrc)
        {
            loadAppSettings();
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
            // Assignments are discarded; the command line is the only source.
            set
            {
            }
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
        /// Loads the application arguments into the container
        /// These arguments has the following form - /arg1name:arg1value. 
        /// </summary>
        private void loadAppSettings()
        {
            sArgs = Environment.GetCommandLineArgs();
            if (sArgs != null)
            {
                // Index 0 is the program path, so parsing starts at 1.
                for (int i = 1; i < sArgs.Length; i++)
                {
                    // Expected form is /name:value, e.g. "/Project:Demo" gives key "Project" and
                    // value "Demo". An argument with a second colon, such as
                    // "/WorkingPath:C:\Work", splits only at the first colon.
                    string[] sArg = sArgs[i].Split(new char[] { ':' }, 2);
                    if (sArg.Length == 2 && sArg[0].IndexOf("/") >= 0)
                    {
                        // The first character is dropped whatever it is, while the check above
                        // accepts a slash anywhere in the name.
                        string key = sArg[0].Substring(1);
                        // "&nbsp;" stands for a space, letting a value with spaces travel as one
                        // argument.
                        string value = sArg[1].Replace("&nbsp;", " ");
                        // Unlike the config file source, every value goes through DecryptString
                        // without an IsEncrypted check.
                        BaseAdd(key, DecryptString(key, value));
                    }
                }
            }
        }

        public void Add(string key, string value)
        {
        }

        public void Add(System.Collections.Specialized.NameValueCollection c)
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

        /// <summary>
        /// Parameters passed to CSettingsFactory.Initialize are not merged into this source.
        /// </summary>
        public override void AddHashTableParams(System.Collections.Hashtable htParameters)
        {
        }

        public void Set(string name, string value)
        {
        }
        #endregion
    }
}
