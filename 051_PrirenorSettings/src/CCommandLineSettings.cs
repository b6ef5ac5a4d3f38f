#region Using declarations

using System;
using System.Collections;
using System.Collections.Specialized;

#endregion Using declarations

namespace Prirenor.Settings
{
    /// <summary>
    /// Handle Individual settings
    /// </summary>
    [Serializable]
    public class CCommandLineSettings : CAppSettings
    {
        #region Fields

        private string[] sArgs;

        #endregion Fields

        #region Constructors

        public CCommandLineSettings()
        {
            appSettingsSrc = EAppSettingsSource.CommandLine;
            loadAppSettings();
        }

        public CCommandLineSettings(EAppSettingsSource appSettingsSrc):base(appSettingsSrc){
          
            loadAppSettings();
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

        public void Clear()
        {
        }

        public void Remove(string name)
        {
            //Don't allowed to modify as was not implemented  at least
        }

        #endregion Public Methods

        #region CAppSettings Members

        public override string this[string name]
        {
            get
            {
                object value = BaseGet(name);
                return value == null ? (string)null : value.ToString();
            }
            // Assignments are ignored, so command line values cannot be changed.
            set { }
        }

        public override string this[int index]
        {
            get {
                object value = BaseGet(index);
                return value == null ? (string)null : value.ToString();
            }

        }

        #endregion

        #region Private Methods

        private void loadAppSettings()
        {
            
            //Add the params
            sArgs = Environment.GetCommandLineArgs();

            if (sArgs != null)
            {
                // Starts at 1 because element 0 is the program path.
                for (int i = 1; i < sArgs.Length; i++)  
                {
                    string[] sSettings = sArgs[i].Split(new char[] { ':' }, 2);

                    // Only name:value pairs are kept. An argument with no colon is dropped; the
                    // split stops at the first colon, so a value can itself contain one.
                    if (sSettings.Length == 2)
                    {
                        if (sSettings[0].IndexOf("/") >= 0)
                        {
                            // The first character is dropped as the prefix, so /Port:80 gives key
                            // Port and value 80.
                            string name = sSettings[0].Substring(1);
                            // &nbsp; stands for a space, because arguments are split on spaces.
                            string value = sSettings[1].Replace("&nbsp;", " ");

                            base.BaseAdd(
                              name, DecryptString(name,value));
                        }
                    }
                }
            }
        }

        #endregion Private Methods

        #region CAppSettings Members

        public void Set(string name, string value)
        {
            //Don't allowed to modify as was not implemented  at least
        }

        #endregion CAppSettings Members

        #region Implement abstract methods

        /// <summary>
        /// Check the parameters in appsettings file and merge with params sent as dictionary
        /// </summary>
        /// <param name="htParameters">List of parameters that are not included in appsettings file but we want use it on settingsContainer</param>
        public override void AddHashTableParams(Hashtable htParameters)
        {
        }

        #endregion Implement abstract methods
    }
}
