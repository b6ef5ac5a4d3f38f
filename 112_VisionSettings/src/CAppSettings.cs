using System;
using System.Collections;
using System.Collections.Specialized;
using Prirenor.Crypto;

namespace Vision.Settings
{
    /// <summary>
    /// Base of the settings containers (app.config, appsettings.xml, command line): a read
    /// collection of key/value strings loaded from one <see cref="EAppSettingsSource"/>, plus the
    /// process wide values the sources share (application context, base path, encrypted values).
    /// </summary>
    [Serializable]
    public abstract class CAppSettings : NameObjectCollectionBase
    {
        #region Fields

        /// <summary>
        /// Folder of the running application, ending with a separator, where appsettings.xml is
        /// looked for first.
        /// </summary>
        public static readonly string APP_BASE_PATH = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Source the settings were read from
        /// </summary>
        protected EAppSettingsSource appSettingsSrc;

        #endregion Fields

        #region Constructors

        protected CAppSettings()
        {
        }

        protected CAppSettings(EAppSettingsSource appSettingsSrc)
        {
            this.appSettingsSrc = appSettingsSrc;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Application running in this process
        /// </summary>
        public static ePrireNorApplication PrireNorApplicationContext { get; set; } = ePrireNorApplication.Unknown;

        /// <summary>
        /// Channel of the running build, appended to the studio folder name; empty for the main one.
        /// </summary>
        public static string ExecutingChannelName { get; set; } = string.Empty;

        public string[] AllKeys
        {
            get { return BaseGetAllKeys(); }
        }

        public abstract string this[string name] { get; set; }

        public abstract string this[int index] { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds a setting; a source that can store it overrides this, the others ignore it.
        /// </summary>
        public virtual void Add(string name, string value)
        {
        }

        /// <summary>
        /// Merges the parameters given to <see cref="CSettingsFactory.Initialize"/>
        /// </summary>
        public abstract void AddHashTableParams(Hashtable htParameters);

        /// <summary>
        /// A value is encrypted when it starts with CRYPT.n (n being the algorithm) and has data
        /// after the prefix.
        /// </summary>
        public static bool IsEncrypted(string sValue)
        {
            return Encryption.IsEncrypted(sValue);
        }

        /// <summary>
        /// Returns the plain value of a setting; the key is not used.
        /// </summary>
        public static string DecryptString(string sKey, string sValue)
        {
            return DecryptString(sValue);
        }

        /// <summary>
        /// Returns a plain value as it is and decrypts a CRYPT.n: value with Prirenor.Crypto.
        /// </summary>
        public static string DecryptString(string sValue)
        {
            return Encryption.DecryptString(sValue);
        }

        /// <summary>
        /// Encrypts a value with the default algorithm of Prirenor.Crypto; an encrypted value is
        /// returned as it is.
        /// </summary>
        public static string EncryptString(string sValue)
        {
            return Encryption.EncryptString(sValue);
        }

        #endregion Methods
    }
}
