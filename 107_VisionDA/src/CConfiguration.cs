/*
 * Holds a database provider type and a connection string, plus credentials parsed on demand and a
 * per-instance bag of custom attributes. A process-wide default configuration is read once from
 * application settings through CConfigurationCache. It is reused until Reset swaps in a new lazy
 * loader and clears that cache. The two-argument constructors adapt the connection string first:
 * an encrypted Password value is decrypted, then the provider's dummy data provider rewrites the
 * string. Static helpers parse and rebuild semicolon-separated key=value connection strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

using Vision.Defs;
using Vision.DA.Exceptions;
using Vision.Settings;
using PrireNor.Commons;
using PrireNor.Commons.Collections.ThreadSafe;
using Prirenor.UtilCommon.Locks;

namespace Vision.DA
{
    /// <summary>
    /// Base DB Configuration object
    /// </summary>
    [Serializable]
    public class CConfiguration
    {
        /// <summary>
        /// A single static lock shared by every instance. It guards only the lazy creation of each
        /// instance's attribute dictionary.
        /// </summary>
        private static CReaderWriterLockManager m_oDictionaryLock = new CReaderWriterLockManager();
        /// <summary>
        /// A process-wide flag that this class only stores and returns.
        /// </summary>
        private static bool m_bUnicodeSupport = false;
        private EProviderType m_eProviderType;
        private string m_sConnectionString;

        /// <summary>
        /// These four fields are filled together by InitDBConfigurationAttribs, the first time any
        /// of the four getters finds its field empty.
        /// </summary>
        private string m_sUsername;
        private string m_sPassword;
        private string m_sDatabase;
        private string m_sServer;

        /// <summary>
        /// Loads the default configuration. Reset replaces this object, so the next access reloads
        /// from settings.
        /// </summary>
        static LazyThreadSafe<CConfiguration> _cachedConfiguration = new LazyThreadSafe<CConfiguration>(LoadCachedConfiguration);
        #region Custom Attributes
        private CThreadSafeDictionary<string, object> m_odCustomAttributes;
        /// <summary>
        /// Uses a double check so the dictionary is built once. Its keys compare ignoring case, so
        /// "Key" and "KEY" name the same attribute.
        /// </summary>
        private CThreadSafeDictionary<string, object> CustomAttributes
        {
            get
            {
				using (CReadLock lockerCustomAttributes = new CReadLock(m_oDictionaryLock))
				{
					if (m_odCustomAttributes == null)
					{
						using (CWriteLock lockerCustomAttributesW = new CWriteLock(m_oDictionaryLock))
						{
							if (m_odCustomAttributes == null)
								m_odCustomAttributes = new CThreadSafeDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
						}
					}

					return m_odCustomAttributes;
				}
            }
        }

        /// <summary>
        /// Returns the existing value for the key, or stores the delegate's result. The cast to the
        /// requested type throws if the stored value has another type.
        /// </summary>
        public TCustomAttribType AddIfNotExistsCustomAttribute<TCustomAttribType>(string sKey, DGetNewValue<object> dGetNewValue)
        {
            return (TCustomAttribType)CustomAttributes.AddIfNotExistsSafe(sKey, dGetNewValue);
        }

        public TCustomAttribType AddIfNotExistsCustomAttribute<TCustomAttribType>(string sKey, TCustomAttribType oNewValue)
        {
            return (TCustomAttribType)CustomAttributes.AddIfNotExistsSafe(sKey, oNewValue);
        }

        /// <summary>
        /// For a missing key, returns false and the type's default value. An existing value of
        /// another type makes the cast throw.
        /// </summary>
        public bool TryGetCustomAttribute<TCustomAttribValue>(string sKey, out TCustomAttribValue oRespValue)
        {
            object oRawRespValue;
            bool bExists = CustomAttributes.TryGetValue(sKey, out oRawRespValue);
            oRespValue = bExists ? (TCustomAttribValue)oRawRespValue : default(TCustomAttribValue);
            return bExists;
        }
        #endregion

        #region Constructores

		/// <summary>
		/// Default DB config constructor, it's needed as little as possible due to caching considerations
		/// </summary>
		public CConfiguration()
		{
			//Must not cache default configuration on the cache opbject, because reset configuration must be called later when registry is loaded, otherwise it gets and caches invalid connection strings
			m_eProviderType = DefaultConfiguration.ProviderType;
            // Copies the default configuration's connection string as it is, without adapting it
            // again. Reading DefaultConfiguration throws when no default connection string is
            // configured.
            m_sConnectionString = DefaultConfiguration.ConnectionString;                        
		}

        public CConfiguration( EProviderType eType, string sConnString)
        {            
            m_eProviderType = eType;
            // Adapting can change the string, so ConnectionString may differ from sConnString.
            // CConfigurationCache stores the result under both strings.
            m_sConnectionString = GetConnectionStringAdapted( m_eProviderType, sConnString );            
        }

        public CConfiguration(string sProviderType, string sConnString)
            : this(EProviderTypeNames.GetProviderTypeByName(sProviderType), sConnString)
        { }

        /// <summary>
        /// Copies only the provider and the connection string. Credentials are parsed again on
        /// demand, and custom attributes, including special configurations, start empty.
        /// </summary>
        public CConfiguration(CConfiguration oObj) 
        {
            m_eProviderType = oObj.m_eProviderType;
            m_sConnectionString = oObj.m_sConnectionString;            
        }
        #endregion

        #region Static
        public static CConfiguration DefaultConfiguration
        {
            get
            {
                // The value is null when the PROVIDERTYPE or DSNDB setting is empty, and then a
                // ConectionStringNotFoundException is thrown.
                CConfiguration defaultConfig = _cachedConfiguration.Value;
                if(defaultConfig == null)
                    throw new ConectionStringNotFoundException("CConfiguration - Connection string not found in application settings.");
                return defaultConfig;
            }
        }

        /// <summary>
        /// Returns the same cached default, but gives null instead of throwing when none is
        /// configured.
        /// </summary>
        internal static CConfiguration DefaultConfigurationNullable
        {
            get
            {
                return _cachedConfiguration.Value;
            }
        }

        /// <summary>
        /// Requires both the PROVIDERTYPE and DSNDB settings. The result comes from the shared
        /// configuration cache, so later lookups with the same provider and string return this same
        /// object.
        /// </summary>
        private static CConfiguration LoadCachedConfiguration()
        {
            CConfiguration oDefaultConfiguration = null;

            //obtain configuration directly from application settings
            if (IsDefaultConfigurationDefined && !String.IsNullOrEmpty(CSettingsFactory.Settings["DSNDB"]))
                oDefaultConfiguration = CConfigurationCache.Instance.GetDBConfiguration(EProviderTypeNames.GetProviderTypeByName(CSettingsFactory.Settings["PROVIDERTYPE"]), CSettingsFactory.Settings["DSNDB"]);
            return oDefaultConfiguration;
        }

        public static bool IsDefaultConfigurationDefined
        {
            get
            {
                //Any defined connection string
                return !String.IsNullOrEmpty(CSettingsFactory.Settings["PROVIDERTYPE"]);
            }
        }

        public static bool UnicodeSupportEnabled
        {
            get { return m_bUnicodeSupport; }
            set { m_bUnicodeSupport = value; }
        }
        #endregion

        #region Instance properties
        /// <summary>
        /// Return the current dababase type
        /// </summary>
        public EProviderType ProviderType
        {
            get { return m_eProviderType; }
        }
        /// <summary>
        /// Return the current connection string
        /// </summary>
        public string ConnectionString
        {
            get { return m_sConnectionString; }
        }

        public string Username
        {
            get
            {
                // An empty value counts as not loaded, so a connection string with no user is
                // parsed again on every read. The other three getters behave the same way.
                if (String.IsNullOrEmpty(m_sUsername))
                    InitDBConfigurationAttribs();
                return m_sUsername;
            }
        }

        public string Password
        {
            get
            {
                if (String.IsNullOrEmpty(m_sPassword))
                    InitDBConfigurationAttribs();
                return m_sPassword;
            }
        }

        public string Database
        {
            get
            {
                if (String.IsNullOrEmpty(m_sDatabase))
                    InitDBConfigurationAttribs();
                return m_sDatabase;
            }
        }

        public string Server
        {
            get
            {
                if (String.IsNullOrEmpty(m_sServer))
                    InitDBConfigurationAttribs();
                return m_sServer;
            }
        }

        /// <summary>
        /// Return the DB Authentication type
        /// </summary>
        public EDBAuthenticationType DBAuthenticationType
        {
            get
            {
                // Providers other than Oracle and SqlServer leave the value at 0.
                EDBAuthenticationType eAuthenticationType = 0;

                if (m_eProviderType == EProviderType.Oracle) //Oracle
                {
                    eAuthenticationType = EDBAuthenticationType.Oracle_DBAuth;
                }
                else if (m_eProviderType == EProviderType.SqlServer) //SQL 
                {
                    // Any non-empty Integrated Security value other than false or no selects
                    // Windows authentication.
                    string sIntegratedSecurityDsn = GetDSNProperty(m_sConnectionString, "Integrated Security").Trim();
                    if (sIntegratedSecurityDsn.Length == 0 ||
                        sIntegratedSecurityDsn.Equals("false", StringComparison.OrdinalIgnoreCase) ||
                        sIntegratedSecurityDsn.Equals("no", StringComparison.OrdinalIgnoreCase))
                        eAuthenticationType = EDBAuthenticationType.SqlServer_DBAuth;
                    else
                        eAuthenticationType = EDBAuthenticationType.SqlServer_WinAuth;
                }

                return eAuthenticationType;
            }
        }

        #endregion

        #region Static Utils
        /// <summary>
        /// Find a property in a DSN
        /// </summary>
        public static string GetDSNProperty(string sDSN, string sProperty)
        {
            // The key is matched ignoring case, and the value keeps its original case. The key
            // must be followed directly by '=', so "Password =x" is not found. For example,
            // "Server=a;Password=Xy;" with "Password" gives "Xy". A missing key gives an empty
            // string.
            string sValue = "";
            string sDSNCap = sDSN.ToUpper();

            int iTokenBegin = sDSNCap.IndexOf(sProperty.ToUpper() + "=");
            if (iTokenBegin >= 0)
            {
                int iValueBegin = sDSNCap.IndexOf("=", iTokenBegin) + 1;
                int iValueEnd = sDSNCap.IndexOf(";", iValueBegin);
                if (iValueEnd > 0)
                    sValue = sDSN.Substring(iValueBegin, iValueEnd - iValueBegin);
                else if (iValueBegin + 1 < sDSN.Length)
                    sValue = sDSN.Substring(iValueBegin);
            }
            return sValue;
        }

        public static NameValueCollection GetAllDSNProperties(string sDSN)
        {
            // A NameValueCollection compares keys ignoring case, and a repeated key adds a second
            // value instead of replacing the first. Pieces without '=' are dropped, and keys and
            // values are not trimmed.
            NameValueCollection nvAccum = new NameValueCollection();

            // Splits on ';' and then each pair on its first '='. For example, "A=1;B=2"
            // gives A:1 and B:2.
            string[] sDSNProperties = sDSN.Split(';');

            foreach (string sDSNProperty in sDSNProperties)
            {
                int iEq = sDSNProperty.IndexOf('=');
                if (iEq >= 0)
                    nvAccum.Add(sDSNProperty.Substring(0, iEq), sDSNProperty.Substring(iEq + 1));
            }

            return nvAccum;
        }

        public static string GetCustomProviderProps(string sDSN)
        {
            NameValueCollection nvAccum = GetAllDSNProperties(sDSN);

            //custom DSN properties
            string[] sDSNProps = new string[] { "User ID", "Password", "Data Source", "Initial Catalog" };

            // The standard keys are removed ignoring case, but a key with surrounding spaces, such
            // as " User ID", stays. For example, "User ID=u;Password=p;Timeout=5" returns
            // "Timeout=5;".
            foreach (string sDSNProp in sDSNProps)
                nvAccum.Remove(sDSNProp);

            StringBuilder customValues = new StringBuilder();

            for (int i = 0; i < nvAccum.Count; i++)
            {
                customValues.Append(nvAccum.GetKey(i));
                customValues.Append("=");
                customValues.Append(nvAccum[i]);
                customValues.Append(";");
            }

            string sRespValue = customValues.ToString();

            // Returns an empty string when nothing but the standard keys remains.
            return String.IsNullOrEmpty(sRespValue) ? String.Empty : sRespValue;
        }
        #endregion

        #region Static instance methods

        public static void Reset()
        {
            // Also resets CDAUtil. Configuration objects already handed out remain in use by their
            // holders, but the cache no longer returns them.
            CDAUtil.Reset();

            _cachedConfiguration = new LazyThreadSafe<CConfiguration>(LoadCachedConfiguration);
            CConfigurationCache.Instance.Reset();
        }

        #endregion

        #region Static utility Methods
        public static string GetConnectionStringAdapted(EProviderType eProviderType, string sConnStr)
        {
            //Protect against DBNull values
            string sRespValue = sConnStr; 
			// Null or empty strings pass through unchanged.
			if (!String.IsNullOrEmpty(sConnStr))
			{
				//Decrypt connection string password and add it to the DSN if needed
				sRespValue = DecryptConnectionStringPasswordInternal(sRespValue);

				// The dummy provider for the type rewrites the string after the password is
				// decrypted, so it works on the plain password.
				sRespValue = CDAUtil.GetDummyProvider(eProviderType).GetConnectionStringAdapted(sRespValue);
			}
            return sRespValue;
        }

        public static string DecryptConnectionStringPasswordInternal(string sConnStr)
        {
            string sPasswordDSNPropStr = "Password";
            string sConnStrPasswordValue = GetDSNProperty(sConnStr, sPasswordDSNPropStr);
            if (sConnStrPasswordValue == null || sConnStrPasswordValue.Length == 0)
            {
                return sConnStr;
            }

            // Replace swaps every exact occurrence of "Password=" followed by the encrypted value.
            // An unencrypted password leaves the string unchanged.
            if (CAppSettings.IsEncrypted(sConnStrPasswordValue))
            {
                return sConnStr.Replace(sPasswordDSNPropStr + "=" + sConnStrPasswordValue, sPasswordDSNPropStr + "=" + CAppSettings.DecryptString(sConnStrPasswordValue));
            }
            return sConnStr;
        }

        public static string EncryptConnectionStringPassword(string sConnStr)
        {
            string sPasswordDSNPropStr = "Password";
            string sConnStrPasswordValue = GetDSNProperty(sConnStr, sPasswordDSNPropStr);
            if (sConnStrPasswordValue == null || sConnStrPasswordValue.Length == 0)
                return sConnStr;

            // Mirrors DecryptConnectionStringPasswordInternal. An empty or already encrypted
            // password is left alone, so calling this twice still encrypts only once.
            if (!CAppSettings.IsEncrypted(sConnStrPasswordValue))
            {
                return sConnStr.Replace(sPasswordDSNPropStr + "=" + sConnStrPasswordValue, sPasswordDSNPropStr + "=" + CAppSettings.EncryptString(sConnStrPasswordValue));
            }

            return sConnStr;
        }

		/// <summary>
		/// Obtains and sets internal database attributes from CDBConfiguration
		/// </summary>
        private void InitDBConfigurationAttribs()
        {
            if (!String.IsNullOrEmpty(m_sConnectionString))
            {
                // Parses the string with an empty data provider of the same type, which writes all
                // four fields at once. With no connection string, all four become empty.
                IDataProvider oDataProvider = CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(m_eProviderType);
                oDataProvider.LoadDbPropsFromConnString(m_sConnectionString, out m_sUsername, 
                    out m_sPassword, out m_sDatabase, out m_sServer);
            }
            else
            {
                m_sUsername = string.Empty;
                m_sPassword = string.Empty;
                m_sDatabase = string.Empty;
                m_sServer = string.Empty;
            }
        }

        #endregion

        public CConfiguration GetSpecialDBConfForKeysGeneration()
        {
            // The id and the name are both passed to the provider. The name also keys the result
            // in the custom attributes.
            const int iSpecialDbConfId = 1;
            const string sSpecialDbConfName = "SpecialDBConf_KeysGeneration";

            return GetSpecialDBConfiguration(iSpecialDbConfId, sSpecialDbConfName);            
        }

        public CConfiguration GetSpecialDBConfForSequenceValues()
        {
            const int iSpecialDbConfId = 2;
            const string sSpecialDbConfName = "SpecialDBConf_SequenceValues";

            return GetSpecialDBConfiguration(iSpecialDbConfId, sSpecialDbConfName);
        }

        public CConfiguration GetSpecialDBConfForCacheSynchronization()
        {
            const int iSpecialDbConfId = 3;
            const string sSpecialDbConfName = "SpecialDBConf_CacheSynchronization";

            return GetSpecialDBConfiguration(iSpecialDbConfId, sSpecialDbConfName);
        }

        /// <summary>
        /// Stores the provider's result in this instance's custom attributes under
        /// sSpecialDbConfName. The provider receives this configuration as its base.
        /// </summary>
        private CConfiguration GetSpecialDBConfiguration(int iSpecialDbConfId, string sSpecialDbConfName)
        {
            return AddIfNotExistsCustomAttribute<CConfiguration>(sSpecialDbConfName,
                delegate
                {
                    IDataProvider oDataProvider = CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(m_eProviderType);
                    return oDataProvider.GetSpecialDBConfiguration(this, iSpecialDbConfId, sSpecialDbConfName);
                }
            );
        }

        #region Equals operation
		/// <summary>
		/// Two configurations are equal when the providers match and the connection strings are
		/// exactly equal, case included. The cache key comparison, by contrast, ignores case.
		/// </summary>
		public bool Equals(CConfiguration obj)
		{
			if (obj == null)
				return false;
			else
				return (m_eProviderType == obj.m_eProviderType && m_sConnectionString == obj.m_sConnectionString);
				
		}
        #endregion
    }
}
