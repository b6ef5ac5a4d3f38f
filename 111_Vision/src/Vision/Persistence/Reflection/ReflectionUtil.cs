/*
 * Turns classes marked with TableAttribute, ColumnAttribute and AssociationAttribute into per-type
 * table metadata, and uses it to build SQL column lists, parameter placeholders and parameter
 * objects, to fill objects from DataRows, and to rewrite filter expressions with table aliases,
 * joins and parameters. Every public member first calls getTableInfo. getTableInfo returns a
 * cached TableInfo, or builds one under a static mutex through createTableInfo. createTableInfo
 * collects columns and associations and picks the key and Guid columns. Column and association
 * dictionaries are keyed by lower-cased property names, so callers may pass property names in any
 * case wherever the lookup lower-cases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;

using Vision.Expression;
using Vision.Expression.Elements;
using Vision.Expression.Elements.Literals;
using Vision.Expression.Elements.Functions;
using Vision.Expression.Tokens;
using Vision.Persistence.Exceptions;
using Vision.Persistence.Format;
using Vision.Persistence.Join;
using Vision.Persistence.Parameter;
using Vision.Defs;

namespace Vision.Persistence.Reflection
{
	/// <summary>
	/// Class to perform operations over appropiate classes using reflection. 
	/// It should be noted that the class is only intended to use from Class are marked with the appropiate methods. 
	/// Mark a class is simple as shown below.
	/// [Table(Name="Miembro")]
	/// public class Miembro
	///	{
	///		private long m_idmiembro;
	///	
	///		[Column(Storage="_idmiembro", DbType="BigInt NOT NULL IDENTITY", Id=true, AutoSync=AutoSync.OnInsert)]
	///	    public long idmiembro
	///	    {
	///		    get { return this.m_idmiembro; }
	///	        set { 
	/// 					this.m_idmiembro = value;
	/// 				}
	///	    }
	/// }
	/// </summary>
	public class ReflectionUtil
	{
		#region Singleton Access
		
		/// <summary>
		/// Created by the static constructor; the constructor is private, so this is the only
		/// instance.
		/// </summary>
		private static ReflectionUtil instance;
		/// <summary>
		/// Static, so it serialises cache misses across all threads, not just within this instance.
		/// </summary>
		protected static Mutex mutex = new Mutex();

		public static ReflectionUtil Instance
		{
			get { return instance; }
		}

		static ReflectionUtil()
		{
			instance = new ReflectionUtil();
		}

		#endregion

		/// <summary>
		/// Column dictionaries per type; read and written only from getColumnsInfo, which runs only
		/// inside createTableInfo while the mutex is held.
		/// </summary>
		private Dictionary<Type, Dictionary<string, ColumnInfo>> columnsinfo = new Dictionary<Type, Dictionary<string, ColumnInfo>>();
		/// <summary>
		/// Finished TableInfo per type; read without a lock in getTableInfo and written once per
		/// type at the end of createTableInfo.
		/// </summary>
		private ConcurrentDictionary<Type, TableInfo> tablesCache = new ConcurrentDictionary<Type, TableInfo>();

		#region Constructor

		private ReflectionUtil()
		{
		}

		#endregion

		public string GetTableName( Type type )
		{
			return getTableInfo( type ).Name;
		}

		public string GetColumnName( Type type, string propertyName )
		{
			// Lower-cased because Columns is keyed by lower-cased property names; the result is
			// the mapped column name, which may differ from the property name.
			string sPropertyName = propertyName.ToLower();
			TableInfo tableInfo = getTableInfo( type );

			if( !tableInfo.Columns.ContainsKey( sPropertyName ) )
			{
				throw new ReflectionOperationException( string.Format( "Property {0} not found in class {1}", sPropertyName, type.Name ) );
			}

			return ( (ColumnInfo) tableInfo.Columns[ sPropertyName ] ).Name;
		}

		public bool IsIdentity( Type type )
		{
			return getTableInfo( type ).IsIdentity;
		}

		public bool HasBlobValues( Type type )
		{
			return getTableInfo( type ).HasBlobValues;
		}

		public string GetKeyColumn( Type type )
		{
			return getTableInfo( type ).Key;
		}

		/// <summary>
		/// Returns the detected Guid column, or else the key column when that key is Guid-typed, or
		/// else null.
		/// </summary>
		public string GetGuidColumn( Type type )
		{
			TableInfo tableInfo = getTableInfo( type );
			string guidColumn = tableInfo.Guid;

			if( guidColumn == null )
			{
				// If Guid Column was not found, the Key Column will be checked
				string SurrogString = tableInfo.Key;
				// Column lookups use lower-cased property names; when the key name is the "id" +
				// table fallback and no such property exists, the result is null.
				ColumnInfo SurrogColumn;

				// The Guid will be the Surrogate Key if it's a string
                if (tableInfo.Columns.TryGetValue( SurrogString.ToLower(), out SurrogColumn ) && SurrogColumn.DataType == EDataType.Guid)
                {
					guidColumn = SurrogString;
				}
			}

			return guidColumn;
		}

		public string GetAllColumns( Type type )
		{
			return GetAllColumns( type, false, true );
		}
		
		public string GetAllColumns( Type type, bool bIgnoreKeyColumn )
		{
			return GetAllColumns( type, bIgnoreKeyColumn, true );
		}

		/// <summary>
		/// Builds a comma list of column names from property names; an empty array selects "*".
		/// </summary>
		public string GetColumnsList( Type type, string[] propertyNames )
		{
			if( propertyNames.Length == 0 )
			{
				return "*";
			}

			StringBuilder sbColumns = new StringBuilder();
			Dictionary<string, ColumnInfo> columnsInfo = getTableInfo( type ).Columns;

			foreach( string propertyName in propertyNames )
			{
				// Each name is used as passed, while keys are lower-cased property names; a name
				// with no entry throws KeyNotFoundException.
				ColumnInfo column = columnsInfo[ propertyName ];
				sbColumns.AppendFormat( "{0}, ", column.Name );
			}

			// Removes only the last comma, so "A, B, " becomes "A, B " with a trailing space; the
			// space keeps the text valid inside SQL.
			sbColumns.Remove( sbColumns.Length - 2, 1 );
			return sbColumns.ToString();
		}

		/// <summary>
		/// Column order follows the insertion order of the Columns dictionary, which is the order
		/// of the type's mapped properties.
		/// </summary>
		public string GetAllColumns( Type type, bool bIgnoreKeyColumn, bool bIncludeBlobColumns )
		{
			StringBuilder sbColumns = new StringBuilder();
			Dictionary<string, ColumnInfo> columnsInfo = getTableInfo( type ).Columns;

			foreach( ColumnInfo column in columnsInfo.Values )
			{
				if( column.IsKey && bIgnoreKeyColumn )
				{
					continue;
				}

				// Image and VarBinary columns can be left out so large values are not read in the
				// main query.
				if( isBlobColumn( column ) && !bIncludeBlobColumns )
				{
					continue;
				}

				sbColumns.AppendFormat( "{0}, ", column.Name );
			}

			// With no columns left, an insert-style list with the key dropped returns empty, while
			// a select returns "*".
			if( sbColumns.Length == 0 )
			{
				if( bIgnoreKeyColumn )
				{
					return "";
				}

				return "*";
			}

			sbColumns.Remove( sbColumns.Length - 2, 1 );
			return sbColumns.ToString();
		}

        /// <summary>
        /// Iterator: the metadata is fetched on the first MoveNext, not at call time; it yields
        /// property names, not column names, for use with LoadBlobValue.
        /// </summary>
        public IEnumerable<string> GetBlobProperties(Type type)
        {
            Dictionary<string, ColumnInfo> columnsInfo = getTableInfo(type).Columns;

            foreach (ColumnInfo columnInfo in columnsInfo.Values)
            {
                if (isBlobColumn(columnInfo))
                {
                    yield return columnInfo.PropertyDescriptor.Name;
                }
            }
        }

		public string GetParameterNames( Type type, bool bIgnoreKeyColumn )
		{
			StringBuilder sbParameters = new StringBuilder();
			Dictionary<string, ColumnInfo> columnsInfo = getTableInfo( type ).Columns;

			foreach( ColumnInfo column in columnsInfo.Values )
			{
				if( column.IsKey && bIgnoreKeyColumn )
				{
					continue;
				}

				sbParameters.AppendFormat( "@{0}, ", column.Name );
			}

			if( sbParameters.Length == 0 )
			{
				return "";
			}

			sbParameters.Remove( sbParameters.Length - 2, 1 );
			return sbParameters.ToString();
		}

		public string GetParameterNamesForUpdate(Type type, bool bIgnoreKeyColumn)
		{
			StringBuilder sbParameters = new StringBuilder();
			TableInfo tableInfo = getTableInfo(type);
			Dictionary<string, ColumnInfo> columnsInfo = tableInfo.Columns;

			foreach (ColumnInfo column in columnsInfo.Values)
			{
				if (column.IsKey && bIgnoreKeyColumn)
				{
					continue;
				}

				if (!column.IsGuid)
				{
					sbParameters.AppendFormat("{0} = @{0}, ", column.Name);
				}
			}

			if (sbParameters.Length == 0)
			{
				return "";
			}

			sbParameters.Remove(sbParameters.Length - 2, 1);
			return sbParameters.ToString();
		}

		/// <summary>
		/// Guid columns are included, so an empty Guid gets a fresh value.
		/// </summary>
		public List<VisionParameter> GetParameters( Type type, object obj, bool bIgnoreKeyColumn )
		{
			return GetParameters( type, obj, bIgnoreKeyColumn, false );
		}

		/// <summary>
		/// One parameter per mapped column, in dictionary order, named "@" plus the column name to
		/// match GetParameterNames and GetParameterNamesForUpdate.
		/// </summary>
		public List<VisionParameter> GetParameters( Type type, object obj, bool bIgnoreKeyColumn, bool bIgnoreGuidGolumn )
		{
			List<VisionParameter> parameters = new List<VisionParameter>();

			Dictionary<string, ColumnInfo> columnsInfo = getTableInfo( type ).Columns;
			foreach( ColumnInfo column in columnsInfo.Values )
			{
				if( column.IsKey && bIgnoreKeyColumn )
				{
					continue;
				}

				string sColumnName = column.Name;
				// Read through the PropertyDescriptor taken from TypeDescriptor in getColumnsInfo.
				object value = column.PropertyDescriptor.GetValue( obj );

				if( column.IsGuid )
				{
					// Handle Guid as Key, if Key value is Guid.Empty will be replaced with a new Guid value
					if (bIgnoreGuidGolumn) {
						continue;
					}
					if( value is Guid && value.Equals(Guid.Empty))
					{ 
						// The new Guid only goes into the parameter; the object's property keeps
						// Guid.Empty.
						value = Guid.NewGuid();
					}
				}

                VisionParameter parameter = new VisionParameter();
                parameter.ParameterName = string.Format("@{0}", sColumnName);
                parameter.DataType = column.DataType;
                parameter.Size = column.Size;
                parameter.Value = FormatUtil.GetValueForParameter(value, column.DataType);
                // Marked nullable only if the column allows null and FormatUtil.IsNullable also
                // accepts the property type and value.
                parameter.Nullable = column.IsNullable && FormatUtil.IsNullable(column.PropertyDescriptor.PropertyType, value);
                parameter.ColumnName = sColumnName;

                // Size -1 comes from getSize for string and binary types with no length in DbType;
                // the size is then taken from the value itself.
                if (parameter.Size == -1)
                {
                    parameter.Size = ValidateParameterSize(parameter);
                }

                parameters.Add(parameter);
            }

			return parameters;
		}

		/// <summary>
		/// Requires a public parameterless constructor on the type; the DataRow must have a column
		/// for each non-blob mapped column name.
		/// </summary>
		public object LoadObjectValues( Type type, DataRow drValue )
		{
			object instance = Activator.CreateInstance( type );
			Dictionary<string, ColumnInfo> columnsInfo = getTableInfo( type ).Columns;
			foreach( ColumnInfo column in columnsInfo.Values )
			{
				string sPropertyName = column.Name;
				object oValue = null;

                // Blob columns are skipped here and filled separately through LoadBlobValue.
                if (!isBlobColumn(column))
                {
                    oValue = drValue[sPropertyName];
                }

				// Null and DBNull values leave the property at the default set by the constructor.
				if( oValue == null || oValue == DBNull.Value )
				{
					continue;
				}

				PropertyDescriptor propertyDescriptor = column.PropertyDescriptor;

				object value;
				if( !column.IsEnum )
				{
					value = FormatUtil.ParseValue( propertyDescriptor.PropertyType, oValue );
				}
				else
				{
					// Enums are parsed from the value's string form, so either a name or a numeric
					// text such as "2" works.
					value = Enum.Parse( propertyDescriptor.PropertyType, oValue.ToString() );
				}
				column.PropertyDescriptor.SetValue( instance, value );
			}
			return instance;
		}

		public void LoadBlobValue( Type type, object obj, string propertyName, byte[] value )
		{
			// A null or empty array leaves the property unchanged.
			if( value == null || value.Length == 0 )
			{
				return;
			}
			// The property name is lower-cased to match the dictionary key; an unmapped name
			// throws KeyNotFoundException.
			ColumnInfo columnInfo = getTableInfo( type ).Columns[ propertyName.ToLower() ];

			columnInfo.PropertyDescriptor.SetValue( obj, FormatUtil.ParseValue( columnInfo.PropertyDescriptor.PropertyType, value ) );
		}

		public object GetSurrogateKey( object obj )
		{
			return GetKeyPropertyDescriptor( obj.GetType() ).GetValue( obj );
		}

		public void SetSurrogateKey( object obj, object idKey )
		{
			GetKeyPropertyDescriptor( obj.GetType() ).SetValue( obj, idKey );
		}

		/// <summary>
		/// Prefers the key column found in createTableInfo; otherwise falls back to a mapped
		/// property named "id" in any case, and throws if neither exists.
		/// </summary>
		private PropertyDescriptor GetKeyPropertyDescriptor( Type type )
		{
			TableInfo tableInfo = getTableInfo( type );
			PropertyDescriptor propertyDescriptor = tableInfo.KeyPropertyDescriptor;
			if( propertyDescriptor == null )
			{
				propertyDescriptor = tableInfo.Columns.ContainsKey( "id" ) ? ( (ColumnInfo) tableInfo.Columns[ "id" ] ).PropertyDescriptor : null;
				if( propertyDescriptor == null )
				{
					throw new ReflectionOperationException( "The class has no primary key column defined" );
				}
			}
			return propertyDescriptor;
		}

		/// <summary>
		/// Rewrites a filter over property paths into SQL over aliased columns, collects the joins
		/// those paths need into from, and turns inline literals into parameters merged with the
		/// ones passed in.
		/// </summary>
		public void ParseWhereFilter( Type type, string filter, System.Globalization.CultureInfo culture, out string parsedFilter, out List<VisionJoinInfo> from, ref List<VisionParameter> parameters )
		{
			// Keyed by parameter name; a duplicate name among the passed parameters makes Add
			// throw ArgumentException.
			Dictionary<string, VisionParameter> htParameters = new Dictionary<string, VisionParameter>();
			if( parameters != null )
			{
				foreach( VisionParameter parameter in parameters )
				{
					htParameters.Add( parameter.ParameterName, parameter );
				}
			}

			AliasCreator aliasCreator = new AliasCreator();
			from = new List<VisionJoinInfo>();
			// The root table always takes the first alias, even when the filter turns out empty.
			from.Add( new VisionJoinInfo( GetTableName( type ), aliasCreator.GetNext() ) );

			// A filter of only whitespace is returned untouched with no parameters rebuilt; a null
			// filter throws here.
			if( string.IsNullOrEmpty( filter.TrimEnd() ) )
			{
				parsedFilter = filter;
				return;
			}
			
			string sAlias;

			ExpressionParser exParser = new ExpressionParser();
			exParser.Context.AliasProvider = VisionAliasProvider.Instance;
			exParser.Context.Culture = culture;
			exParser.ParseExpression( filter );

			// Each variable starts from the main alias and the root type, then follows its dotted
			// path through associations.
			foreach( VariableLiteral variable in exParser.VariableLiterals.Values )
			{
				sAlias = aliasCreator.GetMainAlias();

				// Named parameters such as @x are not columns; a nullable one is swapped for a
				// null literal and its parameter is dropped.
				if( variable is ParameterLiteral )
				{
					parseParameterLiteral( htParameters, variable );
					continue;
				}

				Type currentType = type;
				ColumnInfo column = null;
				foreach( Token token in variable.Path )
				{
					column = parseTokenPath( token, from, aliasCreator, ref currentType, ref sAlias );
				}

				// The last path token must name a column, since association tokens leave column
				// null.
				string columnName = column.Name;
				variable.ReplaceToken( sAlias + "." + columnName );

				// Marks the variable as a date so the expression is rendered with date handling.
				if( column.DataType == EDataType.DateTime )
				{
					variable.IsDateType = true;
				}

				// Parametrization
				Literal variableLiteral = variable.GetVariableLiteralValue();
				// IN lists are left inline; only single comparison values become parameters.
				if( variableLiteral != null && !( variableLiteral is InClauseLiteral ) )
				{
					// A literal whose token already starts with @ is taken as an existing
					// parameter and left alone.
					if( variableLiteral.Token.GetCharAt( 0 ) != '@' )
					{
						// Put the param name as the variable alias
						int i = 1;
						string sParameterNameNew = "@" + columnName;
						variableLiteral.Alias = sParameterNameNew;

						// Create new parameter
						VisionParameter parameter = new VisionParameter( variableLiteral.Alias, column.DataType, column.Size, variableLiteral.IsNull(), variableLiteral.Resolve() );

						if( parameter.Size == -1 )
						{
							parameter.Size = ValidateParameterSize( parameter );
						}

						// Name collisions get a numeric suffix: two filters on Precio give
						// "@Precio" and then "@Precio1", and a third gives "@Precio2".
						while( htParameters.ContainsKey( variableLiteral.Alias ) )
						{
							parameter.ParameterName = variableLiteral.Alias = sParameterNameNew + i;
							i++;
						}

						htParameters.Add( variableLiteral.Alias, parameter );
					}
				}
			}

			// The rewritten expression now holds alias.column names and @ names in place of
			// literal values.
			parsedFilter = exParser.GetExpression( true );

			// The caller's list is replaced by a new one that holds the kept input parameters plus
			// the new ones.
			parameters = new List<VisionParameter>();
			foreach( VisionParameter va in htParameters.Values )
			{
				parameters.Add( va );
			}
		}

		/// <summary>
		/// Throws for an unmapped property; Count accepts any column, while other aggregates need a
		/// numeric, Money or DateTime column.
		/// </summary>
		public bool ValidateAggregateClause( Type type, EAggregateFunction function, string propertyName )
		{
			string sPropertyName = propertyName.ToLower();			
			TableInfo tableInfo = getTableInfo( type );

			if (!tableInfo.Columns.ContainsKey(sPropertyName))
			{
				throw new ReflectionOperationException(string.Format("Property {0} not found in class {1}", sPropertyName, type.Name));
			}

			EDataType dataType = tableInfo.Columns[sPropertyName].DataType;

			if (function == EAggregateFunction.Count)
            {
				return true;
            }

			switch (dataType)
			{
				case EDataType.BigInt:
				case EDataType.Int:
				case EDataType.SmallInt:
				case EDataType.TinyInt:
				case EDataType.Real:
				case EDataType.Float:
				case EDataType.Decimal:
				case EDataType.Money:
				case EDataType.DateTime:
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Byte arrays give their length and other values the length of their string form, with a
		/// minimum of 1: "abc" gives 3, while null or "" gives 1.
		/// </summary>
		public int ValidateParameterSize( VisionParameter parameter )
		{
			int iParameterSize = 0;

			if( parameter.Value != null )
			{
				if( parameter.Value is byte[] )
				{
					iParameterSize = ( (byte[]) parameter.Value ).Length;
				}
				else
				{
					iParameterSize = parameter.Value.ToString().Length;
				}
			}
			iParameterSize = ( iParameterSize == 0 ) ? 1 : iParameterSize;

			return iParameterSize;
		}


		public EDataType GetKeyDataType( object obj )
		{
			return FormatUtil.SuggestDataType( GetKeyPropertyDescriptor( obj.GetType() ).PropertyType );
		}

		/// <summary>
		/// Int keys of zero or less, Guid.Empty and empty strings count as empty; the kind comes
		/// from FormatUtil.SuggestDataType on the runtime type.
		/// </summary>
		public bool IsEmptykeyValue( object keyValue )
		{
			EDataType keyType = FormatUtil.SuggestDataType( keyValue.GetType() );
			switch( keyType )
			{
				case EDataType.Int:
					{
						if( Convert.ToInt32( keyValue ) <= 0 )
						{
							return true;
						}

						return false;
					}
				case EDataType.Guid:
					{
						if( !keyValue.Equals( Guid.Empty ) )
						{
							return false;
						}

						return true;
					}
				case EDataType.VarChar:
					{
						if( keyValue.ToString().Length <= 0 )
						{
							return true;
						}

						return false;
					}
			}

			// Any other kind that SuggestDataType returns ends here, not in a false result.
			throw new Exception( "Unsupported Key DataType: " + keyType.ToString() );
		}

		/// <summary>
		/// Entry point for all metadata; each type costs reflection once, and later calls read the
		/// cache.
		/// </summary>
		public TableInfo getTableInfo( Type type )
		{
			TableInfo tableInfo;
			// The lookup takes no lock; only a miss takes the mutex to build the entry.
			tablesCache.TryGetValue( type, out tableInfo );
			if( tableInfo != null )
			{
				return tableInfo;
			}

			try
			{
				mutex.WaitOne();
				// Re-check under the mutex: another thread may have built and cached this type
				// between the unlocked lookup and WaitOne, so each type is built and cached once.
				tablesCache.TryGetValue( type, out tableInfo );
				if( tableInfo != null )
				{
					return tableInfo;
				}
				return createTableInfo( type );
			}
			finally
			{
				mutex.ReleaseMutex();
			}
		}

		private TableInfo createTableInfo( Type type )
		{
			// Called before any attribute or property inspection of the type.
			HyperTypeDescriptionProvider.Add( type );
			object[] attrs = type.GetCustomAttributes( typeof( TableAttribute ), false );
			//Checking presence of table attribute
			if( attrs == null || attrs.Length == 0 )
			{
				// Only types carrying TableAttribute directly, not through inheritance, can be
				// used; the mutex is released by the finally block in getTableInfo.
				throw new ReflectionOperationException( "Class is not marked for persistence" );
			}
			
			//Retrieving the attribute
			TableAttribute tableAttr = attrs[ 0 ] as TableAttribute;

			TableInfo tableInfo = new TableInfo();
			tableInfo.Name = tableAttr.Name;
			tableInfo.Columns = getColumnsInfo( type );
			tableInfo.Associations = getAssociationsInfo( type );

			// If several columns are marked as primary key, the last one in dictionary order
			// becomes Key.
			foreach( ColumnInfo column in tableInfo.Columns.Values )
			{
				if( column.IsKey )
				{
					tableInfo.Key = column.Name;
					tableInfo.KeyPropertyDescriptor = column.PropertyDescriptor;
					if( column.IsAutoGenerated )
					{
						tableInfo.IsIdentity = true;
					}
				}
				// A Guid property counts as the Guid column when its column name, ignoring case,
				// starts with "guid" and ends with the table name, as in GuidMiembro for table
				// Miembro.
				if( column.PropertyDescriptor.PropertyType == typeof( Guid ) && column.Name.ToLower().StartsWith( "guid" ) && column.Name.ToLower().EndsWith( tableInfo.Name.ToLower() ) )
				{
					tableInfo.Guid = column.Name;
					tableInfo.GuidPropertyDescriptor = column.PropertyDescriptor;
					column.IsGuid = true;
				}

                if (isBlobColumn(column))
                {
                    tableInfo.HasBlobValues = true;
                }
			}

			// Without a marked key the name defaults to "id" plus the table name, e.g.
			// "idMiembro", while KeyPropertyDescriptor stays null.
			if( string.IsNullOrEmpty( tableInfo.Key ) )
			{
				tableInfo.Key = "id" + tableInfo.Name;
			}

			// Stored only after every field is set, so lock-free readers in getTableInfo never see
			// a half-built entry.
			tablesCache[ type ] = tableInfo;
			return tableInfo;
		}

		private Dictionary<string, ColumnInfo> getColumnsInfo( Type type )
		{
			// A separate cache whose entries outlive a failed createTableInfo, such as one that
			// threw because TableAttribute was missing.
			if( columnsinfo.ContainsKey( type ) )
			{
				return columnsinfo[ type ];
			}

			Dictionary<string, ColumnInfo> htColumnProperties = new Dictionary<string, ColumnInfo>();
			// Only public properties are inspected, and only those with ColumnAttribute become
			// columns.
			PropertyInfo[] propertiesInfo = type.GetProperties();
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties( type );

			foreach( PropertyInfo propertyInfo in propertiesInfo )
			{
				ColumnInfo column = getColumnInfo( propertyInfo );
				if( column != null )
				{
					// Matched by name against the TypeDescriptor view of the type.
					column.PropertyDescriptor = properties[ propertyInfo.Name ];
					// Two properties differing only in case would collide here and throw
					// ArgumentException.
					htColumnProperties.Add( propertyInfo.Name.ToLower(), column );
				}
			}

			columnsinfo.Add( type, htColumnProperties );
			return htColumnProperties;
		}

		private ColumnInfo getColumnInfo( PropertyInfo propertyInfo )
		{
			object[] attrs = propertyInfo.GetCustomAttributes( typeof( ColumnAttribute ), false );
			if( attrs == null || attrs.Length == 0 )
			{
				return null;
			}

			ColumnAttribute columnAttr = attrs[ 0 ] as ColumnAttribute;
			ColumnInfo column = new ColumnInfo();
			// Column name defaults to the property name when the attribute gives none.
			column.Name = string.IsNullOrEmpty( columnAttr.Name ) ? propertyInfo.Name : columnAttr.Name;
			column.DataType = getDataType( propertyInfo, columnAttr.DbType );
			column.Size = getSize( propertyInfo, columnAttr.DbType );
			// CanBeNull, IsDbGenerated and IsPrimaryKey come straight from the LINQ to SQL
			// ColumnAttribute.
			column.IsNullable = columnAttr.CanBeNull;
			column.IsAutoGenerated = columnAttr.IsDbGenerated;
			column.IsKey = columnAttr.IsPrimaryKey;
			column.IsEnum = propertyInfo.PropertyType.IsEnum;

            return column;
		}

		/// <summary>
		/// Not cached separately; built once per type as part of its TableInfo.
		/// </summary>
		private Dictionary<string, AssociationInfo> getAssociationsInfo( Type type )
		{
			Dictionary<string, AssociationInfo> htInfo = new Dictionary<string, AssociationInfo>();
			
			PropertyInfo[] propertiesInfo = type.GetProperties();

			foreach( PropertyInfo propertyInfo in propertiesInfo )
			{
				AssociationInfo association = getAssociationInfo( propertyInfo );
				if( association != null )
				{
					htInfo.Add( propertyInfo.Name.ToLower(), association );
				}
			}

			return htInfo;
		}

		private static AssociationInfo getAssociationInfo( PropertyInfo propertyInfo )
		{
			object[] attrs = propertyInfo.GetCustomAttributes( typeof( AssociationAttribute ), false );
			if( attrs == null || attrs.Length == 0 )
			{
				return null;
			}

			AssociationAttribute association = attrs[ 0 ] as AssociationAttribute;

			AssociationInfo info = new AssociationInfo();
			// For List<T> properties the related class becomes T, so the join targets the element
			// type.
			bool isList = propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof( List<> );
			info.Name = propertyInfo.Name;
			info.RelatedClass = propertyInfo.PropertyType;
			// OtherKey is lower-cased to match column keys; an association without OtherKey would
			// throw here.
			info.RelatedKey = association.OtherKey.ToLower();
			// An empty ThisKey is resolved later in parseTokenPath to the related table's key
			// property.
			info.TableKey = association.ThisKey != null ? association.ThisKey.ToLower() : "";

			if( isList )
			{
				Type[] relatedType = propertyInfo.PropertyType.GetGenericArguments();
				if( relatedType.Length > 0 )
				{
					info.RelatedClass = relatedType[ 0 ];
				}
			}

			return info;
		}

		private static EDataType getDataType( PropertyInfo propertyInfo, string sType )
		{
			if( string.IsNullOrEmpty( sType ) )
			{
				return FormatUtil.SuggestDataType( propertyInfo.PropertyType );
			}

			return FormatUtil.ParseDataType( sType );
		}

		/// <summary>
		/// String and binary types get the length from DbType, or -1 when none is given or it is
		/// not positive; all others get 0.
		/// </summary>
		private int getSize( PropertyInfo propertyInfo, string sType )
		{
			EDataType dataType = getDataType( propertyInfo, sType );

			switch( dataType )
			{
				case EDataType.Image:
				case EDataType.VarBinary:
				case EDataType.Binary:
				case EDataType.NVarChar:
				case EDataType.VarChar:
				case EDataType.Char:
				case EDataType.NChar:
				case EDataType.NText:
				case EDataType.Text:
					{
						if( !string.IsNullOrEmpty( sType ) )
						{
							int iSize = FormatUtil.GetSize( sType );
							if( iSize <= 0 )
							{
								return -1;
							}
							return iSize;
						}

						return -1;
					}
				case EDataType.Boolean:
				case EDataType.TinyInt:
				case EDataType.DateTime:
				case EDataType.Decimal:
				case EDataType.Real:
				case EDataType.SmallInt:
				case EDataType.Int:
				case EDataType.Float:
					{
						return 0;
					}
			}

			return 0;
		}

		/// <summary>
		/// Only Image and VarBinary count as blobs; Binary and text columns are read inline.
		/// </summary>
		private static bool isBlobColumn( ColumnInfo columnInfo )
		{
			return columnInfo.DataType == EDataType.Image
			       || columnInfo.DataType == EDataType.VarBinary;
		}

		private static void parseParameterLiteral( Dictionary<string, VisionParameter> htParameters, VariableLiteral variable )
		{
			string sParameterName = variable.Token.ToString();
			VisionParameter parameter;

			htParameters.TryGetValue( sParameterName, out parameter );

			if( parameter != null && parameter.Nullable )
			{
				// Only binary and unary parents are handled; for a binary one the operand side is
				// kept.
				if( variable.Parent is BinaryOperator )
				{
					bool leftside = ( ( variable.Parent as BinaryOperator ).LeftOperand == variable );
					if( leftside )
					{
						( variable.Parent as BinaryOperator ).LeftOperand = new NullLiteral( new Token( "null" ) );
					}
					else
					{
						( variable.Parent as BinaryOperator ).RightOperand = new NullLiteral( new Token( "null" ) );
					}
				}
				else
				{
					( variable.Parent as UnaryOperator ).SingleOperand = new NullLiteral( new Token( "null" ) );
				}
				// Removed so the dropped parameter is not sent with the query.
				htParameters.Remove( sParameterName );
			}

			return;
		}

		/// <summary>
		/// Resolves one token of a dotted path: a column token returns its metadata, an association
		/// token adds a join and moves currentType and sAlias to the related table and returns
		/// null.
		/// </summary>
		private ColumnInfo parseTokenPath( Token tokenPath, List<VisionJoinInfo> from, AliasCreator aliasCreator, ref Type currentType, ref string sAlias )
		{
			ColumnInfo column = null;
			string sTokenPath = tokenPath.ToString().ToLower();
			TableInfo tableInfo = getTableInfo( currentType );

			if( tableInfo.Columns.ContainsKey( sTokenPath ) )
			{
				column = (ColumnInfo) tableInfo.Columns[ sTokenPath ];
			}
			else if( tableInfo.Associations.ContainsKey( sTokenPath ) )
			{
				// For a filter "cliente.nombre" on Pedido, "cliente" lands here and "nombre" is
				// then looked up on the related class.
				AssociationInfo association = tableInfo.Associations[ sTokenPath ];
				TableInfo relatedTableInfo = getTableInfo( association.RelatedClass );
				// Writes into the cached AssociationInfo, so later filters reuse the resolved key.
				if (String.IsNullOrEmpty(association.TableKey)) {
					association.TableKey = relatedTableInfo.KeyPropertyDescriptor.Name.ToLower();  
				}
				// Both join keys must be mapped columns on their own side, or the filter fails
				// with a message naming the class.
				if( !tableInfo.Columns.ContainsKey( association.TableKey.ToLower() ) )
				{
					throw new ReflectionOperationException( string.Format( "Association Key '{0}' not found in Class {1}", association.TableKey, currentType.FullName ) );
				}
				if( !relatedTableInfo.Columns.ContainsKey( association.RelatedKey.ToLower() ) )
				{
					throw new ReflectionOperationException( string.Format( "Association Key '{0}' not found in Class {1}", association.RelatedKey, association.RelatedClass.FullName ) );
				}

				VisionJoinInfo joinInfo = new VisionJoinInfo();
				joinInfo.TableName = tableInfo.Name;
				// Columns is indexed with the stored key; TableKey is lower-cased when set from
				// the attribute or from the key property name.
				joinInfo.ThisKey = tableInfo.Columns[ association.TableKey ].Name;
				joinInfo.Alias = sAlias;
				joinInfo.OtherTableName = relatedTableInfo.Name;
				joinInfo.OtherKey = relatedTableInfo.Columns[ association.RelatedKey ].Name;
				// A new alias is taken for each association token; the next tokens of the path use
				// it through GetLast.
				joinInfo.OtherAlias = aliasCreator.GetNext();

				// A join already listed, as judged by List.Contains, is not added again.
				if( !from.Contains( joinInfo ) )
				{
					from.Add( joinInfo );
				}

				currentType = association.RelatedClass;
				sAlias = aliasCreator.GetLast();
			}
			else
			{
				// A token that is neither a column nor an association of the current type stops
				// the whole filter.
				throw new ReflectionOperationException( string.Format( "Property '{0}' not found in Class {1}", sTokenPath, currentType.FullName ) );
			}

			return column;
		}
	}
}
