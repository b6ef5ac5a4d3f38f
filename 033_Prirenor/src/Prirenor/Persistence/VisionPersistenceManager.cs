/*
 * Maps entity objects to database rows by building SQL from ReflectionUtil's metadata for each
 * entity type and running it through an IDataProvider that CDatabaseFactory creates for each
 * operation. The Load overloads funnel into an object-key loader or a Guid loader. Each loader
 * fetches one row, fills the entity, reads every blob property with its own query and can push the
 * result into the shared EntityCacheFactory cache. Query, aggregate and filtered delete parse a
 * filter string into a where clause and a join list. Create and update send large values as
 * placeholders and then write their bytes through a temp file. Key-based SQL text is kept per
 * entity type in the instance's QueryCache, and the CacheEnabled flag decides whether the entity
 * cache is read and written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Expression.Exceptions;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Persistence;
using Prirenor.Persistence.Cache;
using Prirenor.Persistence.Exceptions;
using Prirenor.Persistence.Format;
using Prirenor.Persistence.Join;
using Prirenor.Persistence.Parameter;
using Prirenor.Persistence.Reflection;
using System.Globalization;
using System.Threading;
using System.IO;

namespace Prirenor.Persistence
{    
    /// <summary>
    /// Registered as the default IPersistenceManager implementation with transient lifetime, so
    /// each resolved instance has its own QueryCache, CacheEnabled flag and culture.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal sealed class VisionPersistenceManager : IPersistenceManager
    {
        #region Constants

        /// <summary>
        /// Create and update do not send a parameter inline when its Size reaches this value; they
        /// bind an empty one-byte placeholder and write the real bytes afterwards with
        /// ExecuteBlobUpdateQuery. For example Size 2,999,999 goes inline and Size 3,000,000 takes
        /// the blob path.
        /// </summary>
        private const int MAX_BLOB_SIZE = 3000000;

        #endregion

        #region Members

        /// <summary>
        /// Off by default. When true, the object-key Load checks the entity cache first, Query
        /// selects keys and loads each row through Load, and create, update and key deletes keep
        /// the cache in step.
        /// </summary>
        private bool bCacheEnabled = false;
        private CConfiguration _databaseConfiguration;
        private IKeyGenerator _keyGenerator;
        /// <summary>
        /// Taken from the constructing thread's UI culture when the instance is created, and passed
        /// to filter parsing in queries and filtered deletes.
        /// </summary>
        private CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Holds generated SQL keyed by query kind and entity type; each entry is added on first
        /// use and this class never rebuilds it.
        /// </summary>
        private QueryCache _queryCache;

        #endregion

        #region Properties

        /// <summary>
        ///  Gets or sets a value that indicates whether entity is caching is enabled.
        /// </summary>
        public bool CacheEnabled
        {
            get
            {
                return this.bCacheEnabled;
            }
            set
            {
                this.bCacheEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for persistance operations
        /// </summary>
        /// This is the culture that is going to be used when parsing where filters and to format data according to 
        /// culture specifications.
        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        private CConfiguration DatabaseConfiguration
        {
            // A null configuration from the constructor falls back to
            // CConfiguration.DefaultConfiguration on every access.
            get { return _databaseConfiguration ?? CConfiguration.DefaultConfiguration; }
        }

        private IKeyGenerator KeyGenerator
        {
            // Falls back to the service locator's lazy component when no generator was injected,
            // so that lookup only happens when a non-identity key has to be generated.
            get { return _keyGenerator ?? ServiceLocator.GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the VisionPersistenceManager class.
        /// </summary>
        public VisionPersistenceManager(CConfiguration databaseConfiguration, IKeyGenerator keyGenerator)
        {
            _databaseConfiguration = databaseConfiguration;
            _keyGenerator = keyGenerator;
            // Every new instance starts with an empty query cache, so SQL text is built again per
            // instance.
            _queryCache = new QueryCache();
        }

        #endregion

        #region IPersistenceManager Members
        /// <summary>
        /// A null id returns default(T) without opening a connection; otherwise a missing row
        /// raises InstanceNotFoundException.
        /// </summary>
        public T Load<T>(PrirenorId id)
        {
            if (id == null)
            {
                return default(T);
            }

            return this.Load<T>(id, true);
        }

        public T Load<T>(PrirenorId id, bool bThrowException)
        {
            if (id == null)
            {
                return default(T);
            }

            // Dispatches on the id's kind: Int ids go through the object-key loader, Guid ids
            // through the Guid-column loader, and any other kind throws NotSupportedException.
            if (id.IdType == PrirenorIdType.Int)
            {
                return this.Load<T>(id.IntId, bThrowException);
            }
            else if (id.IdType == PrirenorIdType.Guid)
            {
                return this.Load<T>(id.GuidId, bThrowException);
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads by int key and throws InstanceNotFoundException when no row matches.
        /// </summary>
        public T Load<T>(int id)
        {
            return this.Load<T>(id, true);
        }

        public T Load<T>(int id, bool bThrowException)
        {
            // Boxes the int so that it reaches the general object-key loader.
            return this.Load<T>((object)id, bThrowException);
        }

        /// <summary>
        /// A null id returns default(T); any other value is loaded with not-found raising an
        /// exception.
        /// </summary>
        public T Load<T>(object id)
        {
            if (id == null)
            {
                return default(T);
            }

            return this.Load<T>(id, true);
        }

        /// <summary>
        /// Loads all columns by passing no selection list.
        /// </summary>
        public T Load<T>(object id, bool bThrowExecption)
        {
            return this.Load<T>(id, bThrowExecption, null);
        }

        /// <summary>
        /// selectionColumns is a comma-separated list of property names. Null or empty selects
        /// every mapped column and every blob property.
        /// </summary>
        public T Load<T>(object id, bool bThrowException, string selectionColumns)
        {
            if (id == null)
            {
                return default(T);
            }

            // if id is a Prirenor Id special case it 
            if (id.GetType() == typeof(PrirenorId))
            {
                return this.Load<T>((PrirenorId)id, bThrowException);
            }

            // The entity type comes from the generic argument, not from the id.
            Type type = typeof(T);

            IDataProvider connection = null;

            // A cache hit returns without opening a connection. A cached value equal to default(T)
            // counts as a miss.
            if (CacheEnabled == true)
            {
                T entity = EntityCacheFactory.Instance.Get<T>(id);
                if (!object.Equals(entity, default(T)))
                {
                    return entity;
                }
            }

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                // Create Query
                string sql = this._queryCache.Get(EQueryType.Load, type);
                // The Load SQL for a type is built once and then reused. For example, a type
                // mapped to table Orders with key column OrderId becomes SELECT <columns> FROM
                // Orders WHERE OrderId = @key.
                if (sql == null)
                {
                    string sTableName = ReflectionUtil.Instance.GetTableName(type);
                    string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);
                    string selectColumns = string.Empty;

                    if (string.IsNullOrEmpty(selectionColumns))
                    {
                        selectColumns = ReflectionUtil.Instance.GetAllColumns(type, false, false);
                    }
                    else
                    {
                        // Empty entries are dropped before the names are mapped to columns, so
                        // "Name,,Total" yields the two properties Name and Total.
                        selectColumns = ReflectionUtil.Instance.GetColumnsList(type, selectionColumns.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));                        
                    }

                    sql = string.Format("SELECT {0} FROM {1} WHERE {2} = @key", selectColumns, sTableName, keyColumn);
                    this._queryCache.Add(EQueryType.Load, type, sql);
                }

                // The parameter's data type is inferred from the id's runtime type through
                // FormatUtil.SuggestDataType, so one method serves each key type that helper maps.
                connection.AddParameter("@key", FormatUtil.SuggestDataType(id.GetType()), 0, id);

                // Only the first row of the first table is used; the key column is expected to
                // match at most one row.
                DataTable dt = connection.RunQuery(sql, "VALUES").Tables[0];
                // No row means not found. bThrowException chooses between throwing
                // InstanceNotFoundException, with the table name and id, and returning default(T).
                if (dt.Rows.Count == 0)
                {
                    if (bThrowException)
                    {
                        throw new InstanceNotFoundException(ReflectionUtil.Instance.GetTableName(type), id);
                    }

                    return default(T);
                }

                object entity = ReflectionUtil.Instance.LoadObjectValues(type, dt.Rows[0]);
                // Each blob column is fetched by its own query after the row is mapped. With a
                // selection list, a blob property is loaded only if its name occurs as a substring
                // of that list.
                if (ReflectionUtil.Instance.HasBlobValues(type))
                {
                    foreach (string blobProperty in ReflectionUtil.Instance.GetBlobProperties(type))
                    {
                        if (String.IsNullOrEmpty(selectionColumns) || selectionColumns.Contains(blobProperty))
                        {
                            loadBlobProperty(type, entity, blobProperty);
                        }
                    }
                }

                // The freshly loaded entity goes into the cache, so a later load by the same key
                // can skip the database.
                if (CacheEnabled == true)
                {
                    EntityCacheFactory.Instance.Push(entity);
                }

                return (T)entity;
            }
            catch (ProviderException ex)
            {
                // Only ProviderException is wrapped, as DatabaseOperationException naming the
                // entity class; InstanceNotFoundException and other exceptions pass through
                // unchanged.
                throw new DatabaseOperationException(string.Format("Can't perform load operation in class {0}", type.Name), ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        public T Load<T>(Guid guid)
        {
            // Guid.Empty is treated like a null id and yields default(T) without touching the
            // database.
            if (guid == Guid.Empty)
            {
                return default(T);
            }

            return this.Load<T>(guid, true);
        }

        /// <summary>
        /// Unlike the object-key loader, this path never reads the entity cache and always loads
        /// every column and blob property, but it still pushes the result into the cache when
        /// caching is enabled.
        /// </summary>
        public T Load<T>(Guid guid, bool bThrowException)
        {
            if (guid == Guid.Empty)
            {
                return default(T);
            }

            Type type = typeof(T);

            IDataProvider connection = null;

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                // Create Query
                string sql = _queryCache.Get(EQueryType.LoadByGuid, type);
                // Cached under LoadByGuid, separate from the key-based Load SQL, and filtered on
                // the type's Guid column rather than its key column.
                if (sql == null)
                {
                    string sTableName = ReflectionUtil.Instance.GetTableName(type);
                    string keyColumn = ReflectionUtil.Instance.GetGuidColumn(type);
                    string columns = ReflectionUtil.Instance.GetAllColumns(type, false, false);

                    sql = string.Format("SELECT {0} FROM {1} WHERE {2} = @guid", columns, sTableName, keyColumn);
                    _queryCache.Add(EQueryType.LoadByGuid, type, sql);
                }

                // The Guid is always bound with EDataType.Guid rather than an inferred type.
                connection.AddParameter("@guid", EDataType.Guid, 0, guid);

                DataTable dt = connection.RunQuery(sql, "VALUES").Tables[0];
                if (dt.Rows.Count == 0)
                {
                    if (bThrowException)
                    {
                        throw new InstanceNotFoundException(ReflectionUtil.Instance.GetTableName(type), guid);
                    }

                    return default(T);
                }

                object entity = ReflectionUtil.Instance.LoadObjectValues(type, dt.Rows[0]);
                // Blob properties are loaded by surrogate key, so the mapped row must have set
                // that key on the entity.
                if (ReflectionUtil.Instance.HasBlobValues(type))
                {
                    foreach (string blobProperty in ReflectionUtil.Instance.GetBlobProperties(type))
                    {
                        loadBlobProperty(type, entity, blobProperty);
                    }
                }

                if (CacheEnabled == true)
                {
                    EntityCacheFactory.Instance.Push(entity);
                }

                return (T)entity;
            }
            catch (ProviderException ex)
            {
                throw new DatabaseOperationException(string.Format("Can't perform load operation in class {0}", type.Name), ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        public List<T> Query<T>(string filter)
        {
            // We added a caching option to query because queries will always retrieve all table columns
            // so dirty copy support isn't available if caching is not enabled
            if (CacheEnabled == true)
            {
                return this.internalQueryWithCache<T>(filter);
            }

            // Without the cache, rows are mapped directly from a full-column select unless the
            // type has blob properties.
            return this.internalQuery<T>(filter);
        }

        /// <summary>
        /// Performs a query operation across an entity
        /// </summary>
        /// <typeparam name="T">Entity class name to query from</typeparam>
        /// <param name="filter">Query filter</param>
        /// <param name="parameters">Additional query parameters</param>
        /// <returns>Empty list if not match.</returns>
        public List<T> Query<T>(string filter, List<VisionParameter> parameters)
        {
            // We added a caching option to query because queries will always retrieve all table columns
            // so dirty copy support isn't available if caching is not enabled
            if (CacheEnabled == true)
            {
                return this.internalQueryWithCache<T>(filter, parameters);
            }

            return this.internalQuery<T>(filter, parameters);
        }

        /// <summary>
        /// Performs a query operation across the specified table for the first entity that matches the filters
        /// </summary>
        /// <typeparam name="T">Entity class name to query from</typeparam>
        /// <param name="filter">Query filter</param>
        public T LoadFirst<T>(string filter)
        {
            return this.LoadFirst<T>(filter, null);
        }

        /// <summary>
        /// Performs a query operation across the specified table for the first entity that matches the filters
        /// </summary>
        /// <typeparam name="T">Entity class name to query from</typeparam>
        /// <param name="filter">Query filter</param>
        /// <param name="parameters">Additional query parameters</param>
        public T LoadFirst<T>(string filter, List<VisionParameter> parameters)
        {
            // Runs the full query and takes the first element, so every matching row is fetched
            // and mapped first; an empty result returns default(T).
            List<T> res = this.Query<T>(filter, parameters);
            if (res.Count > 0)
            {
                return res[0];
            }
            return default(T);
        }

        /// <summary>
        /// Same as the overload below, with no additional parameters.
        /// </summary>
        public object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter)
        {
            return this.Aggregate<T>(function, aggregateProperty, filter, null);
        }

        public object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter, List<VisionParameter> parameters)
        {
            Type type = typeof(T);

            // The property must be named and must pass ValidateAggregateClause for the chosen
            // function; otherwise PersistenceManagerException is thrown before any connection
            // opens.
            if (String.IsNullOrEmpty(aggregateProperty))
            {
                throw new PersistenceManagerException("Cannot perform aggregate query when aggregate property is not set");
            }

            if (!ReflectionUtil.Instance.ValidateAggregateClause(type, function, aggregateProperty))
            {
                throw new PersistenceManagerException(string.Format("Aggregate property {0} not compatible with given function", aggregateProperty));
            }

            // The property name is translated to its column name.
            string sSelectColumns = ReflectionUtil.Instance.GetColumnName(type, aggregateProperty);

            // The query runs as a scalar, so the caller receives whatever single value the
            // provider returns.
            return this.internalQuery<T>(function, filter, sSelectColumns, parameters, false);
        }

        /// <summary>
        /// Insert or update an object in the database
        /// </summary>
        /// <param name="obj">Object to save</param>
        ///  <remarks>
        /// This method is based on the surrogate key of the object to determine
        /// if the object needs to be inserted or updated. The method convert's the resulting
        /// operation's key into a int, this could be a problem when using an identity table
        /// with a bigint key.
        /// </remarks>
        public int CreateOrUpdate(object obj)
        {
            // The key from CreateOrUpdateEntity is converted to int; a Guid key cannot be
            // converted and makes this throw.
            return Convert.ToInt32(CreateOrUpdateEntity(obj));
        }

        public object CreateOrUpdateEntity(object obj)
        {
            // A key that is present and not empty means the row already exists: the object is
            // updated and its key returned. Otherwise the object is inserted and the new key
            // returned.
            object key = ReflectionUtil.Instance.GetSurrogateKey(obj);
            if (key != null && !ReflectionUtil.Instance.IsEmptykeyValue(key))
            {
                // Just update, the key is supplied.
                Update(obj);
                return key;
            }

            return CreateEntity(obj);
        }

        public long Create(object obj)
        {
            // Converts the inserted key to long; a Guid key cannot be converted and throws.
            return Convert.ToInt64(CreateEntity(obj));
        }

        /// <summary>
        /// Insert a new object in the database
        /// </summary>
        /// <param name="obj">Object to save</param>
        /// <returns>Inserted object key</returns>  
        public object CreateEntity(object obj)
        {
            IDataProvider connection = null;

            // The runtime type of the object, not a generic argument, selects the table and
            // mapping.
            Type type = obj.GetType();

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                string sTableName = ReflectionUtil.Instance.GetTableName(type);
                // Whether the key is generated by the database decides both the column and
                // parameter lists and how the key is obtained after the insert.
                bool isIdentity = ReflectionUtil.Instance.IsIdentity(type);
                string sKeyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

                // The INSERT text for a type is built once, and isIdentity is passed to both
                // helpers so the column list and the parameter list agree.
                string sql = _queryCache.Get(EQueryType.Create, type);
                if (sql == null)
                {

                    string sColumnNames = ReflectionUtil.Instance.GetAllColumns(type, isIdentity);
                    string sParameterNames = ReflectionUtil.Instance.GetParameterNames(type, isIdentity);

                    sql = string.Format("INSERT INTO {0} ({1}) VALUES({2})", sTableName, sColumnNames, sParameterNames);
                    _queryCache.Add(EQueryType.Create, type, sql);
                }

                // Read before parameters are gathered so that an empty non-identity key can be
                // filled first.
                object key = ReflectionUtil.Instance.GetSurrogateKey(obj);                
                // For a non-identity key, an empty key is replaced with one from the key generator
                // before the parameters are read, so the generated key is inserted. A key the
                // caller already set is kept.
                if (!isIdentity)
                {
                    if (key == null || ReflectionUtil.Instance.IsEmptykeyValue(key))
                    {
                        EDataType keyType = ReflectionUtil.Instance.GetKeyDataType(obj);
                        ReflectionUtil.Instance.SetSurrogateKey(obj, GetKeyGivenDataType(keyType, sTableName));
                    }
                }

                // Parameters are read only after any key assignment, so the object's current
                // values, including a new key, are sent.
                List<VisionParameter> parameters = ReflectionUtil.Instance.GetParameters(type, obj, isIdentity);

                var blobParameters = new List<VisionParameter>();
                foreach (VisionParameter parameter in parameters)
                {
                    // Small values are bound normally. A value at or above MAX_BLOB_SIZE is bound
                    // as an empty, one-byte, non-nullable placeholder so the INSERT can run, and
                    // is kept for the blob write afterwards.
                    if (parameter.Size < MAX_BLOB_SIZE)
                    {
                        connection.AddParameter(
                            parameter.ParameterName,
                            parameter.DataType,
                            parameter.Size,
                            parameter.Nullable,
                            parameter.Value);
                    }
                    else
                    {
                        connection.AddParameter(
                            parameter.ParameterName,
                            parameter.DataType,
                            1,
                            false,
                            new Byte[] { });

                        // Save changes in blob column using connection directly
                        blobParameters.Add(parameter);
                    }
                }

                // An identity insert gets the generated key back from RunInsertIdentity and writes
                // it into the object, so the blob writes, the cache and the caller all see the new
                // key.
                if (isIdentity)
                {
                    var identity = new AppTableIdentity(sTableName, sKeyColumn);
                    key = connection.RunInsertIdentity(sql, identity, false);

                    // Set the key into the object
                    ReflectionUtil.Instance.SetSurrogateKey(obj, key);
                }
                else
                {                    
                    // A non-identity insert already carries its key in the object, so the key is
                    // read back from the object rather than from the provider.
                    connection.ExecuteQuery(sql);
                    key = ReflectionUtil.Instance.GetSurrogateKey(obj);
                }                

                // Save changes in blob column using connection directly                
                foreach (VisionParameter parameter in blobParameters)
                {
                    // Each large value is written to a temp file and then loaded into its column
                    // by key. If no path comes back, the column keeps the empty placeholder.
                    String from_path = FormatUtil.SaveBinaryInTempFile((Byte[])parameter.Value);
                    if (!string.IsNullOrEmpty(from_path))
                    {
                        connection.ExecuteBlobUpdateQuery(sTableName, sKeyColumn, parameter.ColumnName, key.ToString(), from_path);
                    }
                }

                // The inserted object itself is cached, with its key now set.
                if (CacheEnabled == true)
                {
                    EntityCacheFactory.Instance.Push(obj);
                }

                return key;
            }
            catch (ProviderException ex)
            {
                throw new DatabaseOperationException(string.Format("Can't perform insert operation in class {0}", type.Name), ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Int keys come from the key generator per table name and Guid keys from its overload
        /// without a table; any other key data type throws ArgumentException.
        /// </summary>
        private object GetKeyGivenDataType(EDataType keyType, string tableName)
        {
            switch (keyType)
            {
                case EDataType.Int:
                    return this.KeyGenerator.GetKey(tableName);
                case EDataType.Guid:
                    return this.KeyGenerator.GetKey();
                default:
                    throw new ArgumentException(string.Format("Unsupported Key DataType: {0}", keyType));
            }
        }

        /// <summary>
        /// Updates an existing object in the database
        /// </summary>
        /// <param name="obj">Object to update</param>
        public void Update(object obj)
        {
            IDataProvider connection = null;

            Type type = obj.GetType();

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                // The identity flag is passed to both the SET list and the parameter list so they
                // stay matched.
                bool isIdentity = ReflectionUtil.Instance.IsIdentity(type);
                object key = ReflectionUtil.Instance.GetSurrogateKey(obj);

                string sTableName = ReflectionUtil.Instance.GetTableName(type);
                string sKeyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

                // The UPDATE text sets the mapped columns from their parameters and filters on
                // @key, for example UPDATE Orders SET ... WHERE OrderId = @key, built once per
                // type.
                string sql = _queryCache.Get(EQueryType.Update, type);
                if (sql == null)
                {
                    string sColumnNames = ReflectionUtil.Instance.GetParameterNamesForUpdate(type, isIdentity);
                    
                    sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @key", sTableName, sColumnNames, sKeyColumn);
                    _queryCache.Add(EQueryType.Update, type, sql);
                }

                List<VisionParameter> parameters = ReflectionUtil.Instance.GetParameters(type, obj, isIdentity, true);

                var blobParameters = new List<VisionParameter>();

                foreach (VisionParameter parameter in parameters)
                {
                    // Uses the same split as insert: a large value gets an empty placeholder in
                    // the UPDATE, and its bytes are written afterwards through
                    // ExecuteBlobUpdateQuery.
                    if (parameter.Size < MAX_BLOB_SIZE)
                    {
                        connection.AddParameter(
                            parameter.ParameterName,
                            parameter.DataType,
                            parameter.Size,
                            parameter.Nullable,
                            parameter.Value);
                    }
                    else
                    {
                        connection.AddParameter(
                            parameter.ParameterName,
                            parameter.DataType,
                            1,
                            false,
                            new Byte[] { });

                        blobParameters.Add(parameter);
                    }
                }

                // The key is bound last, typed from its runtime type; a null surrogate key throws
                // here before any SQL runs.
                connection.AddParameter("@key", FormatUtil.SuggestDataType(key.GetType()), 0, key);
                connection.ExecuteQuery(sql);                

                // Save the changes in BLOB column using connection directly                
                foreach (VisionParameter parameter in blobParameters)
                {
                    String from_path = FormatUtil.SaveBinaryInTempFile((Byte[])parameter.Value);
                    if (!string.IsNullOrEmpty(from_path))
                    {
                        connection.ExecuteBlobUpdateQuery(sTableName, sKeyColumn, parameter.ColumnName, key.ToString(), from_path);
                    }
                }

                // The cache entry is replaced with the object that was just saved.
                if (CacheEnabled == true)
                {
                    EntityCacheFactory.Instance.Push(obj);
                }

                return;
            }
            catch (ProviderException ex)
            {
                throw new DatabaseOperationException(string.Format("Can't perform update operation in class {0}", type.Name), ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes by the object's own surrogate key; only its type and key are used, not its other
        /// values.
        /// </summary>
        public void Delete(object obj)
        {
            Type type = obj.GetType();
            object key = ReflectionUtil.Instance.GetSurrogateKey(obj);

            this.internalDelete(type, key);
        }

        /// <summary>
        /// Deletes by an explicit key for entity type T without loading the entity first.
        /// </summary>
        public void Delete<T>(object id)
        {
            Type type = typeof(T);

            this.internalDelete(type, id);
        }

        /// <summary>
        /// Performs a delete operation across the specified table based on the filter provided
        /// </summary>
        /// <typeparam name="T">Entity class name to query from</typeparam>
        /// <param name="filter">Query filter</param>
        /// <remarks>This method will accept null or empty filters and will attempt to delete all elements
        /// in the provided entity, this is not recommended and must be used with caution.</remarks>
        public void Delete<T>(string filter)
        {
            this.internalFilteredDelete<T>(filter, null);
        }

        /// <summary>
        /// Performs a delete operation across the specified table based on the filter provided
        /// </summary>
        /// <typeparam name="T">Entity class name to query from</typeparam>
        /// <param name="filter">Query filter</param>
        /// <param name="parameters">Additional query parameters</param>
        /// <remarks>
        /// This method will accept null or empty filters and will attempt to delete ALL elements
        /// in the provided entity, this is not recommended and must be used with caution.
        /// </remarks>
        public void Delete<T>(string filter, List<VisionParameter> parameters)
        {
            this.internalFilteredDelete<T>(filter, parameters);
        }

        public CConfiguration GetDatabaseConfiguration()
        {
            // Returns the injected configuration, or the default one when none was given.
            return this.DatabaseConfiguration;
        }

        /// <summary>
        /// Starts a database transaction over an active connection, in case of not having an active
        /// connection a new connection is started
        /// </summary>
        public void BeginTransaction()
        {
            // A provider is created, the transaction is started on it and the provider is
            // disposed. Commit and Rollback each create their own provider, so they reach this
            // transaction only through state the data layer keeps beyond one provider instance.
            IDataProvider connection = null;
            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                connection.BeginTransaction();
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Commits a transaction if one has been started
        /// </summary>
        public void Commit()
        {
            IDataProvider connection = null;
            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                connection.Commit();
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Rolls a transaction back if one has been started
        /// </summary>
        public void Rollback()
        {
            IDataProvider connection = null;
            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                connection.Rollback(true);
            }
            finally
            {
                connection.Dispose();
            }
        }

        #endregion

        #region Member Methods

        private List<T> internalQuery<T>(string filter)
        {
            return this.internalQuery<T>(filter, null);
        }

        /// <summary>
        /// Maps full rows directly into entities unless the type has blob properties. In that case
        /// it uses the key-then-Load path so every blob gets fetched.
        /// </summary>
        private List<T> internalQuery<T>(string filter, List<VisionParameter> parameters)
        {
            var result = new List<T>();

            Type type = typeof(T);
            if (ReflectionUtil.Instance.HasBlobValues(type))
            {
                // Calls the extendend version if the entity includes blob properties                
                return this.internalQueryWithCache<T>(filter, parameters);
            }
            
            // Selecting "*" becomes alias.* once the main table alias is prefixed, and the untyped
            // result is cast back to a DataTable.
            var dt = this.internalQuery<T>(filter, "*", parameters) as DataTable;
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    result.Add((T)ReflectionUtil.Instance.LoadObjectValues(type, row));
                }
            }

            return result;
        }

        private List<T> internalQueryWithCache<T>(string filter)
        {
            return this.internalQueryWithCache<T>(filter, null);
        }

        /// <summary>
        /// Selects only the key column of the matching rows, then loads each entity through Load.
        /// Load serves cache hits, fills blobs and throws if a row has disappeared in between. Each
        /// row not in the cache costs one more database round trip.
        /// </summary>
        private List<T> internalQueryWithCache<T>(string filter, List<VisionParameter> parameters)
        {
            var result = new List<T>();

            Type type = typeof(T);
            string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);
            var dt = this.internalQuery<T>(filter, keyColumn, parameters) as DataTable;

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    var key = row[keyColumn];
                    result.Add(this.Load<T>(key));
                }
            }            

            return result;
        }

        private Object internalQuery<T>(string filter, string sSelectColumns, List<VisionParameter> parameters)
        {
            // Runs with no aggregate function and asks for a DataTable rather than a scalar.
            return this.internalQuery<T>(EAggregateFunction.None, filter, sSelectColumns, parameters, true);
        }

        /// <summary>
        /// Shared by row queries and aggregates. It parses the filter into a where clause and a
        /// join list, builds the SELECT from them, binds the parameters, and returns either the
        /// first result table or a scalar.
        /// </summary>
        private Object internalQuery<T>(
            EAggregateFunction function,
            string filter,
            string sSelectColumns,
            List<VisionParameter> parameters,
            bool bReturnDataTable)
        {
            Type type = typeof(T);

            IDataProvider connection = null;

            string sql = null;
            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                // Analyze filter
                string whereClause;
                List<VisionJoinInfo> joinClauses;
                // The parameter list is passed by ref so the parser can replace or extend it. The
                // code needs at least one join entry, because the alias of entry 0 is prefixed to
                // the selected columns.
                ReflectionUtil.Instance.ParseWhereFilter(type, filter, culture, out whereClause, out joinClauses, ref parameters);

                // Add alias to selected column                
                sSelectColumns = joinClauses[0].Alias + "." + sSelectColumns;
                // Calculate columns to display
                string stringColumns = FormatUtil.GetAggregateClause(function, sSelectColumns);

                // Calculate from clause
                string fromClause = FormatUtil.GetFromClause(joinClauses);

                // Create Query
                sql = string.Format("SELECT {0} FROM {1} {2} {3}", 
                                            stringColumns,
                                            fromClause,
                                            string.IsNullOrEmpty(whereClause) ? "" : "WHERE",
                                            whereClause);

                // Parameters are bound after parsing, so any the parser added are included; a null
                // list binds nothing.
                if (parameters != null)
                {
                    foreach (VisionParameter parameter in parameters)
                    {

                        connection.AddParameter(parameter.ParameterName, parameter.DataType, parameter.Size, parameter.Nullable, parameter.Value);
                    }
                }

                // Row queries return the first table; aggregates return the provider's scalar
                // result.
                if (bReturnDataTable)
                {
                    return connection.RunQuery(sql, "VALUES").Tables[0];
                }
                else
                {
                    return connection.RunQueryScalar(sql);
                }
            }
            catch (ExpressionParserException ex)
            {
                // A parse failure is reported with the raw filter. Provider and other failures are
                // reported with the generated SQL, which is still null if the failure happened
                // before the SQL was built.
                throw new ParsingOperationException(
                    string.Format("Can't parse query filter '{0}' for class {1}, reason: {2}",
                    filter,
                    type.Name,
                    ex.Message),
                    ex);
            }
            catch (ProviderException ex)
            {
                throw new DatabaseOperationException(
                    string.Format("Can't perform database query '{0}' in class {1}, reason: {2}",
                    sql,
                    type.Name,
                    ex.Message),
                    ex);
            }
            catch (Exception ex)
            {
                throw new PersistenceManagerException(
                string.Format("Can't perform query '{0}' in class {1}, reason: {2}",
                    sql,
                    type.Name,
                    ex.Message),
                    ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes one row by key from the type's table and then evicts that key from the entity
        /// cache.
        /// </summary>
        public void internalDelete(Type type, object id)
        {
            IDataProvider connection = null;

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                // Create Query
                string sql = this._queryCache.Get(EQueryType.Delete, type);
                if (sql == null)
                {
                    string sTableName = ReflectionUtil.Instance.GetTableName(type);
                    string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

                    // Uses the DELETE table WHERE form without FROM, built once per type.
                    sql = string.Format("DELETE {0} WHERE {1} = @key", sTableName, keyColumn);
                    this._queryCache.Add(EQueryType.Delete, type, sql);
                }

                connection.AddParameter("@key", FormatUtil.SuggestDataType(id.GetType()), 0, id);

                connection.ExecuteQuery(sql);

                // Eviction happens only after the delete ran without a provider error.
                if (CacheEnabled == true)
                {
                    EntityCacheFactory.Instance.Remove(type, id);
                }

                return;
            }
            catch (ProviderException ex)
            {
                throw new DatabaseOperationException(string.Format("Can't perform delete operation in class {0}", type.Name), ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Builds a provider-specific delete from the parsed filter and joins. Unlike the key
        /// deletes, it never evicts entries from the entity cache.
        /// </summary>
        private void internalFilteredDelete<T>(string filter, List<VisionParameter> parameters)
        {
            Type type = typeof(T);

            IDataProvider connection = null;

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                // Analyze filter
                string whereClause;
                List<VisionJoinInfo> joinClauses;
                ReflectionUtil.Instance.ParseWhereFilter(type, filter, culture, out whereClause, out joinClauses, ref parameters);

                // Calculate from clause
                string fromClause = FormatUtil.GetFromClause(joinClauses);

                // Get table name for delete operation
                string sTableName = ReflectionUtil.Instance.GetTableName(type);

                // Create Query
                string sql = null;
                // On Oracle with joins, the target rows are picked through an IN subquery that
                // pairs a column of the target table with the matching key that GetOtherKey finds
                // among the joined tables. Without joins, the FROM clause alone names the table.
                if (connection.ProviderType == EProviderType.Oracle)
                {
                    if (joinClauses.Count > 1)
                    {
                        // For oracle only two tables are allowed so we need
                        // to jump through pointless hoops in order to delete from tables using
                        // where filters
                        String[] sKeys = FormatUtil.GetOtherKey(joinClauses, sTableName);
                        sql = string.Format("DELETE FROM {0} WHERE {1} IN (select {2} from {3} {4} {5})", sTableName,
                                                            sKeys[0],
                                                            sKeys[1],
                                                            fromClause,
                                                            string.IsNullOrEmpty(whereClause) ? "" : "WHERE",
                                                            whereClause);
                    }
                    else
                    {
                        // If only one join clause is specified then the simple oracle parser can be used
                        sql = string.Format("DELETE FROM {0} {1} {2}", fromClause,
                                                string.IsNullOrEmpty(whereClause) ? "" : "WHERE",
                                                whereClause);
                    }
                }
                else
                {
                    // On other providers, an empty parsed where clause becomes TRUNCATE TABLE on
                    // the entity's table, so a null or empty filter removes every row, for example
                    // TRUNCATE TABLE Orders. Otherwise the DELETE ... FROM ... form lets the joins
                    // decide which target rows are removed.
                    bool hasWhere = !string.IsNullOrEmpty(whereClause);

                    if (!hasWhere)
                    {
                        sql = "TRUNCATE TABLE " + sTableName;
                    }
                    else
                    {
                        sql = string.Format("DELETE FROM {0} FROM {1} {2} {3}", sTableName,
                                fromClause,
                                "WHERE",
                                whereClause);
                    }
                }
                
                // Parameters from the caller and the parser are bound only after the SQL is
                // chosen; a null list binds nothing.
                if (parameters != null)
                {
                    foreach (VisionParameter parameter in parameters)
                    {
                        connection.AddParameter(parameter.ParameterName, parameter.DataType, parameter.Size, parameter.Nullable, parameter.Value);
                    }
                }

                connection.ExecuteQuery(sql);

                return;
            }
            catch (ExpressionParserException ex)
            {
                throw new ParsingOperationException(
                    string.Format("Can't parse query filter '{0}' for class {1}, reason: {2}",
                    filter,
                    type.Name,
                    ex.Message),
                    ex);
            }
            catch (ProviderException ex)
            {
                // Provider failures report the filter rather than the generated SQL, and do not
                // add the provider's message.
                throw new DatabaseOperationException(
                    string.Format("Can't perform database query '{0}' in class {1}", filter, type.Name),
                    ex);
            }
            catch (Exception ex)
            {
                throw new PersistenceManagerException(
                string.Format("Can't perform query '{0}' in class {1}, reason: {2}",
                    filter,
                    type.Name,
                    ex.Message),
                    ex);
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Reads one blob column into an entity that is already mapped. The provider writes the
        /// value to a temp file, the file's bytes are assigned to the property, and the file is
        /// then removed in the background.
        /// </summary>
        private void loadBlobProperty(Type type, object obj, string sBlobProperty)
        {
            IDataProvider connection = null;

            try
            {
                connection = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);

                string sql;
                // A fresh temp file name is used for each blob read.
                var filePath = FormatUtil.GetTempFileName();
             
                // Get information in order to peform the query
                string columnName = ReflectionUtil.Instance.GetColumnName(type, sBlobProperty);
                string tableName = ReflectionUtil.Instance.GetTableName(type);                
                string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);
                
                // The entity's surrogate key must already be set, since it selects the row whose
                // blob is read.
                sql = string.Format("SELECT {0} FROM {1} WHERE {2} = @key", columnName, tableName, keyColumn);
                var key = ReflectionUtil.Instance.GetSurrogateKey(obj);

                connection.AddParameter("@key", FormatUtil.SuggestDataType(key.GetType()), 0, key);

                // The provider writes the blob into the file instead of returning it in a result
                // table.
                connection.RunBlobQueryScalar(sql, filePath);

                ReflectionUtil.Instance.LoadBlobValue(type, obj, sBlobProperty, FormatUtil.GetFileContents(filePath));
                DeleteTempFile(filePath); 
            }
            finally
            {
                connection.Dispose();
            }
        }

        private static void DeleteTempFile(String fileName)
        {
            // The delete runs on a new thread and any exception there is swallowed, so the caller
            // neither waits for it nor sees a failure.
            var thread = new Thread(new ThreadStart(() => { try { File.Delete(fileName); } catch { } } ));
            thread.Start();
        }
        
        /// <summary>
        /// Unlike the other operations, this creates the provider without a configuration and never
        /// disposes it; it only forwards the end-of-reuse call.
        /// </summary>
        public void EndReusedConnection()
        {
            var connection = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            connection.EndReusedConnection();
        }

        /// <summary>
        /// Counterpart of EndReusedConnection: forwards the start call to a provider created
        /// without a configuration.
        /// </summary>
        public void StartReusedConnection()
        {
            var connection = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            connection.StartReusedConnection();
        }

        #endregion
    }
}
