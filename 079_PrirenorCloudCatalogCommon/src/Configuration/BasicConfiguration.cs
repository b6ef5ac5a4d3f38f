/*
 * Supplies database, credential, mail, cache and sync-splitting settings read from the
 * application's appSettings. Most of them are cached in a backing field after the first read.
 * String properties check their field for null first, so a setter or a derived constructor can
 * preset a value that takes priority over configuration. A key that is absent leaves such a field
 * null, so the lookup is repeated on the next read. Numeric and boolean settings cache in nullable
 * fields and fall back to fixed defaults when their key is absent. IsOnPremises is set by the
 * caller and changes what UseLocalCache returns, so it should be set before that property is read.
 */
using System;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using System.Configuration;


namespace Prirenor.Cloud.Catalog.Common.Configuration
{
    /// <summary>
    /// Abstract. CatalogConfiguration derives from it and builds its connection strings from these
    /// values.
    /// </summary>
    public abstract class BasicConfiguration
        : IConfiguration, ICacheConfiguration
    {
        /// <summary>
        /// Backing fields for the lazily read settings. Null means not yet read or set, so the
        /// matching getter goes to appSettings.
        /// </summary>
        protected string server;
        protected string secondaryServer;
        protected string database;

        protected string user;
        protected string password;

        /// <summary>
        /// Holds the object returned by ConfigurationManager.GetSection, untyped here. It stays
        /// null, and is looked up again on the next read, when the section is missing.
        /// </summary>
        protected object smtpConfiguration;
        protected string emailsCatalogGroup;

        //alternative connection properties
        protected string serverAlternative;
        protected string databaseAlternative;
        protected string userAlternative;
        protected string passwordAlternative;

        public virtual string Server
        {
            // If DB_ServerName is missing, the field stays null and the lookup repeats on every
            // read until a value is set. The same holds for Database, User and Password.
            get { return server ?? (server = ConfigurationManager.AppSettings["DB_ServerName"]); }
            set { server = value; }
        }

        public string SecondaryServer
        {
            get
            {
                // A value that was set, or derived on an earlier read, takes priority over
                // configuration.
                if (secondaryServer != null)
                {
                    return secondaryServer;
                }

                // There is a new config in the WCF to use an Server like SERVERNAME.database.windows.net but we need to keep
                // This value because this value is used to call others Catalog resources like ServerUpdate and Metadata files
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["SecondaryServer"]))
                {
                    // With no SecondaryServer setting, falls back to the same DB_ServerName value
                    // that Server uses, without any suffix.
                    secondaryServer = ConfigurationManager.AppSettings["DB_ServerName"];
                }
                else
                {
                    // A short name is expanded to an Azure SQL host name. For example,
                    // SecondaryServer = "abc" gives "abc.database.windows.net".
                    secondaryServer = ConfigurationManager.AppSettings["SecondaryServer"] + ".database.windows.net";
                }

                return secondaryServer;
            }
            set
            {
                secondaryServer = value;
            }
        }

        public virtual string Database
        {
            get { return database ?? (database = ConfigurationManager.AppSettings["DB_Catalog"]); }
            set { database = value; }
        }

        public virtual string User
        {
            get { return user ?? (user = ConfigurationManager.AppSettings["DB_UserName"]); }
            set { user = value; }
        }

        public virtual string Password
        {
            get { return password ?? (password = ConfigurationManager.AppSettings["DB_Password"]); }
            set { password = value; }
        }

        /// <summary>
        /// Gets the SMTP configuration.
        /// </summary>
        /// <remarks>IMPORTANT: to use this property you need the .NET version >= 4.5.2.
        /// If it not, could lost support the C# MailMessage, MailAddress, AlternativeView, etc classes for catalog sender emails.
        /// </remarks>
        /// <value>
        /// The SMTP configuration.
        /// </value>
        public virtual object SmtpConfiguration
        {
            // Returns whatever GetSection yields for the SMTP mail settings path, typed as object,
            // so callers must cast it.
            get { return smtpConfiguration ?? (smtpConfiguration = ConfigurationManager.GetSection("system.net/mailSettings/smtp")); }
            set { smtpConfiguration = value; }
        }

        public virtual string EmailsCatalogGroup
        {
            get { return emailsCatalogGroup ?? (emailsCatalogGroup = ConfigurationManager.AppSettings["EmailsCatalogGroup"]); }
            set { emailsCatalogGroup = value; }
        }

        /// <summary>
        /// Gets the catalogs alternative server.
        /// </summary>
        /// <value>
        /// The server alternative.
        /// </value>
        public virtual string ServerAlternative
        {
            // Unlike the primary settings, a missing or empty key is cached as an empty string.
            // Configuration is therefore read once, and callers get "" rather than null. The other
            // three alternative properties work the same way.
            get { return serverAlternative ?? (serverAlternative = string.IsNullOrEmpty(ConfigurationManager.AppSettings["DB_AltServerName"]) ? "" : ConfigurationManager.AppSettings["DB_AltServerName"]); }
            set { serverAlternative = value; }
        }

        public virtual string DatabaseAlternative
        {
            get { return databaseAlternative ?? (databaseAlternative = string.IsNullOrEmpty(ConfigurationManager.AppSettings["DB_AltCatalog"]) ? "" : ConfigurationManager.AppSettings["DB_AltCatalog"]); }
            set { databaseAlternative = value; }
        }

        public virtual string UserAlternative
        {
            get { return userAlternative ?? (userAlternative = string.IsNullOrEmpty(ConfigurationManager.AppSettings["DB_AltUserName"]) ? "" : ConfigurationManager.AppSettings["DB_AltUserName"]); }
            set { userAlternative = value; }
        }

        public virtual string PasswordAlternative
        {
            get { return passwordAlternative ?? (passwordAlternative = string.IsNullOrEmpty(ConfigurationManager.AppSettings["DB_AltPassword"]) ? "" : ConfigurationManager.AppSettings["DB_AltPassword"]); }
            set { passwordAlternative = value; }
        }

        public virtual bool IntegratedSecurity
        {
            get
            {
                // Read on every call and not cached. Convert.ToBoolean accepts only true or false
                // in any case and throws FormatException for other text such as "1".
                var integratedSecurity = ConfigurationManager.AppSettings["DB_IntegratedSecurity"];
                //To avoid null value
                if (integratedSecurity != null)
                    return Convert.ToBoolean(integratedSecurity);
                return false;
            }
        }

        /// <summary>
        /// Null until the first read. There is no setter, so once resolved the value stays fixed
        /// for the object's life.
        /// </summary>
        private bool? encrypt;
        public virtual bool Encrypt
        {
            get
            {
                //if it is not set by code, get from configuration
                if (encrypt.HasValue)
                    return encrypt.Value;
                var sencrypt = ConfigurationManager.AppSettings["DB_Encrypt"];
                // A missing DB_Encrypt key means true. Otherwise bool.Parse decides, and it throws
                // on text that is not true or false.
                encrypt = sencrypt == null || bool.Parse(sencrypt);
                return encrypt.Value;
            }
        }

        private string sqlBatchTimeout;
        /// <summary>
        /// Kept as text and not parsed or checked here. An absent key gives "60".
        /// </summary>
        public virtual string SqlBatchTimeout
        {
            get
            {
                if (sqlBatchTimeout != null)
                    return sqlBatchTimeout;
                String batchtimeout = ConfigurationManager.AppSettings["DB_SqlBatchTimeout"];
                sqlBatchTimeout = batchtimeout ?? "60";
                return sqlBatchTimeout;
            }
        }

        private string sqlBatchSize;
        /// <summary>
        /// Kept as text. An absent key gives "50".
        /// </summary>
        public virtual string SqlBatchSize
        {
            get
            {
                if (sqlBatchSize != null)
                    return sqlBatchSize;
                String batchsize = ConfigurationManager.AppSettings["DB_SqlBatchSize"];
                sqlBatchSize = batchsize ?? "50";
                return sqlBatchSize;
            }
        }

        private int? connectTimeout;
        public int ConnectTimeout
        {
            get
            {
                if(connectTimeout.HasValue)
                    return connectTimeout.Value;
                var timeout = ConfigurationManager.AppSettings["DB_ConnectTimeout"];
                // int.Parse throws FormatException on non-numeric text and OverflowException
                // outside the Int32 range. An absent key gives 60.
                connectTimeout = timeout != null ? int.Parse(timeout) : 60;
                return connectTimeout.Value;
            }
        }

        private int? maxPoolSize;
        public int MaxPoolSize
        {
            get
            {
                if (maxPoolSize.HasValue)
                    return maxPoolSize.Value;
                var maxpoolsize = ConfigurationManager.AppSettings["DB_MaxPoolSize"];
                // An absent key gives 1000, and malformed text throws as in ConnectTimeout.
                maxPoolSize = maxpoolsize != null ? int.Parse(maxpoolsize) : 1000;
                return maxPoolSize.Value;
            }
        }

        private int? minPoolSize;
        public int MinPoolSize
        {
            get
            {
                if (minPoolSize.HasValue)
                    return minPoolSize.Value;
                var minpoolsize = ConfigurationManager.AppSettings["DB_MinPoolSize"];
                // An absent key gives 20, and malformed text throws as in ConnectTimeout.
                minPoolSize = minpoolsize != null ? int.Parse(minpoolsize) : 20;
                return minPoolSize.Value;
            }
        }
        
        public virtual bool UseLocalCache
        {
            get
            {
                // When on premises, the local cache is always used, whatever the UseLocalCache
                // setting says.
                if (IsOnPremises)
                {
                    return true;
                }

                string useLocalCache = ConfigurationManager.AppSettings["UseLocalCache"];

                // Not cached, so the key is read on every call. An absent key means false, and
                // text other than true or false throws FormatException.
                return useLocalCache != null && Convert.ToBoolean(useLocalCache);
            }
        }

        /// <summary>
        /// Cache global configuration
        /// </summary>
        public virtual string CacheConnectionString
        {
            // Read on every call, and null when the key is absent.
            get { return ConfigurationManager.AppSettings["CacheConnectionString"]; }
        }

        private int? maxSizeToSplitSync;
        public virtual int MaxSizeToSplitSync
        {
            get
            {
                if (maxSizeToSplitSync.HasValue)
                {
                    return maxSizeToSplitSync.Value;
                }

                var maxSizeToSplitSyncValue = ConfigurationManager.AppSettings["MaxSizeToSplitSync"];
                // Only an absent key takes the default. An empty value reaches Int32.Parse and
                // throws FormatException.
                maxSizeToSplitSync = maxSizeToSplitSyncValue == null ? 20971520 : Int32.Parse(maxSizeToSplitSyncValue);
                return maxSizeToSplitSync.Value;
            }
        }

        private int? numOfChangesetsToSplitSync;
        public virtual int NumOfChangesetsToSplitSync
        {
            get
            {
                if (numOfChangesetsToSplitSync.HasValue)
                {
                    return numOfChangesetsToSplitSync.Value;
                }

                var numOfChangesetsToSplitSyncValue = ConfigurationManager.AppSettings["NumOfChangesetsToSplitSync"];
                // An absent key gives 1000. As with MaxSizeToSplitSync, an empty value throws
                // rather than falling back.
                numOfChangesetsToSplitSync = numOfChangesetsToSplitSyncValue == null ? 1000 : Int32.Parse(numOfChangesetsToSplitSyncValue);
                return numOfChangesetsToSplitSync.Value;
            }
        }

        /// <summary>
        /// A plain property with no configuration fallback. It keeps its default until a caller
        /// sets it.
        /// </summary>
        public DatabaseProvider Provider { get; set; }

        /// <summary>
        /// Set by the caller. While true, UseLocalCache returns true and
        /// CatalogConfiguration.UseCompressionOnPersistence returns false.
        /// </summary>
        public bool IsOnPremises { get; set; }

    }
}
