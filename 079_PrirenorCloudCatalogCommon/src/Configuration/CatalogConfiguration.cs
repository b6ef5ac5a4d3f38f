/*
 * Extends BasicConfiguration with catalog-specific flags and limits, and turns the server,
 * database and credential settings into a SQL Server connection string. A shared instance is
 * created on the first read of Instance with the parameterless constructor, so it draws every
 * value from appSettings. The other constructors either fix a complete connection string or preset
 * the server and database. Flags are cached in nullable fields on first read, and several have
 * internal setters that let code in the same assembly override them. GetConnectionString prefers
 * the caller-supplied string and otherwise builds one from Server and Database through the
 * two-argument overload.
 */
using System;

using System.Data.SqlClient;
using System.Configuration;

using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Enum;

namespace Prirenor.Cloud.Catalog.Common.Configuration
{
    public class CatalogConfiguration : BasicConfiguration, ICatalogConfiguration
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards. It uses the parameterless
        /// constructor, so it carries no preset connection string, server or database.
        /// </summary>
        private static CatalogConfiguration _instance;


        public static CatalogConfiguration Instance
        {
            get { return _instance ?? (_instance = new CatalogConfiguration()); }
        }

        /// <summary>
        /// Set only by the one-argument constructor. When non-empty, GetConnectionString() returns
        /// it unchanged, and Server, Database and the credential settings are not consulted.
        /// </summary>
        private readonly string _userDefinedConnectionString;

        private EnvironmentType _environment;
        public EnvironmentType Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        /// <summary>
        /// Set when the service runs in-process over the client's local database.
        /// </summary>
        public bool UseLocalDataBase { get; set; }

        /// <summary>
        /// Rows per page when a package is read in pages.
        /// </summary>
        public int NumOfRowsToSplitPackage { get; set; }

        private bool? _processReferences;
        /// <summary>
        /// Gets or internal sets the internal processReferences.
        /// It determines if references will be resolved on metadata installation and synchronization process, based on the configuration
        /// </summary>
        /// <value>
        /// The process references.
        /// </value>
        public virtual bool ProcessReferences
        {
            get
            {
                if (!_processReferences.HasValue)
                {
                    // Only the exact text "1" turns this on, so "true" or an absent key gives
                    // false.
                    _processReferences = ConfigurationManager.AppSettings["ProcessReferences"] == "1";
                }

                return _processReferences.Value;
            }
            internal set
            {
                _processReferences = value;
            }
        }

        private bool? _useCompressionOnPersistence;
        /// <summary>
        /// Gets the use compression on persistence. This is the entries persisted on DB will be compressed
        /// </summary>
        /// <value>
        /// The use compression on persistence.
        /// </value>
        public virtual bool UseCompressionOnPersistence
        {
            get
            {
                // On premises this always returns false, even after the internal setter stored
                // true, because this check comes before the cached value.
                if (IsOnPremises)
                {
                    return false;
                }

                if (!_useCompressionOnPersistence.HasValue)
                {
                    var useCompressionOnPersistenceStr = ConfigurationManager.AppSettings["UseCompressionOnPersistence"];
                    // Unlike the other "1" flags, an absent key means true. Any present value
                    // other than "1", such as "true", gives false.
                    _useCompressionOnPersistence = useCompressionOnPersistenceStr == null || useCompressionOnPersistenceStr == "1";
                }

                return _useCompressionOnPersistence.Value;
            }
            internal set
            {
                _useCompressionOnPersistence = value;
            }
        }

        private bool? _useCompressionOnTransport;
        /// <summary>
        /// Gets the use compression on transport. This is the entries are sent on HTTP packets
        /// </summary>
        /// <value>
        /// The use compression on transport.
        /// </value>
        public virtual bool UseCompressionOnTransport
        {
            get
            {
                if (!_useCompressionOnTransport.HasValue)
                {
                    // Off unless the key is exactly "1", and an absent key means false.
                    _useCompressionOnTransport = ConfigurationManager.AppSettings["UseCompressionOnTransport"] == "1";
                }

                return _useCompressionOnTransport.Value;
            }
            internal set
            {
                _useCompressionOnTransport = value;
            }
        }

