using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using PrireNor.Commons;
using Prirenor.Injection.Attributes;
using Vision.DA.AppTablesSchema;
using Vision.DA;
using Vision.Defs;
using Vision.Expression.Exceptions;
using Vision.Persistence.Cache;
using Vision.Persistence.Exceptions;
using Vision.Persistence.Format;
using Vision.Persistence.Join;
using Vision.Persistence.Parameter;
using Vision.Persistence.Reflection;

namespace Vision.Persistence
{
	/// <summary>
	/// This class allows perform crud operations using Data Management API
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope=LifetimeScopeType.Transient)]
	internal sealed class VisionPersistenceManager : IPersistenceManager
	{
		#region | Attributes |

		/// <summary>
		/// Internal database configuration
		/// </summary>
		private CConfiguration _databaseConfiguration;

		/// <summary>
		/// Query cache used to speed up queries
		/// </summary>
		private QueryCache _queryCache;

		/// <summary>
		/// Internal culture info used when format parameters/attributes
		/// Allows Culture info parameterization
		/// </summary>
		System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

		/// <summary>
		/// Backing field for CacheEnabled; when true, loads, creates, updates and deletes also read
		/// or write the shared entity cache.
		/// </summary>
		private bool bCacheEnabled;

		/// <summary>
		/// Max blob size allowed in a query
		/// </summary>
		private const int MAX_BLOB_SIZE = 3000000;

		#endregion

		#region | Properties |

		/// <summary>
		/// True means that query cache is enabled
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
		/// Gets or sets Culture info
		/// </summary>
		/// <value>The culture.</value>
		public CultureInfo Culture
		{
			get { return culture; }
			set { culture = value; }
		}

		/// <summary>
		/// Gets the database configuration.
		/// </summary>
		/// <value>The database configuration.</value>
		private CConfiguration DatabaseConfiguration
		{
			get
			{
				// Falls back to the default configuration when the constructor was given null, so
				// every provider below is created from a non-null configuration.
				return _databaseConfiguration ?? Vision.DA.CConfiguration.DefaultConfiguration;
			}
		}
		#endregion

		#region | Constructors |

		/// <summary>
		/// Initializes a new instance of the <see cref="VisionPersistenceManager"/> class.
		/// </summary>
		public VisionPersistenceManager()
			: this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisionPersistenceManager"/> class.
		/// </summary>
		public VisionPersistenceManager(CConfiguration databaseConfiguration)
		{
			this._databaseConfiguration = databaseConfiguration;
			// Each instance owns its own query cache; built SQL is reused only within this
			// manager.
			this._queryCache = new QueryCache();
		}
		#endregion

		#region | Public methods |

		#region | Load mehods |
		/// <summary>
		/// Returns default(T) for a null id instead of throwing; otherwise a missing row throws
		/// InstanceNotFoundException.
		/// </summary>
		public T Load<T>(PrirenorId id) {
			if(null == id) {
				return default(T);
			} else
				return Load<T>(id, true);
		}

		public T Load<T>(PrirenorId id, bool bThrowException) {
			if(null == id) {
				return default(T);
			}

			// Dispatches on the key kind held by the id; any kind other than INTEGER or GUID
			// throws NotSupportedException.
			if(id.IdType == PrirenorIdType.Int)
				return Load<T>(id.IntId, bThrowException);

			if(id.IdType == PrirenorIdType.Guid)
				return Load<T>(id.GuidId, bThrowException);

			throw new NotSupportedException();
		}

		public T Load<T>(int id)
		{
			return this.Load<T>(id, true);
		}

		public T Load<T>(int id, bool bThrowException)
		{
			// Boxing to object routes integer keys through the general key loader, which also
			// handles the cache and blobs.
			return this.Load<T>((object) id, bThrowException);
		}

		public T Load<T>(object id)
		{
			if(id == null)
				return default(T);

			return this.Load<T>(id, true);
		}
		
		public T Load<T>(object id, bool bThrowExecption)
		{
			return this.Load<T>(id, bThrowExecption, null);
		}

		public T Load<T>(object id, bool bThrowException, string selectionColumns)
		{
			if(id == null)
				return default(T);

			// If id id PrirenorId => Not interested in anything but the ID
			if (id.GetType() == typeof(PrirenorId)) {
				return Load<T>((PrirenorId)id, bThrowException);
			}

			Type type = typeof(T);

			IDataProvider databaseProvider = null;

			// If element cache is enabled, try to get from the cache to avoid db call
			if(this.CacheEnabled) {
				T cachedObject = EntityCacheFactory.Instance.Get<T>(id);
				// A cache hit is only recognised when the cached value differs from default(T); a
				// cached default is treated as a miss.
				if(!object.Equals(cachedObject, default(T)))
					return cachedObject;
			}

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Get query from cache.
				// If query isn't in cache, querybuilder creates it and stores it in the cache for future calls
				string query = string.IsNullOrEmpty(selectionColumns) ? _queryCache.Get(EQueryType.Load, type) : null;
				if(query == null)
				{
					string table = ReflectionUtil.Instance.GetTableName(type);
					string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);
					string columns = string.Empty;

					// Get query columns
					if(string.IsNullOrEmpty(selectionColumns))
					{
						columns = ReflectionUtil.Instance.GetAllColumns(type, false, false);
					}
					else
					{
						// Requested columns are comma separated; empty entries such as in "A,,B"
						// are dropped.
						columns = ReflectionUtil.Instance.GetColumnsList(type, selectionColumns.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries));
					}

					// Set query
					query = string.Format("SELECT {0} FROM {1} WHERE {2} = @key", columns, table, keyColumn);
					if(string.IsNullOrEmpty(selectionColumns))
						_queryCache.Add(EQueryType.Load, type, query);
				}

				// The parameter type is derived from the runtime type of the key, so an int key
				// and a string key bind differently.
				databaseProvider.AddParameter("@key", FormatUtil.SuggestDataType(id.GetType()), 0, id);

				// Set data table with the response
				DataTable table1 = databaseProvider.RunQuery(query, "VALUES").Tables[0];

				if(table1.Rows.Count == 0)
				{
					if(bThrowException)
						throw new InstanceNotFoundException(ReflectionUtil.Instance.GetTableName(type), id);

					return default(T);
				}
				else
				{
					object instance = ReflectionUtil.Instance.LoadObjectValues(type, table1.Rows[0]);

					// Handler binary types
					if (ReflectionUtil.Instance.HasBlobValues(type))
					{
						foreach (string blobProperty in ReflectionUtil.Instance.GetBlobProperties(type))
						{
							// It will be populated as long as it's specified in the select columns
							if(string.IsNullOrEmpty(selectionColumns) || selectionColumns.Contains(blobProperty))
							{
								// Blob columns are not read from the row above; each is fetched
								// separately through a temporary file.
								loadBlobProperty(type, instance, blobProperty);
							}
						}
					}

					// If element cache is enabled, put the new instance inside the cache
					if (this.CacheEnabled)
						EntityCacheFactory.Instance.Push(instance);

					return (T) instance;
				}
			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform load operation in class {0}", type.Name), providerException);
			}
			finally
			{
				// Runs even when creating the provider failed, in which case the provider is still
				// null.
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}

		public T Load<T>(Guid guid)
		{
			// Guid.Empty is treated like a missing key and yields default(T) without a database
			// call.
			if(guid == Guid.Empty)
				return default(T);

			return this.Load<T>(guid, true);
		}

		/// <summary>
		/// Unlike the object-key loader, this path never reads the entity cache before querying.
		/// </summary>
		public T Load<T>(Guid guid, bool bThrowException)
		{
			if(guid == Guid.Empty)
				return default(T);

			Type type = typeof (T);

			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Get query from cache.
				// If query isn't in cache, querybuilder creates it and stores it in the cache for future calls
				string query = _queryCache.Get(EQueryType.LoadByGuid, type);
				if (query == null)
				{
					string table = ReflectionUtil.Instance.GetTableName(type);
					string keyColumn = ReflectionUtil.Instance.GetGuidColumn(type);
					string columns = ReflectionUtil.Instance.GetAllColumns(type, false, false);
					query = string.Format("SELECT {0} FROM {1} WHERE {2} = @guid", columns, table, keyColumn);
					
					_queryCache.Add(EQueryType.LoadByGuid, type, query);
				}

				databaseProvider.AddParameter("@guid", EDataType.Guid, 0, guid);

				DataTable table1 = databaseProvider.RunQuery(query, "VALUES").Tables[0];


				if (table1.Rows.Count == 0)
				{
					if (bThrowException)
						throw new InstanceNotFoundException(ReflectionUtil.Instance.GetTableName(type), guid);

					return default(T);
				}
				else
				{
					object instance = ReflectionUtil.Instance.LoadObjectValues(type, table1.Rows[0]);

					// Handler binary types
					if (ReflectionUtil.Instance.HasBlobValues(type))
					{
						foreach (string blobProperty in ReflectionUtil.Instance.GetBlobProperties(type))
						{
							loadBlobProperty(type, instance, blobProperty);
						}
					}

					// If element cache is enabled, put the new instance inside the cache
					if (this.CacheEnabled)
						EntityCacheFactory.Instance.Push(instance);

					return (T) instance;
				}
			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform load operation in class {0}", type.Name), providerException);
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}
		#endregion

		#region | Query methods |

		public List<T> Query<T>(string filter)
		{
			if(CacheEnabled)
				return this.internalQueryWithCache<T>(filter);
			else
				return this.internalQuery<T>(filter);
		}

		public List<T> Query<T>(string filter, List<VisionParameter> parameters)
		{
			if(CacheEnabled)
				return this.internalQueryWithCache<T>(filter, parameters);
			else
				return this.internalQuery<T>(filter, parameters);
		}
		#endregion

		#region | Single value methods |

		public T LoadFirst<T>(string filter)
		{
			return LoadFirst<T>(filter, null);
		}

		public T LoadFirst<T>(string filter, List<VisionParameter> parameters)
		{
			List<T> query = this.Query<T>(filter, parameters);
			if (query.Count > 0)
			{
				return query[0];
			}
			else
				return default(T);
		}
		#endregion

		#region | Aggregation |

		public object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter)
		{
			return this.Aggregate<T>(function, aggregateProperty, filter, null);
		}

		public object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter, List<VisionParameter> parameters)
		{
			Type type = typeof(T);

			// Validate aggregate property not null or empty
			if (String.IsNullOrEmpty(aggregateProperty))
			{
				throw new PersistenceManagerException("Cannot perform aggregate query when aggregate property is not set");
			}

			// Check aggregate function applying
			if(!ReflectionUtil.Instance.ValidateAggregateClause(type, function, aggregateProperty))
			{
				throw new PersistenceManagerException(string.Format("Aggregate property {0} not compatible with given function", aggregateProperty));
			}

			// Get aggregate column
			string aggregateColumn = ReflectionUtil.Instance.GetColumnName(type, aggregateProperty);
		
			return this.internalQuery<T>(function, filter, aggregateColumn, parameters, false);
		}

		#endregion

		#region | Create/update methods |

		public int CreateOrUpdate(object obj)
		{
			// Convert.ToInt32 fails for non-numeric keys such as GUIDs; use CreateOrUpdateEntity
			// for those.
			return Convert.ToInt32(CreateOrUpdateEntity(obj));
		}

		public object CreateOrUpdateEntity(object obj)
		{
			object keyValue = ReflectionUtil.Instance.GetSurrogateKey(obj);
			
			// A non-empty surrogate key means the row is taken to exist, so it is updated rather
			// than inserted.
			if(keyValue != null && !ReflectionUtil.Instance.IsEmptykeyValue(keyValue))
			{
				this.Update(obj);
				return keyValue;
			}
			else
			{
				return this.CreateEntity(obj);
			}
		}

		public int Create(object obj)
		{
			return Convert.ToInt32(CreateEntity(obj));
		}

		public object CreateEntity(object obj)
		{
			IDataProvider databaseProvider = null;

			// Get object type
			Type type = obj.GetType();

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Get query from cache.
				// If query isn't in cache, querybuilder creates it and stores it in the cache for future calls
				string tableName = ReflectionUtil.Instance.GetTableName(type);
				// Identity tables have the key generated by the database, so the key column is
				// left out of the insert column and parameter lists.
				bool isIdentity = ReflectionUtil.Instance.IsIdentity(type);
				string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

				// The cached insert text is keyed only by type, so the identity flag and columns
				// must not vary per call for the same type.
				string query = _queryCache.Get(EQueryType.Create, type);
				if(query == null)
				{
					// Get columns
					string columns = ReflectionUtil.Instance.GetAllColumns(type, isIdentity);

					// Get param values
					string paramNames = ReflectionUtil.Instance.GetParameterNames(type, isIdentity);

					// Set query
					query = string.Format("INSERT INTO {0} ({1}) VALUES({2})", tableName, columns, paramNames);
					_queryCache.Add(EQueryType.Create, type, query);
				}

				// Get key value
				object keyValue = ReflectionUtil.Instance.GetSurrogateKey(obj);

				// If not identity, and key column is empty => Then generate the identity
				if(!isIdentity)
				{
					// Non-identity keys are generated before the parameters are read, so the new
					// key is part of the inserted values.
					if (keyValue == null || ReflectionUtil.Instance.IsEmptykeyValue(keyValue))
					{
						// Get key data type
						EDataType keyDataType = ReflectionUtil.Instance.GetKeyDataType(obj);
						// Set key value
						ReflectionUtil.Instance.SetSurrogateKey(obj, KeyGeneratorFactory.Instance().GetKeyGenerator(keyDataType).GetKey(tableName.ToUpper()));
					}
				}

				// Get parameters values
				List<VisionParameter> parameters = ReflectionUtil.Instance.GetParameters(type, obj, isIdentity);

				List<VisionParameter> blobParameters = new List<VisionParameter>();

				foreach(VisionParameter parameter in parameters)
				{
					// Values of MAX_BLOB_SIZE bytes (3,000,000) or more are deferred; for example
					// a 2,999,999-byte value is bound directly.
					if(parameter.Size < MAX_BLOB_SIZE)
						databaseProvider.AddParameter(parameter.ParameterName, parameter.DataType, parameter.Size, parameter.Nullable, parameter.Value);
					else
					{
						// Large binary values get an empty placeholder here and are written from a temp file afterwards
						databaseProvider.AddParameter(parameter.ParameterName, parameter.DataType, 1, false, new byte[0]);
						blobParameters.Add(parameter);
					}
				}

				// If identity => use RunInsertIdentity method to get identity id
				if(isIdentity)
				{
					AppTableIdentity appTableIdentity = AppTables.Factory.GetOrCreateTableIdentity(tableName, keyColumn);
					// The identity value returned by the provider is written back onto the object
					// so the caller and the blob writes below use it.
					keyValue = databaseProvider.RunInsertIdentity(query, appTableIdentity, false);
					ReflectionUtil.Instance.SetSurrogateKey(obj, keyValue);
				}
				else
				{
					// Run query
					databaseProvider.ExecuteQuery(query);
					keyValue = ReflectionUtil.Instance.GetSurrogateKey(obj);
				}

				// Blob updates goes after the insert statement, because the parameters are not rendered until the insert statement is being executed

				// Handle binary parameters
				foreach(VisionParameter parameter in blobParameters)
				{
					// The deferred blob is written from a temporary file by key after the row
					// exists; a null or empty path skips that column.
					string tempPath = FormatUtil.SaveBinaryInTempFile((byte[])parameter.Value);

					if (string.IsNullOrEmpty(tempPath))
						continue;

					// keyValue is passed as text, so the key column must compare correctly against
					// its string form.
					databaseProvider.ExecuteBlobUpdateQuery(tableName, keyColumn, parameter.ColumnName, keyValue.ToString(), tempPath);
				}

				// If element cache is enabled, put the new instance inside the cache
				if (this.CacheEnabled)
					EntityCacheFactory.Instance.Push(obj);

				return keyValue;

			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform insert operation in class {0}", type.Name), providerException);
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}
		#endregion

		#region | Update methods |

		public void Update(object obj)
		{
			IDataProvider databaseProvider = null;

			// Get object type
			Type type = obj.GetType();

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Get query from cache.
				// If query isn't in cache, querybuilder creates it and stores it in the cache for future calls
				bool identity = ReflectionUtil.Instance.IsIdentity(type);
				object keyValue = ReflectionUtil.Instance.GetSurrogateKey(obj);
				string table = ReflectionUtil.Instance.GetTableName(type);
				string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

				// The update text is cached by type only; the same column set is assumed for every
				// instance of that type.
				string query = _queryCache.Get(EQueryType.Update, type);
				if(query == null)
				{
					// Get param values
					string paramNames = ReflectionUtil.Instance.GetParameterNamesForUpdate(type, identity);

					// Set query
					query = string.Format("UPDATE {0} SET {1} WHERE {2} = @key", table, paramNames, keyColumn);
					_queryCache.Add(EQueryType.Update, type, query);
				}

				// The trailing true selects the update flavour of parameters, matching the SET
				// list built above.
				List<VisionParameter> parameters = ReflectionUtil.Instance.GetParameters(type, obj, identity, true);

				List<VisionParameter> blobParameters = new List<VisionParameter>();

				foreach (VisionParameter parameter in parameters)
				{
					if (parameter.Size < MAX_BLOB_SIZE)
						databaseProvider.AddParameter(parameter.ParameterName, parameter.DataType, parameter.Size, parameter.Nullable, parameter.Value);
					else
					{
						// Large binary values get an empty placeholder here and are written from a temp file afterwards
						databaseProvider.AddParameter(parameter.ParameterName, parameter.DataType, 1, false, new byte[0]);
						blobParameters.Add(parameter);
					}
				}

				// @key is added after the SET parameters; it is not part of the reflected
				// parameter list.
				databaseProvider.AddParameter("@key", FormatUtil.SuggestDataType(keyValue.GetType()), 0, keyValue);

				// Run query
				databaseProvider.ExecuteQuery(query);

				// Blob updates goes after the insert statement, because the parameters are not rendered until the insert statement is being executed
				foreach(VisionParameter parameter in blobParameters)
				{
					string tempPath = FormatUtil.SaveBinaryInTempFile((byte[])parameter.Value);

					if (string.IsNullOrEmpty(tempPath))
						continue;

					// Blob columns left as one-byte placeholders by the statement above are filled
					// here from temporary files.
					databaseProvider.ExecuteBlobUpdateQuery(table, keyColumn, parameter.ColumnName, keyValue.ToString(), tempPath);
				}

				// If element cache is enabled, put the new instance inside the cache
				if (this.CacheEnabled)
					EntityCacheFactory.Instance.Push(obj);
			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform update operation in class {0}", type.Name), providerException);
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}
		#endregion

		#region | Delete methods |

		public void Delete(object obj)
		{
			// Get object type
			Type type = obj.GetType();

			// Get surrogate key value
			object surrogateKey = ReflectionUtil.Instance.GetSurrogateKey(obj);

			// Delete primary key id
			internalDelete(type, surrogateKey);
		}

		public void Delete<T>(object id)
		{
			Type type = typeof(T);

			internalDelete(type, id);
		}

		public void Delete<T>(string filter)
		{
			this.internalFilteredDelete<T>(filter, null);
		}

		public void Delete<T>(string filter, List<VisionParameter> parameters)
		{
			this.internalFilteredDelete<T>(filter, parameters);
		}
		#endregion

		#region | Transaction |

		/// <summary>
		/// The provider is disposed straight after starting the transaction, so the transaction
		/// must outlive this provider instance to be useful.
		/// </summary>
		public void BeginTransaction()
		{
			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);
			    databaseProvider.BeginTransaction();
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}

		public void Commit()
		{
			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);
			    databaseProvider.Commit();
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}

		public void Rollback()
		{
			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);
				databaseProvider.Rollback();
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}
		#endregion

		#endregion

		#region | Private/Internal methods |

		private List<T> internalQuery<T>(string filter)
		{
			return internalQuery<T>(filter, null);
		}

		private List<T> internalQuery<T>(string filter, List<VisionParameter> parameters)
		{
			List<T> results = new List<T>();

			Type type = typeof(T);

			// As we cannot cache queries containing blob columns Select * queries...
			if (ReflectionUtil.Instance.HasBlobValues(type))
			{
				// Better if we cache query result and perform Load instead
				return this.internalQueryWithCache<T>(filter, parameters);
			}

			DataTable dataTable = internalQuery<T>(filter, "*", parameters) as DataTable;

			if (dataTable.Rows.Count > 0) 
				foreach (DataRow row in dataTable.Rows)
					results.Add((T)ReflectionUtil.Instance.LoadObjectValues(type, row));

			return results;
		}

		private List<T> internalQueryWithCache<T>(string filter)
		{
			return internalQueryWithCache<T>(filter, null);
		}

		private List<T> internalQueryWithCache<T>(string filter, List<VisionParameter> parameters)
		{
			// Get query type
			Type type = typeof(T);

			List<T> results = new List<T>();


			// Get key column
			string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

			// Use the "load by key" with caching method, as we don't want to store directly the data coming from a datatable inside the cache
			DataTable dataTable = internalQuery<T>(filter, keyColumn, parameters) as DataTable;

			if(dataTable.Rows.Count>0) 
				foreach (DataRow row in dataTable.Rows)
				{
					object id = row[keyColumn];
					// One extra round trip per row, plus one per blob column; n rows cost at least
					// n+1 queries.
					results.Add(this.Load<T>(id));
				}

			return results;
		}

		private object internalQuery<T>(string filter, string sSelectColumns, List<VisionParameter> parameters)
		{
			return internalQuery<T>(EAggregateFunction.None, filter, sSelectColumns, parameters, true);
		}

		private object internalQuery<T>(EAggregateFunction function, string filter, string sSelectColumns, List<VisionParameter> parameters, bool bReturnDataTable)
		{
			// Get query type
			Type type = typeof(T);

			IDataProvider databasePovider = null;

			// Hold query
			string query = null;

			try
			{
				// Create database provider
				databasePovider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Parse where clause
				string sWhere;
				List<VisionJoinInfo> tablesInvolved;

				// Parsing may add parameters, so parameters is passed by reference and can become
				// non-null here.
				ReflectionUtil.Instance.ParseWhereFilter(type, filter, this.culture, out sWhere, out tablesInvolved, ref parameters);

				// Prefixes the selection with the first table's alias, e.g. alias "t0" and "*"
				// give "t0.*"; a comma list would only get the first column prefixed.
				sSelectColumns = tablesInvolved[0].Alias + "." +sSelectColumns;
				
				// Get Aggregate clause
				string agregateClause = FormatUtil.GetAggregateClause(function, sSelectColumns);

				// Get from clause
				string fromClause = FormatUtil.GetFromClause(tablesInvolved);

				// With an empty filter the WHERE keyword is omitted, so every row is selected.
				query = string.Format("SELECT {0} FROM {1} {2} {3}", agregateClause, fromClause,  string.IsNullOrEmpty(sWhere) ? "" : "WHERE", sWhere);

				// Set parameters		
				if (parameters != null)
				{
					foreach (VisionParameter parameter in parameters)
					{
						databasePovider.AddParameter(parameter.ParameterName, parameter.DataType, parameter.Size, parameter.Nullable, parameter.Value);
					}
				}

				if(bReturnDataTable) // Data table as a result
				{
					// The provider returns a DataSet; only its first table is used.
					DataTable dataTable = databasePovider.RunQuery(query, "VALUES").Tables[0];
					return dataTable;
				}
				else // Scalar value as the result
				{
					return databasePovider.RunQueryScalar(query);
				}
			}
			catch (ExpressionParserException expressionParserException)
			{
				throw new ParsingOperationException(string.Format("Can't parse query filter '{0}' for class {1}, reason: {2}", filter, type.Name, expressionParserException.Message), expressionParserException);
			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform database query '{0}' in class {1}, reason: {2}", query, type.Name, providerException.Message), providerException);
			}
			catch (Exception exception)
			{
				throw new PersistenceManagerException(string.Format("Can't perform query '{0}' in class {1}, reason: {2}", query, type.Name, exception.Message), exception);
			}
			finally
			{
				if (databasePovider != null)
					databasePovider.Dispose();
			}
		}

		public void internalDelete(Type type, object id)
		{
			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Get query from cache.
				// If query isn't in cache, querybuilder creates it and stores it in the cache for future calls
				string query = _queryCache.Get(EQueryType.Delete, type);
				if(query == null)
				{
					string table = ReflectionUtil.Instance.GetTableName(type);
					string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);

					// Set query
					query = string.Format("DELETE {0} WHERE {1} = @key", table, keyColumn);
					_queryCache.Add(EQueryType.Delete, type, query);
				}

				databaseProvider.AddParameter("@key", FormatUtil.SuggestDataType(id.GetType()), 0, id);

				databaseProvider.ExecuteQuery(query);

				// If element cache is enabled, remove the element from the cache
				if (this.CacheEnabled)
					EntityCacheFactory.Instance.Remove(type, id);
			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform delete operation in class {0}", type.Name), providerException);
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}

		private void internalFilteredDelete<T>(string filter, List<VisionParameter> parameters)
		{
			// Get query type
			Type type = typeof(T);

			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Parse where clause

				string sWhere;
				List<VisionJoinInfo> tablesInvolved;

				ReflectionUtil.Instance.ParseWhereFilter(type, filter, this.culture, out sWhere, out tablesInvolved, ref parameters);

				// Get from clause
				string fromClause = FormatUtil.GetFromClause(tablesInvolved);

				// Get table name
				string table = ReflectionUtil.Instance.GetTableName(type);

				string query = null;
				// If database type = Oracle
				if(databaseProvider.ProviderType == Vision.Defs.EProviderType.Oracle)
				{
					// If multi tables query
					if(tablesInvolved.Count>1)
					{
						// keys[0] is the key column in the target table and keys[1] the matching
						// column selected in the subquery.
						string[] keys = FormatUtil.GetOtherKey(tablesInvolved, table);

						query = string.Format("DELETE FROM {0} WHERE {1} IN (select {2} from {3} {4} {5})", table, keys[0], keys[1], fromClause, string.IsNullOrEmpty(sWhere) ? "" : "WHERE", sWhere);
					}
					else
						query = string.Format("DELETE FROM {0} {1} {2}", fromClause, string.IsNullOrEmpty(sWhere) ? "" : "WHERE", sWhere);
				}
				else
					query = string.Format("DELETE FROM {0} FROM {1} {2} {3}", table, fromClause, string.IsNullOrEmpty(sWhere) ? "" : "WHERE", sWhere);

				// Set parameters		
				if (parameters != null)
				{
					foreach (VisionParameter parameter in parameters)
					{
						databaseProvider.AddParameter(parameter.ParameterName, parameter.DataType, parameter.Size, parameter.Nullable, parameter.Value);
					}
				}
				// Run query
				databaseProvider.ExecuteQuery(query);
			}
			catch (ExpressionParserException expressionParserException)
			{
				throw new ParsingOperationException(string.Format("Can't parse query filter '{0}' for class {1}, reason: {2}", filter, type.Name, expressionParserException.Message), expressionParserException);
			}
			catch (ProviderException providerException)
			{
				throw new DatabaseOperationException(string.Format("Can't perform database query '{0}' in class {1}", filter, type.Name), providerException);
			}
			catch (Exception exception)
			{
				throw new PersistenceManagerException(string.Format("Can't perform query '{0}' in class {1}, reason: {2}", filter, type.Name, exception.Message), exception);
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}
		}

		private void loadBlobProperty(Type type, object obj, string sBlobProperty)
		{
			IDataProvider databaseProvider = null;

			try
			{
				databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this.DatabaseConfiguration);

				// Get temp file name
				string fileName = FormatUtil.GetTempFileName();
					
				// Get column name
				string column = ReflectionUtil.Instance.GetColumnName(type, sBlobProperty);

				// Get table name
				string table = ReflectionUtil.Instance.GetTableName(type);

				// Get key column
				string keyColumn = ReflectionUtil.Instance.GetKeyColumn(type);
					
				// Get blob query
				string query = string.Format("SELECT {0} FROM {1} WHERE {2} = @key", column, table, keyColumn);

				// Get parameter value
				object parameterValue = ReflectionUtil.Instance.GetSurrogateKey(obj);

				// Add parameter blob value
				databaseProvider.AddParameter("@key", FormatUtil.SuggestDataType(parameterValue.GetType()), 0, parameterValue);

				// Run query
				databaseProvider.RunBlobQueryScalar(query, fileName);

				// Get file system byte array
				ReflectionUtil.Instance.LoadBlobValue(type, obj, sBlobProperty, FormatUtil.GetFileContents(fileName));
				//thread to delete imediatly de the tempFile
				DeleteTempFile(fileName);
			}
			finally
			{
				if (databaseProvider != null)
					databaseProvider.Dispose();
			}

		}

		private static void DeleteTempFile(string fileName)
		{
			// Runs on a new foreground thread, which can keep the process alive until the delete
			// finishes.
			ThreadStart ths = delegate()
			{
				try
				{
					File.Delete(fileName);
				}
				catch
				{
				}
				
			};
			Thread th = new Thread(ths);
			th.Start();

		}
		#endregion		

		#region IPersistenceManager Members

		public void EndReusedConnection()
		    {
		        IDataProvider databaseProvider = null;
		        // Uses the factory's default provider, not this manager's configuration; the
		        // provider is not disposed here.
		        databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
		        databaseProvider.EndReusedConnection();
		    }

		public void StartReusedConnection()
		    {
		        IDataProvider databaseProvider = null;
		        databaseProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
		        databaseProvider.StartReusedConnection();
		    }

		#endregion
	}
}
