/*
 * Holds a database provider type and a connection string and derives everything else from them.
 * The connection string is adapted on construction: the password is decrypted when encrypted, then
 * provider-specific rewriting is applied. User, password, database and server are parsed lazily
 * through an empty data provider the first time one of them is read. A process-wide default
 * configuration is resolved from the PROVIDERTYPE and DSNDB settings through CConfigurationCache
 * and a thread-safe lazy value, and Reset discards both so the next read reloads them. Static
 * helpers parse connection strings as semicolon-separated key=value pairs and encrypt or decrypt
 * the Password value, while each instance keeps an attribute dictionary that holds special-purpose
 * configurations built by the provider.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using Prirenor.Crypto;
using Prirenor.DA.Common.Collections.ThreadSafe;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Settings;
using Prirenor.UtilCommon.Locks;
using Prirenor.UtilCommon.Thread;

namespace Prirenor.DA
{
    /// <summary>
    /// Configuration class
    /// </summary>
    [Serializable]
    public class CConfiguration
    {
        /// <summary>
        /// Gets or Sets defaut conection string value.
        /// </summary>
        public static CConfiguration DefaultConfiguration {
            // Resolution falls through four sources in order: a value already held (including one
            // assigned through the setter), the lazy cached value, a fresh load from settings, and
            // finally a configuration with provider Unknown and an empty connection string. That
            // last one is built without touching any provider, because GetConnectionStringAdapted
            // returns an empty string unchanged. Whatever is found stays in _defaultConfiguration
            // until Reset or the setter replaces it.
            get {
                if (_defaultConfiguration != null) {
                    return _defaultConfiguration;
                }

                _defaultConfiguration = _cachedConfiguration.Value;
                if (_defaultConfiguration != null) {
                    return _defaultConfiguration;
                }

                // Once the lazy value has computed null it keeps returning null, so settings are
                // read again here and a default that has become available since then is picked up.
                _defaultConfiguration = LoadCachedConfiguration();

                if (_defaultConfiguration != null) {
                    return _defaultConfiguration;
                }

                _defaultConfiguration = new CConfiguration(EProviderType.Unknown, string.Empty);

                if (_defaultConfiguration != null)
                    return _defaultConfiguration;
                throw new ConectionStringNotFoundException(
                    "CConfiguration - Connection string not found in application settings.");
            }

            set { _defaultConfiguration = value; }
        }

        /// <summary>
        /// Returns only the lazily loaded value, without the setter's value or the Unknown
        /// fallback, so it is null when settings define no default;
        /// CDatabaseFactory.createDataProvider compares against it by reference.
        /// </summary>
        internal static CConfiguration DefaultConfigurationNullable => _cachedConfiguration.Value;

        /// <summary>
        /// Both PROVIDERTYPE and DSNDB must be set, otherwise null is returned; the instance comes
        /// from CConfigurationCache, so the default is the same object the cache hands out for that
        /// provider and DSN.
        /// </summary>
        private static CConfiguration LoadCachedConfiguration()
        {
            CConfiguration oConfiguration = null;
            if (IsDefaultConfigurationDefined)
            {
                if (!(string.IsNullOrEmpty(CSettingsFactory.Settings["DSNDB"])))
                {
                    oConfiguration = CConfigurationCache.Instance.GetDBConfiguration(EProviderTypeNames.GetProviderTypeByName(CSettingsFactory.Settings["PROVIDERTYPE"]), CSettingsFactory.Settings["DSNDB"]);
                }
            }

            return oConfiguration;
        }

        /// <summary>
        /// Gets indication if the default configuration is defined.
        /// </summary>
        public static bool IsDefaultConfigurationDefined => !(string.IsNullOrEmpty(CSettingsFactory.Settings["PROVIDERTYPE"]));

        /// <summary>
        /// Gets configuration aics unicode support.
        /// </summary>
        public static bool UnicodeSupportEnabled
        {
            // The flag is static, so one value is shared by every configuration, and it stays
            // false until set.
            get { return m_bUnicodeSupport; }
            set { m_bUnicodeSupport = value; }
        }

        /// <summary>
        /// Gets configuration provider type
        /// </summary>
        public EProviderType ProviderType => m_eProviderType;

        /// <summary>
        /// Gets configuration Connection string
        /// </summary>
        public string ConnectionString => m_sConnectionString;

        /// <summary>
        /// Gets configuration user name
        /// </summary>
        public string Username
        {
            get
            {
                // An empty field triggers parsing of the connection string, which fills user,
                // password, database and server together; a value that is still empty after
                // parsing makes the parse run again on each read of any of these four properties.
                if (string.IsNullOrEmpty(m_sUsername)) { InitDBConfigurationAttribs(); }
                return m_sUsername;
            }
        }

        /// <summary>
        /// Gets configuration Password
        /// </summary>
        public string Password {
            get {
                if (string.IsNullOrEmpty(m_sPassword)) { InitDBConfigurationAttribs(); }
                return m_sPassword;
            }
        }

        /// <summary>
        /// Gets configuration databse name
        /// </summary>
        public string Database {
            get {
                if (string.IsNullOrEmpty(m_sDatabase)) { InitDBConfigurationAttribs(); }
                return m_sDatabase;
            }
        }

        /// <summary>
        /// Gets configuration server name
        /// </summary>
        public string Server {
            get {
                if (string.IsNullOrEmpty(m_sServer)) { InitDBConfigurationAttribs(); }
                return m_sServer;
            }
        }

        private CThreadSafeDictionary<string, object> CustomAttributes
        {
            get
            {
                // The dictionary is created on first use with a double check: the read lock covers
                // the common case where it already exists, and the null test is repeated under the
                // write lock so two racing threads create only one dictionary. The lock is static
                // and shared by all instances, and keys compare case-insensitively.
                using (new CReadLock(m_oDictionaryLock))
                {
                    if (m_odCustomAttributes == null)
                    {
                        using (new CWriteLock(m_oDictionaryLock))
                        {
                            if (m_odCustomAttributes == null)
                            {
                                m_odCustomAttributes = new CThreadSafeDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                            }
                        }
                    }

                    return m_odCustomAttributes;
                }
            }
        }

        private CThreadSafeDictionary<string, object> m_odCustomAttributes;

        internal TCustomAttribType AddIfNotExistsCustomAttribute<TCustomAttribType>(string sKey, DGetNewValue<object> dGetNewValue)
        {
            // The stored object is cast to the requested type, so a key already holding a value of
            // another type makes this throw InvalidCastException.
            return (TCustomAttribType)CustomAttributes.AddIfNotExistsSafe(sKey, dGetNewValue);
        }

        public TCustomAttribType AddIfNotExistsCustomAttribute<TCustomAttribType>(string sKey, TCustomAttribType oNewValue)
        {
            return (TCustomAttribType)CustomAttributes.AddIfNotExistsSafe(sKey, (object)oNewValue);
        }

        public bool TryGetCustomAttribute<TCustomAttribValue>(string sKey, out TCustomAttribValue oRespValue)
        {
            object oValue;
            bool bFound = CustomAttributes.TryGetValue(sKey, out oValue);
            // A missing key yields false with default (null or zero); a present key whose value
            // has another type throws InvalidCastException from the cast.
            oRespValue = bFound ? (TCustomAttribValue)oValue : default(TCustomAttribValue);
            return bFound;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CConfiguration()
        {
            // Copies only the provider type and the already adapted connection string from
            // DefaultConfiguration, so no adaptation runs again, while parsed fields and custom
            // attributes start empty.
            m_eProviderType = DefaultConfiguration.ProviderType;
            m_sConnectionString = DefaultConfiguration.ConnectionString;
        }

        /// <summary>
        /// Constructor with provider type and connection string
        /// </summary>
        /// <param name="eType">Provider type</param>
        /// <param name="sConnString">Conection string</param>
        public CConfiguration(EProviderType eType, string sConnString)
        {
            m_eProviderType = eType;
            // The stored string is the adapted one, so ConnectionString may differ from
            // sConnString; CConfigurationCache relies on this when it registers both forms.
            m_sConnectionString = GetConnectionStringAdapted(m_eProviderType, sConnString);
        }

        /// <summary>
        /// Constructor with provider type as stirng and connection string
        /// </summary>
        /// <param name="sProviderType">Provider type</param>
        /// <param name="sConnString">Conection string</param>
        public CConfiguration(string sProviderType, string sConnString) : this(EProviderTypeNames.GetProviderTypeByName(sProviderType), sConnString)
        {
        }

        /// <summary>
        /// CConfiguration to clone
        /// </summary>
        /// <param name="oObj">CConfiguration to clone</param>
        public CConfiguration(CConfiguration oObj)
        {
            // The adapted string is copied as is without being adapted again; custom attributes
            // and parsed fields are not carried over, so special configurations are built anew for
            // the copy.
            m_eProviderType = oObj.m_eProviderType;
            m_sConnectionString = oObj.m_sConnectionString;
        }

        /// <summary>
        /// Gets the database authentication type set to the configuration defined.
        /// </summary>
        public EDBAuthenticationType DBAuthenticationType
        {
            get
            {
                // Providers other than Oracle and SqlServer fall through to
                // default(EDBAuthenticationType).
                var iAuthenticationType = default(EDBAuthenticationType);

                // Oracle connections use their own authentication type
                if (m_eProviderType == EProviderType.Oracle) return EDBAuthenticationType.Oracle;

                if (m_eProviderType == EProviderType.SqlServer)
                {
                    // Any non-empty value for Integrated Security other than false or no selects NT.
                    string sIntegratedSecurity = GetDSNProperty(m_sConnectionString, "Integrated Security").Trim();
                    // Example: "Server=s;Integrated Security=SSPI" yields "SSPI", which is neither
                    // empty, false nor no, so the result is NT. A string without the key yields ""
                    // and so SQL.
                    if (sIntegratedSecurity.Length == 0 ||
                        sIntegratedSecurity.Equals("false", StringComparison.OrdinalIgnoreCase) ||
                        sIntegratedSecurity.Equals("no", StringComparison.OrdinalIgnoreCase))
                    {
                        //IntegratedSecurity property not set or disabled
                        iAuthenticationType = EDBAuthenticationType.SQL;
                    }
                    else
                    {
                        iAuthenticationType = EDBAuthenticationType.NT;
                    }
                }

                return iAuthenticationType;
            }
        }


        /// <summary>
        /// Gets a DSN property
        /// </summary>
        /// <param name="sDSN">Connection string</param>
        /// <param name="sProperty">Proprty </param>
        /// <returns>Property value </returns>
        public static string GetDSNProperty(string sDSN, string sProperty)
        {
            // The key is found by a case-insensitive search for "KEY=" in an upper-cased copy,
            // while the value is cut from the original string so its case is kept. Example: "Data
            // Source=db;Password=Ab1;" with "password" finds "PASSWORD=", iPos2 points just past
            // '=', iPos3 at the next ';', giving "Ab1". A missing key gives an empty string.
            var propValue = "";
            string sDSNUpper = sDSN.ToUpper();
            int iPos = sDSNUpper.IndexOf(sProperty.ToUpper() + "=");
            if (iPos >= 0)
            {
                // Searching for '=' from iPos finds the one that ends the key, because the key
                // text itself contains none.
                int iPos2 = sDSNUpper.IndexOf("=", iPos) + 1;
                int iPos3 = sDSNUpper.IndexOf(";", iPos2);
                if (iPos3 > 0)
                {
                    propValue = sDSN.Substring(iPos2, iPos3 - iPos2);
                }
                else if (iPos2 + 1 < sDSN.Length)
                {
                    // Without a following ';' the value runs to the end of the string; for example
                    // "User ID=u;Password=Ab1" gives "Ab1".
                    propValue = sDSN.Substring(iPos2);
                }
            }

            return propValue;
        }

        /// <summary>
        /// Gets all DSN properties
        /// </summary>
        /// <param name="sDSN">Connection string</param>           
        /// <returns>NameValueCollection with all properties </returns>
        public static NameValueCollection GetAllDSNProperties(string sDSN)
        {
            var oCollection = new NameValueCollection();
            // The string is split on ';' and each item on its first '='. Example: "A=1;B=2;" gives
            // A:1 and B:2, where the trailing empty item has no '=' and is skipped. A value that
            // itself contains ';' is still cut there.
            var lstProperties = sDSN.Split(';');
            foreach (var sProperty in lstProperties)
            {
                var iEq = sProperty.IndexOf('=');
                if (iEq >= 0)
                {
                    // NameValueCollection keys compare case-insensitively by default, and a
                    // repeated key keeps all of its values.
                    oCollection.Add(sProperty.Substring(0, iEq), sProperty.Substring(iEq + 1));
                }
            }

            return oCollection;
        }

        /// <summary>
        /// Gets custom properties from dsn
        /// </summary>
        /// <param name="sDSN">Customized DSN</param>
        /// <returns></returns>
        public static string GetCustomProviderProps(string sDSN)
        {
            // Example: "Data Source=s;User ID=u;Password=p;Pooling=false" leaves only
            // "Pooling=false;" once the four base keys are removed; the removal ignores case
            // because NameValueCollection keys do.
            var oCollection = GetAllDSNProperties(sDSN);

            // Eliminar las propiedades base
            foreach (string sDSNPropKey in new[] { "User ID", "Password", "Data Source", "Initial Catalog" })
            {
                oCollection.Remove(sDSNPropKey);
            }

            var oStringBuilder = new StringBuilder();
            for (var i = 0; i < oCollection.Count; i++)
            {
                oStringBuilder.Append(oCollection.GetKey(i));
                oStringBuilder.Append("=");
                // The indexer joins several values of one key with commas, so "A=1;A=2" comes out
                // as "A=1,2;".
                oStringBuilder.Append(oCollection[i]);
                oStringBuilder.Append(";");
            }

            var sRemainingProps = oStringBuilder.ToString();
            if (string.IsNullOrEmpty(sRemainingProps)) { return string.Empty; }
            return sRemainingProps;
        }

        /// <summary>
        /// Resets the class
        /// </summary>
        public static void Reset()
        {
            // First CDAUtil state is reset. Then the held default is dropped, including one set
            // through the setter, and a new lazy value replaces the old one so the next read
            // reloads settings. Last, the shared cache is emptied, so later lookups build new
            // CConfiguration instances.
            CDAUtil.Reset();
            _defaultConfiguration = null;

            _cachedConfiguration = new LazyThreadSafe<CConfiguration>(LoadCachedConfiguration);

            CConfigurationCache.Instance.Reset();
        }

        /// <summary>
        /// Adapts the connection string for a specific provider
        /// </summary>
        /// <param name="eProviderType">Connection string type</param>
        /// <param name="sConnStr">Connection string</param>
        /// <returns>The adapted connection string</returns>
        public static string GetConnectionStringAdapted(EProviderType eProviderType, string sConnStr)
        {
            var sAdaptedConnectionString = sConnStr;

            // A null or empty string is returned unchanged without creating a provider, which is
            // what lets a configuration with provider Unknown and an empty connection string be
            // built.
            if (!string.IsNullOrEmpty(sConnStr))
            {
                // Decryption runs before the provider adaptation, so the provider sees the plain
                // password.
                sAdaptedConnectionString = DecryptConnectionStringPasswordInternal(sAdaptedConnectionString);

                IDataProvider oProvider = CDAUtil.GetDummyProvider(eProviderType);
                sAdaptedConnectionString = oProvider.GetConnectionStringAdapted(sAdaptedConnectionString);
            }

            return sAdaptedConnectionString;
        }

        /// <summary>
        /// Decrypt connection string 2X
        /// </summary>
        /// <param name="sConnStr">Connection string</param>
        /// <returns>The connection string decrypted </returns>
        public static string DecryptConnectionStringPasswordInternal(string sConnStr)
        {
            string sProperty = "Password";
            // Only the value read under the key Password is considered. If it is encrypted, the
            // text "Password=" plus that value is replaced by the decrypted form; otherwise the
            // string is returned untouched.
            string sDSNPassword = GetDSNProperty(sConnStr, sProperty);

            if (sDSNPassword == null || sDSNPassword.Length == 0) return sConnStr;

            return CAppSettings.IsEncrypted(sDSNPassword)
                ? sConnStr.Replace(sProperty + "=" + sDSNPassword, sProperty + "=" + CAppSettings.DecryptString(sDSNPassword))
                : sConnStr;
        }

        /// <summary>
        /// Encrypt connection string 2X
        /// </summary>
        /// <param name="sConnStr">Connection string</param>
        /// <returns>The connection string encrypted </returns>
        public static string EncryptConnectionStringPassword(string sConnStr)
        {
            string sProperty = "Password";
            string sDSNPassword = GetDSNProperty(sConnStr, sProperty);

            if (sDSNPassword == null || sDSNPassword.Length == 0) return sConnStr;

            // Mirrors the decryption path: an already encrypted value is left alone, otherwise the
            // value is encrypted with ECryptType.CRYPT_4 in place within the string.
            return CAppSettings.IsEncrypted(sDSNPassword)
                ? sConnStr
                : sConnStr.Replace(sProperty + "=" + sDSNPassword, sProperty + "=" + CAppSettings.EncryptString(sDSNPassword, ECryptType.CRYPT_4));
        }

        private void InitDBConfigurationAttribs()
        {
            // With a connection string, an empty provider of the same provider type parses all
            // four values through out parameters; without one, all four are set to empty strings.
            if (!string.IsNullOrEmpty(m_sConnectionString))
            {
                CDatabaseFactory.getDatabaseFactory()
                    .createEmptyDataProvider(m_eProviderType)
                    .LoadDbPropsFromConnString(m_sConnectionString, out m_sUsername, out m_sPassword, out m_sDatabase,
                        out m_sServer);
            }
            else
            {
                m_sUsername = string.Empty;
                m_sPassword = string.Empty;
                m_sDatabase = string.Empty;
                m_sServer = string.Empty;
            }
        }

        /// <summary>
        /// Only provider type and connection string define identity, as in Equals and the cache
        /// key; the four fields below are lazy caches filled by InitDBConfigurationAttribs.
        /// </summary>
        private EProviderType m_eProviderType;
        private string m_sConnectionString;
        private string m_sUsername;
        private string m_sPassword;
        private string m_sDatabase;
        private string m_sServer;
        private static bool m_bUnicodeSupport;

#region SpecialDBConfigurations
        public CConfiguration GetSpecialDBConfForKeysGeneration()
        {
            // Each special configuration has a fixed id and a fixed attribute name. Both are
            // passed to the provider, and the name is also the key under which the result is kept
            // on this instance.
            const int iSpecialDbConfId = 1;
            return GetSpecialDBConfiguration(iSpecialDbConfId, "SpecialDBConf_KeysGeneration");
        }
        public CConfiguration GetSpecialDBConfForSequenceValues()
        {
            const int iSpecialDbConfId = 2;
            return GetSpecialDBConfiguration(iSpecialDbConfId, "SpecialDBConf_SequenceValues");
        }
        public CConfiguration GetSpecialDBConfForCacheSynchronization()
        {
            const int iSpecialDbConfId = 3;
            return GetSpecialDBConfiguration(iSpecialDbConfId, "SpecialDBConf_CacheSynchronization");
        }
        public CConfiguration GetSpecialDBConfForTransactionlessQueries()
        {
            const int iSpecialDbConfId = 4;
            return GetSpecialDBConfiguration(iSpecialDbConfId, "SpecialDBConf_Transactionless");
        }
        public CConfiguration GetSpecialDBConfForSchedulerQueue()
        {
            const int iSpecialDbConfId = 5;
            return GetSpecialDBConfiguration(iSpecialDbConfId, "SpecialDBConf_SchedulerQueue");
        }
        private CConfiguration GetSpecialDBConfiguration(int iSpecialDbConfId, string sSpecialDbConfName)
        {
            // The provider's GetSpecialDBConfiguration call is wrapped in a DGetNewValue delegate
            // and handed to AddIfNotExistsSafe together with the key. The provider receives this
            // configuration, the id and the name.
            return AddIfNotExistsCustomAttribute<CConfiguration>(
                sSpecialDbConfName,
                new DGetNewValue<object>(() =>  CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(m_eProviderType).GetSpecialDBConfiguration(this, iSpecialDbConfId, sSpecialDbConfName)));
        }
#endregion

        /// <summary>
        /// Returns whether both instances are the same or not.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(CConfiguration obj)
        {
            // Two configurations are equal when provider type and stored, already adapted,
            // connection string match; the string test uses == and is case-sensitive, while
            // CConnectionStringDefinitionComparer ignores case.
            if (obj == null) return false;

            return m_eProviderType == obj.m_eProviderType &&
                   m_sConnectionString == obj.m_sConnectionString;
        }

        /// <summary>
        /// Static state shared by all instances: the resolved default, the lazy loader that Reset
        /// replaces, and the lock guarding creation of every instance's custom attribute
        /// dictionary.
        /// </summary>
        private static CConfiguration _defaultConfiguration;
        private static LazyThreadSafe<CConfiguration> _cachedConfiguration = new LazyThreadSafe<CConfiguration>(LoadCachedConfiguration);
        private static CReaderWriterLockManager m_oDictionaryLock = new CReaderWriterLockManager();
    }
}