        private bool? _useUtf8OnPersistence;
        /// <summary>
        /// Gets the use UTF-8 on persistence. This determines if all entries on DB must be transformed to UTF-8. 
        /// This is done only if the Compression On Persistence will be used.
        /// </summary>
        /// <value>
        /// The use UTF-8 on persistence.
        /// </value>
        public virtual bool UseUTF8OnPersistence
        {
            get
            {
                if (!_useUtf8OnPersistence.HasValue)
                {
                    // On only for the exact text "1". An absent or differently spelled value gives
                    // false.
                    _useUtf8OnPersistence = ConfigurationManager.AppSettings["UseUTF8OnPersistence"] == "1";
                }

                return _useUtf8OnPersistence.Value;
            }
            internal set
            {
                _useUtf8OnPersistence = value;
            }
        }

        private bool? _serverPersistenceStatisticsEnabled;
        public virtual bool ServerPersistenceStatisticsEnabled
        {
            get
            {
                if (!_serverPersistenceStatisticsEnabled.HasValue)
                {
                    // On only for the exact text "1", so an absent key leaves statistics off.
                    _serverPersistenceStatisticsEnabled = ConfigurationManager.AppSettings["ServerPersistenceStatisticsEnabled"] == "1";
                }

                return _serverPersistenceStatisticsEnabled.Value;
            }
            internal set
            {
                _serverPersistenceStatisticsEnabled = value;
            }
        }

        private int? _compressionThreshold;
        public virtual int CompressionThreshold
        {
            get
            {
                if (_compressionThreshold.HasValue)
                {
                    return _compressionThreshold.Value;
                }

                var configurationThreshold = ConfigurationManager.AppSettings["CompressionThreshold"];

                // A missing or empty key falls back to 262. Other text goes through Int32.Parse
                // and throws FormatException if it is not a whole number.
                if (string.IsNullOrEmpty(configurationThreshold))
                {
                    _compressionThreshold = 262; // default
                }
                else
                {
                    _compressionThreshold = Int32.Parse(configurationThreshold);
                }

                return _compressionThreshold.Value;
            }
            internal set
            {
                _compressionThreshold = value;
            }
        }

        private bool? _useTransactionLog;
        public virtual bool UseTransactionLog
        {
            get
            {
                if (_useTransactionLog.HasValue)
                {
                    return _useTransactionLog.Value;
                }

                if (!_useTransactionLog.HasValue)
                {
                    var useTransactionLogStr = ConfigurationManager.AppSettings["ActivateTransactionLog"];
                    // Reads ActivateTransactionLog, not UseTransactionLog. An absent key means
                    // true. Boolean.Parse accepts only true or false, so the "1" used by the other
                    // flags here throws FormatException.
                    _useTransactionLog = useTransactionLogStr == null || Boolean.Parse(useTransactionLogStr);
                }

                return _useTransactionLog.Value;
            }
            internal set
            {
                _useTransactionLog = value;
            }
        }

        public virtual string ShardConnectionString
        {
            // Read on every call with no default, and null when the key is absent.
            get { return ConfigurationManager.AppSettings["ShardConnectionString"]; }
        }

        public virtual string ArchivingConnectionString
        {
            // Read on every call with no default, and null when the key is absent.
            get { return ConfigurationManager.AppSettings["ArchivingConnectionString"]; }
        }

        public virtual string BlobContainer
        {
            get
            {
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["BlobContainer"]))
                {
                    return ConfigurationManager.AppSettings["BlobContainer"];
                }

