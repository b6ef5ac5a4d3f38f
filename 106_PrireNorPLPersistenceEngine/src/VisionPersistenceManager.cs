using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Vision.DA;
using Vision.Defs;
using Vision.Expression.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Cache;
using PrireNor.PL.PersistenceEngine.Exceptions;
using PrireNor.PL.PersistenceEngine.Format;
using PrireNor.PL.PersistenceEngine.Join;
using PrireNor.PL.PersistenceEngine.Parameter;
using PrireNor.PL.PersistenceEngine.Reflection;
using Vision.Expression.Elements.Functions;

namespace PrireNor.PL.PersistenceEngine
{
    /// <summary>
    /// Persistence manager are responsible for performing queries, loading data and save modifications of well-known objects from, and to, a storage mechaism
    /// </summary>
    public class VisionPersistenceManager : IPersistenceManager
    {
        /// <summary>
        /// Upper bound on blob size in bytes; no code in this class reads it, so blob loads are not
        /// capped by it.
        /// </summary>
        private const int MAX_BLOB_SIZE = 3000000;
        #region Variables

        /// <summary>
        /// Captured from the constructing thread's UI culture, not the current culture, and passed
        /// to filter parsing so number and date literals in filters follow it.
        /// </summary>
        private CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Off by default, so both loads and queries skip the entity cache until a caller switches
        /// it on.
        /// </summary>
        private bool _cacheEnabled = false;
        private CConfiguration _databaseConfiguration;
        private object _dataSource;
        private QueryCache _queryCache;
        private IEntityCacheManager _entityCache;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicates if the persistence manager will use
        /// cache service for T entities which CachedEntity attribute 
        /// has been defined.
        /// </summary>
        public bool CacheEnabled
        {
            get
            {
                return _cacheEnabled;
            }
            set
            {
                _cacheEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the culture in which the persistence manager
        /// will be convert data from storage mechanism.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        /// <summary>
        /// Gets the data base configuration.
        /// </summary>
        /// <value>The database configuration.</value>
        public CConfiguration DatabaseConfiguration
        {
            get
            {
                // Lazily falls back to the shared default configuration, so a manager built with a
                // data source or a null configuration still yields a non-null configuration here.
                if (_databaseConfiguration == null)
                {
                    _databaseConfiguration = CConfiguration.DefaultConfiguration;
                }

                return _databaseConfiguration;
            }
        }

        #endregion

        // List of entities to cache
        private static readonly List<string> Entities =
                      new List<string>(new string[] { "AREA","LOCATION","ORGPOSITION","ROLE","WFUSER",
                                                      "BATIMEZONE","LGLANGUAGE","ORG","WORKINGTIMESCHEMA","SKILL"});
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="VisionPersistenceManager"/> class.
        /// </summary>
        public VisionPersistenceManager()
            : this(null as CConfiguration)
        {
            
            // The chained constructor already created an entity cache manager, so this call
            // fetches it again and replaces the first.
            _entityCache = EntityCacheManagerFactory.GetEntityCacheManager();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisionPersistenceManager"/> class.
        /// </summary>
        /// <param name="databaseConfiguration">The database configuration.</param>
        public VisionPersistenceManager(CConfiguration databaseConfiguration)
        {
            _databaseConfiguration = databaseConfiguration;
            _dataSource = null;
            _queryCache = new QueryCache();
            _entityCache = EntityCacheManagerFactory.GetEntityCacheManager();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="VisionPersistenceManager"/> class.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public VisionPersistenceManager(object dataSource)
        {
            // A null configuration with a non-null data source routes every load and query through
            // the data source by reflection.
            _databaseConfiguration = null;
            _dataSource = dataSource;
            _queryCache = new QueryCache();
            _entityCache = EntityCacheManagerFactory.GetEntityCacheManager();
        }

        #endregion

        #region IPersistence Members

        /// <summary>
        /// Creates a new instance of the entity of type <typeparamref name="T"/>
        /// with defaults values
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Create<T>()
        {
            // Always returns the default value (null for reference types); no instance is built
            // and no defaults are applied.
            return default(T);
        }

		#region Load

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(int id)
        {
            return Load<T>(id, true);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(int? id)
        {
            // A null key returns the default value without touching the cache or storage, even
            // though this overload otherwise throws when nothing is found.
            if (id == null)
            {
                return default(T);
            }
            return Load<T>(id.Value, true);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(int? id, bool throwException)
        {
            if (id == null)
            {
                return default(T);
            }

            return internalLoad<T, int?>(id, throwException, EDataType.Int);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(int id, bool throwException)
        {
            return internalLoad<T, int>(id, throwException, EDataType.Int);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(string id)
        {
            return internalLoad<T, string>(id, true, EDataType.Text);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(String id, bool throwException)
        {
            return internalLoad<T, string>(id, throwException, EDataType.Text);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(DateTime id)
        {
            return internalLoad<T, DateTime>(id, true, EDataType.DateTime);
        }

        /// <summary>
        /// Loads the entity of type <typeparamref name="T"/>
        /// using its primary key
        /// </summary>
        /// <typeparam name="T">An entity type</typeparam>
        /// <returns>A instance of entity of T type</returns>
        public T Load<T>(DateTime id, bool throwException)
        {
            return internalLoad<T, DateTime>(id, throwException, EDataType.DateTime);
        }

        #endregion

        #region Internal Load
        private T internalLoad<T, I>(I id, bool throwException, EDataType dataType)
        {
            Type type = typeof(T);

            // Check if it's present in cache
            if (CacheEnabled)
            {
                T obj = _entityCache.Get<T>(id);
                if (obj != null)
                {
                    return obj;
                }
            }
            
            //Get the interface type distinction
            Type concreteType = BussinessObjectFactory.GetConcreteType(type);

            IDataProvider provider = null;

            try
            {
                // -----------------------> Start code for the new data source logic;
                DataRow result = null;

                // No Datasource enabled, use regular persistence method
                if (_dataSource == null)
                {
                    provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                    // Key 5 is the slot for this basic single-row select; LoadDataObject uses key
                    // 1, so the two statements for one type never overwrite each other.
                    string sql = _queryCache.Get(5, type);

                    if (sql == null)
                    {
                        BasicTableInfo tableInfo = BasicTableHelper.GetBasicTableInfo(type);

                        string sqlTableName = tableInfo.TableName;
                        string sqlPrimaryKey = tableInfo.Key;

                        string sqlSelectColumns = BasicTableHelper.GetBasicColumns(tableInfo);

                        // Only the key value is parameterised. The table, key and column names
                        // come from type metadata, so the cached text is the same for every id.
                        sql = String.Format("SELECT {0} FROM {1} WHERE {2} = @key", sqlSelectColumns, sqlTableName, sqlPrimaryKey);
                        _queryCache.Add(5, type, sql);
                    }

                    provider.AddParameter("@key", dataType, 0, id);

                    DataTable table = provider.RunQuery(sql, "VALUES").Tables[0];

                    // Only the first row is used if the key matches more than one, unlike
                    // LoadDataObject, which needs exactly one.
                    if (table.Rows.Count > 0)
                    {
                        result = table.Rows[0];
                    }
                }
                // Datasource enabled, use the datasource object
                else
                {
                    // Run the new query method
                    BasicTableInfo tableInfo = BasicTableHelper.GetBasicTableInfo(type);
                    string tableName = tableInfo.TableName;
                    string primaryKeyColumnName = tableInfo.Key;

                    // Note that for the new data source we are assuming that our query has only 
                    // one where predicate.

                    result = DataSource_RunQueryByPrimaryKey(tableName, Convert.ToString(id), "VALUES");
                }

                // <----------------------- End code for the new data source logic

                if (result == null)
                {
                    if (throwException)
                    {
                        throw new InstanceNotFoundException(BasicTableHelper.GetTableName(type), id);
                    }


                    // No exception thrown before, and no object found, so we return
                    // default(T)
                    return default(T);
                }
                else
                {
                    // The concrete type must have a constructor taking this manager, so the entity
                    // can use the same manager later.
                    T result2 = (T)Activator.CreateInstance(concreteType, this);

                    BasicTableHelper.SetBasicPropertyValues(result2, result);

                    if (CacheEnabled)
                    {
                        // The object is cached after its properties are set, so readers of the
                        // cache never see a half-filled entity.
                        _entityCache.Push<T>(result2);
                    }
                    
                    return result2;
                }
            }
            catch (ProviderException exception)
            {
                // Only provider errors are wrapped. A not-found exception and any other exception
                // reach the caller unchanged.
                throw new DatabaseOperationException(String.Format("Can't perform load operation in class {0}", type.Name), exception);
            }
            finally
            {
                // The provider is null on the data-source path and when a cache hit returns early,
                // so dispose only when one was created.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }
        #endregion

		#region Query

        /// <summary>
        /// String version of Query
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<T> Query<T>(string filter)
        {
            return internalQuery<T>(filter, null);
        }

        /// <summary>
        /// Performs a query of objects of type T specifing a expression and parameters
        /// </summary>
        /// <typeparam name="T">The type of objects to be retrieved</typeparam>
        /// <param name="filter">A filter expression</param>
        /// <param name="parameters">A parameters collections</param>
        /// <returns>List of query results</returns>
        public List<T> Query<T>(string filter, List<VisionParameter> parameters)
        {
            return internalQuery<T>(filter, parameters);
        }

        #endregion

        #region Internal Query

        private List<T> internalQuery<T>(string filter, List<VisionParameter> parameters)
        {
            List<T> resultList = new List<T>();

            Type type = typeof(T);

            Type concreteType = BussinessObjectFactory.GetConcreteType(type);

            BasicTableInfo tableInfo = BasicTableHelper.GetBasicTableInfo(type);
            string[] sSelectColumns = BasicTableHelper.GetBasicColumnsArray(tableInfo);

            // The result is cast without a check. On the database path executeQuery returns a
            // DataTable whenever returnDataTable is true, which this overload always passes.
            DataTable table = this.executeQuery<T>(filter, sSelectColumns, parameters) as DataTable;

            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
					object obj = null;
                    if ( CacheEnabled )
                    {
                        // The cache is looked up by the row's surrogate key, so a cached instance
                        // is reused in place of the row's fresh values; results can be stale
                        // relative to the database.
                        object key = BasicTableHelper.GetSurrogateKeyValue(tableInfo, row);
                        T temp = _entityCache.Get<T>(key);
						if ( temp != null )
						{
							obj = temp;
						}
                    }

					if ( obj == null )
					{
                        // Same constructor contract as in internalLoad: the concrete type must
                        // accept this manager.
                        obj = Activator.CreateInstance(concreteType, this);
						BasicTableHelper.SetBasicPropertyValues(obj, row);
					 
					  	if (CacheEnabled)
						{
							_entityCache.Push<T>(obj);
						}
					}
					
                    resultList.Add((T)obj);
                }
            }

            return resultList;
        }

        private object executeQuery<T>(string filter, string[] sSelectColumns, List<VisionParameter> parameters)
        {
            return executeQuery<T>(EAggregateFunction.None, filter, sSelectColumns, parameters, true);
        }

		/// <summary>
		/// Performs a query of objects of type specified in T.
		/// </summary>
		/// <typeparam name="T">Type of objects to be queried.</typeparam>
		/// <param name="function">Function to perform into the query.</param>
		/// <param name="filter">Filter expression to evaluate def</param>
		/// <param name="selectColumns">Column or array of columns to select when the query perform</param>
		/// <param name="parameters">List of parameters to be substituted by their values in the filter expression.</param>
		/// <param name="returnDataTable">Dertemines if the function will be return a table</param>
		/// <returns>If returnDataTable is true then return a DataTable otherwise the value of the query operation according with the function specified by <paramref name="function"/></returns>
        private object executeQuery<T>( EAggregateFunction function, string filter, string[] selectColumns, List<VisionParameter> parameters, bool returnDataTable )
        {
            Type type = typeof(T);
            Type concreteType = BussinessObjectFactory.GetConcreteType(type);
            IDataProvider provider = null;
            string sql = null;

            try
            {
                if (_dataSource == null)
                {
                    provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                    string sqlWhere;
                    List<VisionJoinInfo> links;

                    // No cache, as the clauses (where, from, etc.) will vary from
                    // one query to another. The mapping attributes sit on the abstract entity
                    // (the implementation overrides its members), so the filter is parsed on it.

                    ReflectionUtil.Instance.ParseWhereFilter(type, filter, _culture, out sqlWhere, out links, ref parameters);

                    // The join result is already a string, so the ToString call has no effect.
                    string sqlSelectColumns = String.Join(", ", selectColumns).ToString();
                    string selectAggregateColumns = FormatUtil.GetAggregateClause(function, sqlSelectColumns );

                    string sqlFrom = FormatUtil.GetFromClause(links);

                    // WHERE is emitted only for a non-empty clause. An empty filter gives e.g.
                    // "SELECT a, b FROM T  " with trailing spaces, which is valid SQL.
                    sql = String.Format("SELECT {0} FROM {1} {2} {3}", selectAggregateColumns, sqlFrom, String.IsNullOrEmpty(sqlWhere) ? "" : "WHERE", sqlWhere);

                    if (parameters != null)
                    {
                        foreach (VisionParameter param in parameters)
                        {
                            provider.AddParameter(param.ParameterName, param.DataType, param.Size, param.Nullable,
                                        param.Value);
                        }
                    }

                    if ( returnDataTable )
                    {
                        return provider.RunQuery(sql, "VALUES").Tables[0];
                    }
                    else
                    {
                        // Scalar mode is for aggregate queries such as Count, where one value is
                        // returned instead of rows.
                        return provider.RunQueryScalar(sql);
                    }
                }
                else
                {
                    // Use the new query method
                    string sqlTableName = BasicTableHelper.GetTableName(type);

                    // assuming the comparison has bee done with a simple string and all
                    // parameters where replaced back to their formatted values

                    string virtualFilter = filter;
                    if (parameters != null)
                    {
                        foreach (VisionParameter param in parameters)
                        {
                            // Names are replaced as plain substrings in list order, so a name that
                            // is a prefix of a later one (e.g. @p1 before @p10) corrupts the
                            // longer name; put longer names first.
                            virtualFilter = virtualFilter.Replace(param.ParameterName, param.FormatValue);
                        }

                    }

                    // This text is built only so error messages can show what was queried; it is
                    // never executed.
                    sql =
                        String.Format("table = '{0}', filter = '{1}'", sqlTableName, virtualFilter);


                    return DataSource_RunQuery(sqlTableName, selectColumns, virtualFilter, "VALUES");
                }
            }
            catch (ExpressionParserException exception)
            {
                // The order of the catch blocks matters. The specific parse and provider
                // exceptions must come before the general catch, which wraps everything else,
                // including the wrappers those two throw.
                throw new ParsingOperationException(String.Format("Can't parse query filter '{0}' for class {1}, reason: {2}", filter, type.Name, exception.Message), exception);
            }
            catch (ProviderException exception)
            {
                throw new DatabaseOperationException(String.Format("Can't perform database query '{0}' in class {1}, reason: {2}", sql, type.Name, exception.Message ), exception);
            }
            catch ( Exception e )
            {
                throw new PersistenceManagerException( 
                    String.Format("Can't perform query '{0}' in class {1}, reason: {2}", 
                    sql, 
                    type.Name, 
                    e.Message), 
                    e );
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        #endregion

		#region Datasource query methods

        private DataRow DataSource_RunQueryByPrimaryKey(string sqlTableName, string pkValue, string tableName)
        {
            Type dataSourceType = _dataSource.GetType();
            // Found by reflection with the signature (string, int, int), so the data source needs
            // no shared interface. If no such method exists, mi is null and Invoke throws.
            MethodInfo mi = dataSourceType.GetMethod("GetRowByPrimaryKey", new Type[] { typeof(string), typeof(int), typeof(int) });

             
			// The literal 1 is passed through as the third argument. pkValue must parse as an int,
			// and the tableName parameter is ignored.
			return (DataRow) mi.Invoke(_dataSource, new Object[] { sqlTableName, Convert.ToInt32(pkValue), 1 });
        }

        private DataTable DataSource_RunQuery(string sqlTableName, string[] sqlSelectColumns, string sqlWhere, string tableName)
        {
            Type dataSourceType = _dataSource.GetType();
            MethodInfo mi = dataSourceType.GetMethod("GetRowsByCriteria", new Type[] { typeof(string), typeof(string[]), typeof(string), typeof(string), typeof(int) });


            return (DataTable)mi.Invoke(_dataSource, new Object[] { sqlTableName, sqlSelectColumns, sqlWhere, tableName, 1 });
        }

        #endregion  -----------------------> End of Data Source methods

		#region Blob Properties
        /// <summary>
        /// Loads one blob column through a temporary file and writes it straight into the mapped
        /// field, bypassing any property setter. An empty or missing blob leaves the field at its
        /// current value.
        /// </summary>
        private void loadBlobProperty(CompleteTableInfo tableInfo, object obj, string blobProperty, object id, EDataType dataType)
        {
            IDataProvider provider = null;
            ColumnInfo blobPropertyInfo = null;

            try
            {
                provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                String sql;

                string tempFile = FormatUtil.GetTempFileName();
                // Looked up by property name; a null entry is reported as a missing column below.
                blobPropertyInfo = tableInfo.Columns[blobProperty];

                if (blobPropertyInfo == null)
                {
                    throw new PersistenceManagerException(string.Format("the blob column [{0}] in class [{1}]doesn't exist", blobProperty, obj.GetType().Name));
                }

                string sqlSelectColumn = blobPropertyInfo.Name;
                string sqlTableName = tableInfo.TableName;
                string sqlPrimaryKey = tableInfo.Key;

                sql = String.Format("SELECT {0} FROM {1} WHERE {2} = @key", sqlSelectColumn, sqlTableName, sqlPrimaryKey);

                provider.AddParameter("@key", dataType, 0, id);
                // The blob is streamed to a file instead of into memory, and then read back in
                // full.
                provider.RunBlobQueryScalar(sql, tempFile);

                byte[] blobData = FormatUtil.GetFileContents(tempFile);

                if (blobData == null || blobData.Length == 0)
                {
                    return;
                }
                else
                {
                    blobPropertyInfo.FieldInfo.SetValue(obj, FormatUtil.ParseValue( blobPropertyInfo.FieldInfo.FieldType, blobData ) );
                }
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }
        #endregion

        #region  Load DataObject

        /// <summary>
        /// Loads the <typeparamref name="T"/> data object by specified primary key.
        /// </summary>
        /// <typeparam name="T">Type of object to load.</typeparam>
        /// <param name="id">Primary key value.</param>
        /// <returns>An instance of <typeparamref name="T"/> that contains the information's specified object.</returns>
        public T LoadDataObject<T>(int id)
        {
            return internalLoadDataObject<T, int>(id, EDataType.Int);
        }

        /// <summary>
        /// Loads the <typeparamref name="T"/> data object by specified primary key.
        /// </summary>
        /// <typeparam name="T">Type of object to load.</typeparam>
        /// <param name="id">Primary key value.</param>
        /// <returns>An instance of <typeparamref name="T"/> that contains the information's specified object.</returns>
        public T LoadDataObject<T>(string id)
        {
            return internalLoadDataObject<T, string>(id, EDataType.Text);
        }

        /// <summary>
        /// Loads the <typeparamref name="T"/> data object by specified primary key.
        /// </summary>
        /// <typeparam name="T">Type of object to load.</typeparam>
        /// <param name="id">Primary key value.</param>
        /// <returns>An instance of <typeparamref name="T"/> that contains the information's specified object.</returns>
        public T LoadDataObject<T>(DateTime id)
        {
            return internalLoadDataObject<T, DateTime>(id, EDataType.DateTime);
        }

        #endregion

        #region Internal Load Data Object
        /// <summary>
        /// Only types marked with DataObjectAttribute are accepted. Unlike Load, this method never
        /// uses the entity cache and always throws when the record is not found.
        /// </summary>
        private T internalLoadDataObject<T, I>(I id, EDataType dataType)
        {
            Type type = typeof(T);

            object[] objectAttributes = type.GetCustomAttributes(typeof(DataObjectAttribute), false);

            if (objectAttributes.Length == 0)
            {
                throw new PersistenceManagerException(string.Format("the method [LoadDataObject] doesn't support loading of the class: {0}", type.Name));
            }

            IDataProvider provider = null;

            try
            {
                CompleteTableInfo tableInfo =
                    CompleteTableHelper.GetCompleteTableInfo(type);

                // Run the new database queries
                DataRow result = null;


                if (_dataSource == null)
                {
                    provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(DatabaseConfiguration);
                    string sql = _queryCache.Get(1, type);

                    if (sql == null)
                    {
                        string sqlTableName = tableInfo.TableName;
                        string sqlPrimaryKey = tableInfo.Key;

                        string sqlSelectColumns = CompleteTableHelper.GetAllColumns(tableInfo, false);

                        sql = String.Format("SELECT {0} FROM {1} WHERE {2} = @key", sqlSelectColumns, sqlTableName, sqlPrimaryKey);
                        _queryCache.Add(1, type, sql);
                    }

                    provider.AddParameter("@key", dataType, 0, id);

                    DataTable table = provider.RunQuery(sql, "VALUES").Tables[0];

                    // Exactly one row is required. Zero rows, or duplicate keys giving more than
                    // one, both lead to the not-found exception.
                    if (table.Rows.Count == 1)
                    {
                        result = table.Rows[0];
                    }
                }
                else
                {
                    // Run the new query method
                    string sqlTableName = tableInfo.TableName;
                    string sqlPrimaryKey = tableInfo.Key;

                    // Both of these results are discarded, so these lines have no effect on the
                    // query.
                    CompleteTableHelper.GetAllColumnsArray(tableInfo, true);
                    string.Format("{0}='{1}'", sqlPrimaryKey, id);

                    result = DataSource_RunQueryByPrimaryKey(sqlTableName, Convert.ToString(id), "VALUES"); 
                     
                }

                if (result == null)
                {
                    throw new InstanceNotFoundException(tableInfo.TableName, id);
                }

                object obj = null;

                if (_dataSource == null)
                {
                    // The false/true flag differs by source and must match how the row was
                    // selected: all columns were requested without blobs (false) on the database
                    // path.
                    obj = CompleteTableHelper.LoadDataObjectValues(type, result, false);

                    // Blobs are fetched one per column in separate queries, each with its own
                    // provider, after the main row has been mapped.
                    if (tableInfo.HasBlobValues)
                    {
                        foreach (string blobProperty in CompleteTableHelper.GetBlobColumns(tableInfo))
                        {
                            loadBlobProperty(tableInfo, obj, blobProperty, id, dataType);
                        }
                    }

                }



                else
                {
                    obj = CompleteTableHelper.LoadDataObjectValues(type, result, true);
                }

                

                return (T)obj;
            }
            catch (ProviderException exception)
            {
                throw new DatabaseOperationException(String.Format("Can't perform load operation in class {0}", type.Name), exception);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }
        #endregion
        #endregion
    }
}