                // Used when BlobContainer is missing or empty.
                return "0catalog30dbs0";
            }
        }

        private int? _maxCleaningExecutionCycles;
        public virtual int MaxCleaningExecutionCycles
        {
            get
            {
                if (_maxCleaningExecutionCycles.HasValue)
                {
                    return _maxCleaningExecutionCycles.Value;
                }

                var configurationValue = ConfigurationManager.AppSettings["MaxCleaningExecutionCycles"];

                // A missing or empty key gives 100. There is no setter, so the first resolved
                // value stays for the object's life.
                if (string.IsNullOrEmpty(configurationValue))
                {
                    _maxCleaningExecutionCycles = 100; // default
                }
                else
                {
                    _maxCleaningExecutionCycles = Int32.Parse(configurationValue);
                }

                return _maxCleaningExecutionCycles.Value;
            }
        }

        private int? _lockObjectIntervalSeconds;
        public virtual int LockObjectIntervalSeconds
        {
            get
            {
                if (_lockObjectIntervalSeconds.HasValue)
                {
                    return _lockObjectIntervalSeconds.Value;
                }

                var configurationValue = ConfigurationManager.AppSettings["LockObjectIntervalSeconds"];

                // A missing or empty key gives 10. Non-numeric text throws FormatException from
                // Int32.Parse.
                if (string.IsNullOrEmpty(configurationValue))
                {
                    _lockObjectIntervalSeconds = 10; // default
                }
                else
                {
                    _lockObjectIntervalSeconds = Int32.Parse(configurationValue);
                }

                return _lockObjectIntervalSeconds.Value;
            }
        }

        private bool? _enableTraces;
        public virtual bool EnableTraces
        {
            get
            {
                if (!_enableTraces.HasValue)
                {
                    // Only the exact text "1" enables traces.
                    _enableTraces = ConfigurationManager.AppSettings["EnableTraces"] == "1";
                }

                return _enableTraces.Value;
            }
            internal set
            {
                _enableTraces = value;
            }
        }

        public virtual string AuthorizedApplicationsClientId
        {
            // Read on every call, and null when the key is absent.
            get { return ConfigurationManager.AppSettings["AuthorizedApplicationsClientId"]; }
        }

        /// <summary>
        /// Server and Database stay unset and are read lazily from appSettings. A null or empty
        /// connectionString makes GetConnectionString() behave as with the parameterless
        /// constructor.
        /// </summary>
        public CatalogConfiguration(string connectionString)
        {
            _userDefinedConnectionString = connectionString;
        }

        public CatalogConfiguration(string serverName, string databaseName)
        {
            // Presetting the protected fields makes the Server and Database getters return these
            // values. Passing null leaves those getters to read DB_ServerName or DB_Catalog
            // instead.
            this.server = serverName;
            this.database = databaseName;
        }

        public CatalogConfiguration()
        {
        }

        public bool UseTypesFromVersion_11_2 { get; set; }

        public bool InvokedFromCatalogClient { get; set; }

        public virtual string GetConnectionString()
        {
            // An empty string counts as not supplied.
            if (!String.IsNullOrEmpty(_userDefinedConnectionString))
            {
                return _userDefinedConnectionString;
            }

            // Server and Database come from the constructor or from appSettings, and a null result
            // is passed on to the builder.
            return GetConnectionString(Server, Database);
        }

        /// <summary>
        /// This implementation has no shardlet key and always throws. The method is virtual, so a
        /// derived type can supply one.
        /// </summary>
        public virtual Guid GetCurrentShardletKey()
        {
            throw new Exception("No shardlet key found");
        }

        public string GetConnectionString(string serverName, string database)
        {
            // A missing server name or database, or a missing DB_UserName or DB_Password without
            // IntegratedSecurity, leaves a null here, which SqlConnectionStringBuilder rejects with
            // ArgumentNullException. When IntegratedSecurity is true, SqlClient logs in with the
            // Windows identity and does not use the user and password.
            var integratedSecurity = IntegratedSecurity;
            // Other values come from BasicConfiguration: with their keys absent, ConnectTimeout is
            // 60, Encrypt is true and MaxPoolSize is 1000. For example, with IntegratedSecurity
            // true and DB_UserName absent, UserID becomes an empty string instead of null.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                UserID = User ?? (integratedSecurity ? string.Empty : null),
                Password = Password ?? (integratedSecurity ? string.Empty : null),
                IntegratedSecurity = integratedSecurity,
                ConnectTimeout = ConnectTimeout,
                DataSource = serverName,
                InitialCatalog = database,
                Encrypt = Encrypt, 
                MaxPoolSize = MaxPoolSize
            };

            // ToString renders the builder's keywords as a single connection string.
            var connectionString = builder.ToString();

            return connectionString;
        }
    }
}
