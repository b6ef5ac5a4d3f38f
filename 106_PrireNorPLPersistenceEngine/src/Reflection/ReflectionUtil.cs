/*
 * Maps classes marked with TableAttribute, and their properties marked with ColumnAttribute, onto
 * table and column metadata. getTableInfo builds this metadata once per type through
 * createTableInfo and keeps it in a shared cache that every public method reads. From that
 * metadata the class builds SQL fragments such as column lists, @parameter lists and SET clauses.
 * It also fills VisionParameter lists from an object's property values, loads objects from DataRow
 * values, and reads or writes the key property. ParseWhereFilter parses a filter expression,
 * rewrites property paths into alias.column form, adds joins for associations and turns inline
 * literal values into parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Data;
using System.Globalization;
using System.Threading;
using Vision.Defs;
using Vision.Expression;
using Vision.Expression.Elements;
using Vision.Expression.Tokens;
using Vision.Expression.Elements.Literals;
using PrireNor.PL.PersistenceEngine.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Parameter;
using PrireNor.PL.PersistenceEngine.Format;
using System.ComponentModel;
using PrireNor.PL.PersistenceEngine.Join;
using Vision.Expression.Elements.Functions;

namespace PrireNor.PL.PersistenceEngine.Reflection {
	/// <summary>
	/// One shared instance is created by the static constructor and the constructor is private, so
	/// every caller works against the same tablesCache.
	/// </summary>
	public class ReflectionUtil {

		#region Instance

		private static ReflectionUtil instance;
		public static ReflectionUtil Instance {
			get { return instance; }
		}

		#endregion

		#region MultiThread

		/// <summary>
		/// Static, so it serializes table-info creation across all threads; without it two threads
		/// could both miss the cache and both call Dictionary.Add for the same type, and the second
		/// Add throws on the duplicate key.
		/// </summary>
		protected static Mutex mutex = new Mutex();

		#endregion

		#region Fields

		/// <summary>
		/// Metadata per mapped type, filled lazily by createTableInfo and never removed here; the
		/// fast-path lookup and the add both lock on the dictionary itself.
		/// </summary>
		Dictionary<Type, TableInfo> tablesCache = new Dictionary<Type, TableInfo>();

		#endregion

		#region Methods

		static ReflectionUtil() {
			instance = new ReflectionUtil();
		}
        
		private ReflectionUtil() {
		}

		public String GetTableName(Type type) {
			return getTableInfo(type).Name;
		}

		/// <summary>
		/// Column keys are lower-cased property names, so the lookup ignores case; the result is
		/// the mapped column name, which differs from the property name when the attribute gives
		/// one.
		/// </summary>
		public String GetColumnName(Type type, String propertyName) {
			//Validates if the related KEY exists
			propertyName = propertyName.ToLower();

			TableInfo tableInfo = getTableInfo(type);
			if (!tableInfo.Columns.ContainsKey(propertyName))
				throw new ReflectionOperationException(String.Format("Property {0} not found in class {1}", propertyName, type.Name));
			return tableInfo.Columns[propertyName].Name;
		}

		public bool IsIdentity(Type type) {
			return getTableInfo(type).IsIdentity;
		}

		public bool HasBlobValues(Type type) {
			return getTableInfo(type).HasBlobValues;
		}

		/// <summary>
		/// Gives the primary-key column name, or "id" plus the table name when no property is
		/// marked as primary key (see createTableInfo).
		/// </summary>
		public String GetKeyColumn(Type type) {
			return getTableInfo(type).Key;
		}

		public String GetAllColumns(Type type) {
			return GetAllColumns(type, false, true);
		}

		public String GetAllColumns(Type type, bool bIgnoreKeyColumn) {
			return GetAllColumns(type, bIgnoreKeyColumn, true);
		}

		/// <summary>
		/// Worked example: columns Id (key), Name and Photo (blob) with bIgnoreKeyColumn true and
		/// bIncludeBlobColumns false append only "Name, ", which becomes "Name ".
		/// </summary>
		public String GetAllColumns(Type type, bool bIgnoreKeyColumn, bool bIncludeBlobColumns) {
			StringBuilder strColumns = new StringBuilder();

			Dictionary<String, ColumnInfo> columns = getTableInfo(type).Columns;
			foreach (ColumnInfo columnInfo in columns.Values) {
				if (!columnInfo.IsKey || !bIgnoreKeyColumn) {
					if (!isBlobColumn(columnInfo) || bIncludeBlobColumns)
						strColumns.AppendFormat("{0}, ", columnInfo.Name);
				}
			}

			// With nothing appended, "" is returned when the key was being skipped, and otherwise
			// "*" so a SELECT still has a column list.
			if (strColumns.Length == 0) {
				if (bIgnoreKeyColumn) return "";
				else return "*";
			} else {
				// Removes only the comma of the final ", ", so a trailing space stays: "A, B, "
				// becomes "A, B ".
				strColumns.Remove(strColumns.Length - 2, 1);
			}

			return strColumns.ToString();
		}

		/// <summary>
		/// Lazy iterator yielding property names, not column names, which LoadBlobValue accepts
		/// back because it lower-cases them for the lookup.
		/// </summary>
		public IEnumerable<String> GetBlobProperties(Type type) {

			Dictionary<String, ColumnInfo> columns = getTableInfo(type).Columns;
			foreach (ColumnInfo columnInfo in columns.Values) {
				if (isBlobColumn(columnInfo))
					yield return columnInfo.PropertyDescriptor.Name;
			}
		}

		/// <summary>
		/// Placeholders are "@" plus the column name, the same names GetParameters gives its
		/// parameters; blob columns are not filtered here.
		/// </summary>
		public String GetParameterNames(Type type, bool bIgnoreKeyColumn) {
			StringBuilder strColumns = new StringBuilder();

			Dictionary<String, ColumnInfo> columns = getTableInfo(type).Columns;
			foreach (ColumnInfo columnInfo in columns.Values) {
				if (!columnInfo.IsKey || !bIgnoreKeyColumn)
					strColumns.AppendFormat("@{0}, ", columnInfo.Name);
			}

			if (strColumns.Length == 0) {
				return "";
			} else {
				strColumns.Remove(strColumns.Length - 2, 1);
			}

			return strColumns.ToString();
		}

		public String GetParameterNamesForUpdate(Type type, bool bIgnoreKeyColumn) {
			StringBuilder strColumns = new StringBuilder();

			TableInfo tableInfo = getTableInfo(type);
			Dictionary<String, ColumnInfo> columns = tableInfo.Columns;
			foreach (ColumnInfo columnInfo in columns.Values) {
				if (!columnInfo.IsKey || !bIgnoreKeyColumn) {
					if (!columnInfo.IsGuid)
						strColumns.AppendFormat("{0} = @{0}, ", columnInfo.Name);
					
				}
			}

			if (strColumns.Length == 0) {
				return "";
			} else {
				strColumns.Remove(strColumns.Length - 2, 1);
			}

			return strColumns.ToString();
		}

		public List<VisionParameter> GetParameters(Type type, object obj, bool bIgnoreKeyColumn) {
			return GetParameters(type, obj, bIgnoreKeyColumn, false);
		}

		/// <summary>
		/// Reads each mapped property through its descriptor and builds one parameter per column
		/// named "@" plus the column name, in the same iteration as the column-list builders.
		/// </summary>
		public List<VisionParameter> GetParameters(Type type, object obj, bool bIgnoreKeyColumn, bool bIgnoreGuidGolumn) {
			List<VisionParameter> parameters = new List<VisionParameter>();
			Dictionary<String, ColumnInfo> columns = getTableInfo(type).Columns;
			foreach (ColumnInfo columnInfo in columns.Values) {
				if (!columnInfo.IsKey || !bIgnoreKeyColumn) {
					String sColumnName = columnInfo.Name;
					object val = columnInfo.PropertyDescriptor.GetValue(obj);
					// For a GUID column, an empty Guid is replaced by a new one only in the
					// parameter value; the object's property keeps Guid.Empty.
					if (columnInfo.IsGuid) {
						if (bIgnoreGuidGolumn)
							continue;
						if ((val is Guid) && val.Equals(Guid.Empty))
							val = Guid.NewGuid();
					}
					VisionParameter parameter = new VisionParameter();
					parameter.ParameterName = String.Format("@{0}", sColumnName);
					parameter.DataType = columnInfo.DataType;
					parameter.Size = columnInfo.Size;
					parameter.Value = FormatUtil.GetValueForParameter(val, columnInfo.DataType);
					// Marked nullable only when the column allows nulls and FormatUtil also judges
					// this value nullable for the property's type.
					parameter.Nullable = columnInfo.IsNullable && FormatUtil.IsNullable(columnInfo.PropertyDescriptor.PropertyType, val);
					parameter.ColumnName = sColumnName;
					// Size -1 means a variable-length column with no declared size (see getSize),
					// so the size is taken from the value's own length.
					if (parameter.Size == -1)
						parameter.Size = ValidateParameterSize(parameter);
					parameters.Add(parameter);
				}
			}
			return parameters;
		}

		/// <summary>
		/// The type needs a parameterless constructor. Blob columns are skipped here and keep their
		/// default, to be filled later through LoadBlobValue.
		/// </summary>
		public Object LoadObjectValues(Type type, DataRow drValue) {
			Object objResult = Activator.CreateInstance(type);
			Dictionary<String, ColumnInfo> columns = getTableInfo(type).Columns;
			foreach (ColumnInfo columnInfo in columns.Values) {
				String propertyName = columnInfo.Name;
				object val = null;
				// The row is indexed by the mapped column name, so the DataRow indexer throws if
				// the result set lacks that column.
				if (!isBlobColumn(columnInfo))
					val = drValue[propertyName];
				// Null and DBNull leave the property at its default value.
				if (val != null && val != DBNull.Value) {
					PropertyDescriptor prop = columnInfo.PropertyDescriptor;
					object value;
					if (!columnInfo.IsEnum) {
						value = FormatUtil.ParseValue(prop.PropertyType, val);
					} else {
						// Enum.Parse accepts a member name or a numeric string, so a stored 2
						// becomes "2" and then the member whose value is 2.
						value = Enum.Parse(prop.PropertyType, val.ToString());
					}
					columnInfo.PropertyDescriptor.SetValue(objResult, value);
				}
			}
			return objResult;
		}

		/// <summary>
		/// A null or empty array leaves the property unchanged; an unknown property name throws
		/// from the dictionary indexer.
		/// </summary>
		public void LoadBlobValue(Type type, object obj, String propertyName, byte[] value) {
			if (value == null || value.Length == 0)
				return;

			ColumnInfo columnInfo = getTableInfo(type).Columns[propertyName.ToLower()];
			columnInfo.PropertyDescriptor.SetValue(obj, FormatUtil.ParseValue(columnInfo.PropertyDescriptor.PropertyType, value));
		}

		/// <summary>
		/// Uses the primary-key property, falling back to a property named "id" in any case;
		/// Convert.ToInt32 means the key must be numeric and fit in an int.
		/// </summary>
		public int GetSurrogateKey(object obj) {
			Type type = obj.GetType();
			PropertyDescriptor propertyDescriptor = getTableInfo(type).KeyPropertyDescriptor;
			if (propertyDescriptor == null) {
				propertyDescriptor = getTableInfo(type).Columns.ContainsKey("id")?getTableInfo(type).Columns[ "id"].PropertyDescriptor:null;
				if (propertyDescriptor == null)
					throw new ReflectionOperationException("The class has no primary key column defined");
				}
			return Convert.ToInt32(propertyDescriptor.GetValue(obj));
		}

		/// <summary>
		/// Same lookup as GetSurrogateKey; the descriptor receives a boxed int, so the key property
		/// must accept an int.
		/// </summary>
		public void SetSurrogateKey(Object obj, int idKey) {
			Type type = obj.GetType();

			//Assign the record id
			PropertyDescriptor propertyDescriptor = getTableInfo(type).KeyPropertyDescriptor;
			if (propertyDescriptor == null) {
				propertyDescriptor = getTableInfo(type).Columns.ContainsKey("id") ? getTableInfo(type).Columns["id"].PropertyDescriptor : null;
			}
			if (propertyDescriptor == null) {
				throw new ReflectionOperationException("The class has no primary key column defined");
			}
			else {
				propertyDescriptor.SetValue(obj, idKey);
				
			}
					
		}

		public void ParseWhereFilter(Type type, String filter, CultureInfo culture, out String parsedFilter, out List<VisionJoinInfo> from, ref List<VisionParameter> parameters) {
			// Caller parameters are indexed by name, so two with the same name make Add throw.
			Dictionary<String, VisionParameter> htParameters = new Dictionary<String, VisionParameter>();
			if (parameters != null) {
				foreach (VisionParameter param in parameters) {
					htParameters.Add(param.ParameterName, param);
				}
			}

			AliasCreator aliasCreator = new AliasCreator();
			from = new List<VisionJoinInfo>();
			// The base table always takes the first alias, so from is never empty, even for a
			// blank filter.
			from.Add(new VisionJoinInfo(GetTableName(type), aliasCreator.GetNext()));
			// filter must not be null; a blank filter is returned as given and the parameters list
			// is left untouched.
			if (String.IsNullOrEmpty(filter.TrimEnd())) {
				parsedFilter = filter;
				return;
			}
			ExpressionParser parser = new ExpressionParser();
			parser.Context.AliasProvider = VisionAliasProvider.Instance;
			parser.Context.Culture = culture;
			parser.ParseExpression(filter);

			// Parameter references such as @x go to parseParameterLiteral. Other variables are
			// property paths such as Customer.Name, walked segment by segment. Each association
			// segment adds a join and moves currentType and sMainAlias to the related table, and
			// the last segment gives the column.
			foreach (VariableLiteral variableLiteral in parser.VariableLiterals.Values) {
				String sMainAlias = aliasCreator.GetMainAlias();

				if (variableLiteral is ParameterLiteral) {
					parseParameterLiteral(htParameters, variableLiteral);
				} else {
					Type currentType = type;
					ColumnInfo columnInfo = null;
					foreach (Token tokenPath in variableLiteral.Path) {
						columnInfo = parseTokenPath(tokenPath, from, aliasCreator, ref currentType, ref sMainAlias);
					}
					String columnName = columnInfo.Name;
					variableLiteral.ReplaceToken(sMainAlias + "." + columnName);

					if (columnInfo.DataType == EDataType.DateTime || columnInfo.DataType == EDataType.SmallDateTime) {
						variableLiteral.IsDateType = true;
					}

					//Resuelve las variables que son Literal y las pasa como parámetros
					Literal lit = variableLiteral.GetVariableLiteralValue();
					// An inline constant compared with the column becomes a parameter named after
					// that column; values already starting with '@' and IN lists are kept as they
					// are.
					if (lit != null && !(lit is InClauseLiteral) && lit.Token.GetCharAt(0) != '@') {
						int i = 1;
						String strAlias = "@" + columnName;
						lit.Alias = strAlias;
						VisionParameter p = new VisionParameter(lit.Alias, columnInfo.DataType, columnInfo.Size, lit.IsNull(), lit.Resolve());
						if (p.Size == -1) {
							p.Size = ValidateParameterSize(p);
						}
						// A name clash gets a numeric suffix: if "@Age" is taken, "@Age1" is
						// tried, then "@Age2", since i starts at 1 and grows after each attempt.
						while (htParameters.ContainsKey (lit.Alias)) {
							p.ParameterName = lit.Alias = strAlias + i;
							i++;
						}
						htParameters.Add(lit.Alias, p);
					}
				}
			}
			// The expression text reflects the replaced tokens and literal aliases. The caller's
			// list is then replaced by one holding the remaining caller parameters plus the new
			// ones, without those dropped by parseParameterLiteral.
			parsedFilter = parser.GetExpression(true);

			parameters = new List<VisionParameter>();
			foreach (VisionParameter param in htParameters.Values) {
				parameters.Add(param);
			}
		}

		/// <summary>
		/// A missing property throws even with no aggregate function. With a function, only the
		/// listed numeric and date types pass, and every other type gives false.
		/// </summary>
		public bool ValidateAggregateClause(Type type, EAggregateFunction function, String propertyName) {
			//Validates if the related KEY exists
			propertyName = propertyName.ToLower();

			TableInfo tableInfo = getTableInfo(type);
			if (!tableInfo.Columns.ContainsKey(propertyName))
				throw new ReflectionOperationException(String.Format("Property {0} not found in class {1}", propertyName, type.Name));

			EDataType dataType = tableInfo.Columns[propertyName].DataType;

			if (function == EAggregateFunction.None) {
				return true;
			}

			if (dataType == EDataType.BigInt ||
				dataType == EDataType.SmallDateTime ||
				dataType == EDataType.Real ||
				dataType == EDataType.Int ||
				dataType == EDataType.DateTime ||
				dataType == EDataType.Money ||
				dataType == EDataType.SmallInt ||
				dataType == EDataType.TinyInt)
				return true;

			return false;
		}

		/// <summary>
		/// Size taken from the value: a byte array's length, otherwise the length of ToString. For
		/// example "abc" gives 3 and 12345 gives 5. A null or zero-length value gives 1, so the
		/// size is never 0.
		/// </summary>
		public int ValidateParameterSize(VisionParameter parameter) {			
			   int internalSize = 0;
		     
                if (parameter.Value != null)
                {
                    if (parameter.Value is byte[])
                    {
                        internalSize = ((byte[])parameter.Value).Length;

                    }
                    else
                    {
                        internalSize = parameter.Value.ToString().Length;
                    }
                }

                 internalSize = internalSize == 0 ? 1 : internalSize;
     

            return internalSize;
		}

		#endregion

		#region Reflection Type Utility

		private TableInfo getTableInfo(Type type) {
			TableInfo tableInfo;
			// The first lookup takes only a short lock on the cache. The repeat lookup under the
			// mutex means a type missed by several threads at once is only built by the first to
			// get the lock.
			lock (tablesCache) {
				tablesCache.TryGetValue(type, out tableInfo);
			}
			if (tableInfo != null)
				return tableInfo;

			try {
				mutex.WaitOne();
				tablesCache.TryGetValue(type, out tableInfo);
				if (tableInfo != null) {
					return tableInfo;
				}

				// createTableInfo adds the new entry to the cache itself while the mutex is still
				// held.
				return createTableInfo(type);
			} finally {
				// Released in finally, so a throwing createTableInfo, for example on an unmarked
				// class, does not block later callers.
				mutex.ReleaseMutex();
			}
		}

		private TableInfo createTableInfo(Type type) {
			// Registered before getColumnsInfo reads TypeDescriptor properties for the type, so
			// the descriptors are read only after this registration.
			HyperTypeDescriptionProvider.Add(type);
			
			// Inherited attributes are not searched, so the TableAttribute must be on the type
			// itself. A failure here caches nothing, so the check repeats on each call.
			object[] attributes = type.GetCustomAttributes(typeof(TableAttribute), false);
			if (attributes == null || attributes.Length == 0)
				throw new ReflectionOperationException("Class is not marked for persistence");	//Throws an exception
			
			TableAttribute tableAttribute = attributes[0] as TableAttribute;
			TableInfo tableInfo = new TableInfo();

			tableInfo.Name = tableAttribute.Name;
			tableInfo.Columns = getColumnsInfo(type);
			tableInfo.Associations = getAssociationsInfo(type);

			//Set the table info
			foreach (ColumnInfo columnInfo in tableInfo.Columns.Values) {
				// If several properties are marked as key, the last one enumerated sets Key; the
				// table counts as identity when any key column is database-generated.
				if (columnInfo.IsKey) {
					tableInfo.Key = columnInfo.Name;
					tableInfo.KeyPropertyDescriptor = columnInfo.PropertyDescriptor;
					if (columnInfo.IsAutoGenerated) {
						tableInfo.IsIdentity = true;
					}
				}
				// A GUID column is a Guid property whose lower-cased column name starts with
				// "guid" and ends with the table name, such as GuidOrder for table Order; if
				// several match, the last one wins.
				if (columnInfo.PropertyDescriptor.PropertyType == typeof(Guid) &&
					columnInfo.Name.ToLower().StartsWith("guid") &&
					columnInfo.Name.ToLower().EndsWith(tableInfo.Name.ToLower())) {

					tableInfo.Guid = columnInfo.Name;
					tableInfo.GuidPropertyDescriptor = columnInfo.PropertyDescriptor;
					columnInfo.IsGuid = true;
				}

				if (isBlobColumn(columnInfo)) {
					tableInfo.HasBlobValues = true;
				}
			}

			// For example, table Customer gives "idCustomer". KeyPropertyDescriptor stays null, so
			// the surrogate-key methods fall back to an "id" property.
			if (String.IsNullOrEmpty(tableInfo.Key)) {
				tableInfo.Key = "id" + tableInfo.Name;
			}

			lock (tablesCache) {
				tablesCache.Add(type, tableInfo);
			}
			return tableInfo;
		}

		/// <summary>
		/// Only public properties carrying ColumnAttribute are kept, keyed by lower-cased name, so
		/// two properties differing only in case would make Add throw.
		/// </summary>
		private Dictionary<String, ColumnInfo> getColumnsInfo(Type type) {
			Dictionary<String, ColumnInfo> dtColumnsInfo = new Dictionary<String, ColumnInfo>();
			PropertyInfo[] propertyInfos = type.GetProperties();
			PropertyDescriptorCollection descs = TypeDescriptor.GetProperties(type);
			foreach (PropertyInfo propertyInfo in propertyInfos) {
				ColumnInfo columnInfo = getColumnInfo(propertyInfo);
				if (columnInfo != null) {
					columnInfo.PropertyDescriptor = descs[propertyInfo.Name];
					dtColumnsInfo.Add(propertyInfo.Name.ToLower(), columnInfo);
				}
			}

			return dtColumnsInfo;
		}

		internal ColumnInfo getColumnInfo(PropertyInfo propertyInfo) {
			object[] attributes = propertyInfo.GetCustomAttributes(typeof(ColumnAttribute), false);
			if (attributes == null || attributes.Length == 0)
				return null;

			ColumnAttribute columnInfoAttribute = attributes[0] as ColumnAttribute;
			ColumnInfo columnInfo = new ColumnInfo();

			// An empty or missing attribute name falls back to the property name; data type and
			// size both come from the attribute's DbType string.
			columnInfo.Name = String.IsNullOrEmpty(columnInfoAttribute.Name) ? propertyInfo.Name : columnInfoAttribute.Name;
			columnInfo.DataType = getDataType(propertyInfo, columnInfoAttribute.DbType);
			columnInfo.Size = getSize(propertyInfo, columnInfoAttribute.DbType);
			columnInfo.IsNullable = columnInfoAttribute.CanBeNull;
			columnInfo.IsAutoGenerated = columnInfoAttribute.IsDbGenerated;
			columnInfo.IsKey = columnInfoAttribute.IsPrimaryKey;
			columnInfo.IsEnum = propertyInfo.PropertyType.IsEnum;

			return columnInfo;
		}

		private Dictionary<String, AssociationInfo> getAssociationsInfo(Type type) {
			Dictionary<String, AssociationInfo> dtAssociationsInfo = new Dictionary<String, AssociationInfo>();

			PropertyInfo[] propertyInfos = type.GetProperties();
			foreach (PropertyInfo propertyInfo in propertyInfos) {
				AssociationInfo associationInfo = getAssociationInfo(propertyInfo);
				if (associationInfo != null) {
					dtAssociationsInfo.Add(propertyInfo.Name.ToLower(), associationInfo);
				}
			}
			return dtAssociationsInfo;
		}

		private AssociationInfo getAssociationInfo(PropertyInfo propertyInfo) {
			return null;
		}

		/// <summary>
		/// With no DbType string the type is suggested from the property's CLR type; otherwise it
		/// is parsed from the string.
		/// </summary>
		private EDataType getDataType(PropertyInfo propertyInfo, String sType) {
			if (String.IsNullOrEmpty(sType)) {
				return FormatUtil.SuggestDataType(propertyInfo.PropertyType);
			}

			return FormatUtil.ParseDataType(sType);
		}

		/// <summary>
		/// Fixed-size types get 0. Character, text and binary types get the size FormatUtil.GetSize
		/// reads from the DbType string, or -1 when there is no string or that size is 0 or less,
		/// which later makes ValidateParameterSize size the parameter from its value.
		/// </summary>
		private int getSize(PropertyInfo propertyInfo, String sType) {
			EDataType dataType = getDataType(propertyInfo, sType);
			if (dataType == EDataType.Char
				|| dataType == EDataType.Text
				|| dataType == EDataType.NChar
				|| dataType == EDataType.NText
				|| dataType == EDataType.NVarChar
				|| dataType == EDataType.VarChar
				|| dataType == EDataType.Image
				|| dataType == EDataType.VarBinary
				|| dataType == EDataType.Binary
				) {
				if (!String.IsNullOrEmpty(sType)) {
					int i = FormatUtil.GetSize(sType);
					return i <= 0 ? -1 : i;
				}
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Same rules as the PropertyInfo overloads, for callers that only have a value type.
		/// </summary>
		internal EDataType getDataType(Type valueType, String sType) {
			if (String.IsNullOrEmpty(sType)) {
				return FormatUtil.SuggestDataType(valueType);
			}

			return FormatUtil.ParseDataType(sType);
		}

		internal int getSize(Type valueType, String sType) {
			EDataType dataType = getDataType(valueType, sType);
			if (dataType == EDataType.Char
				|| dataType == EDataType.Text
				|| dataType == EDataType.NChar
				|| dataType == EDataType.NText
				|| dataType == EDataType.NVarChar
				|| dataType == EDataType.VarChar
				|| dataType == EDataType.Image
				|| dataType == EDataType.VarBinary
				|| dataType == EDataType.Binary
				) {
				if (!String.IsNullOrEmpty(sType)) {
					int i = FormatUtil.GetSize(sType);
					return i <= 0 ? -1 : i;
				}
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// The one test for blob columns, shared by column lists, row loading, HasBlobValues and
		/// GetBlobProperties.
		/// </summary>
		private bool isBlobColumn(ColumnInfo columnInfo) {
			return columnInfo.IsBlob;
		}

		#endregion

		#region ParseWhereFilter Helper Methods

		/// <summary>
		/// When a referenced caller parameter is nullable, its place in the parent operator becomes
		/// a literal null and the parameter is dropped, so it is not sent. Names not among the
		/// caller parameters are left as they are. The parent is expected to be a BinaryOperator or
		/// a UnaryOperator.
		/// </summary>
		private void parseParameterLiteral(Dictionary<String, VisionParameter> htParameters, VariableLiteral variable) {
			String parameterLiteralName = variable.Token.ToString();
			VisionParameter parameterLiteral;
			htParameters.TryGetValue(parameterLiteralName, out parameterLiteral);
			if (parameterLiteral != null && parameterLiteral.Nullable) {
				//Hay que cambiar el parámetro por un NullLiteral
				if (variable.Parent is BinaryOperator) {
					bool bLeft = (variable.Parent as BinaryOperator).LeftOperand == variable;
					if (bLeft)
						(variable.Parent as BinaryOperator).LeftOperand = new NullLiteral(new Token("null"));
					else
						(variable.Parent as BinaryOperator).RightOperand = new NullLiteral(new Token("null"));
				} else {
					(variable.Parent as UnaryOperator).SingleOperand = new NullLiteral(new Token("null"));
				}
				htParameters.Remove(parameterLiteralName);
			}
		}

		/// <summary>
		/// Resolves one path segment against currentType. A column is returned with the alias
		/// unchanged. An association adds a join and advances currentType and sAlias, returning
		/// null for that step. Anything else throws.
		/// </summary>
		private ColumnInfo parseTokenPath(Token tokenPath, List<VisionJoinInfo> from, AliasCreator aliasCreator, ref Type currentType, ref String sAlias) {
			ColumnInfo columnInfo = null;
			string sTokenPath = tokenPath.ToString().ToLower();
			TableInfo tableInfo = getTableInfo(currentType);
			if (tableInfo.Columns.ContainsKey(sTokenPath)) {
				columnInfo = tableInfo.Columns[sTokenPath];
			} else if (tableInfo.Associations.ContainsKey(sTokenPath)) {
				AssociationInfo associationInfo = tableInfo.Associations[sTokenPath];
				TableInfo relatedTableInfo = getTableInfo(associationInfo.RelatedClass);

				// With no TableKey, the related class's key property name, lower-cased, is stored
				// on the association and reused on later calls.
				if (String.IsNullOrEmpty(associationInfo.TableKey)) { //Assumes that the name of the column in the other table is the same than the relatedKey of the associationInfo
					associationInfo.TableKey = relatedTableInfo.KeyPropertyDescriptor.Name.ToLower();
				}

				if (!tableInfo.Columns.ContainsKey(associationInfo.TableKey.ToLower())) {
					throw new ReflectionOperationException(String.Format("Association Key '{0}' not found in Class {1}", associationInfo.TableKey, currentType.FullName));
				}

				if (!relatedTableInfo.Columns.ContainsKey(associationInfo.RelatedKey.ToLower())) {
					throw new ReflectionOperationException(String.Format("Association Key '{0}' not found in Class {1}", associationInfo.RelatedKey, associationInfo.RelatedClass.FullName));
				}

				VisionJoinInfo joinInfo = new VisionJoinInfo();
				joinInfo.TableName = tableInfo.Name;
				joinInfo.ThisKey = tableInfo.Columns[associationInfo.TableKey].Name;
				joinInfo.Alias = sAlias;
				joinInfo.OtherTableName = relatedTableInfo.Name;
				joinInfo.OtherKey = relatedTableInfo.Columns[associationInfo.RelatedKey].Name;
				joinInfo.OtherAlias = aliasCreator.GetNext();

				// A join already in from is not added again, as judged by VisionJoinInfo's own
				// equality.
				if (!from.Contains(joinInfo)) {
					from.Add(joinInfo);
				}

				currentType = associationInfo.RelatedClass;
				// The latest alias becomes current, so the next segment or the final column is
				// qualified with the joined table's alias.
				sAlias = aliasCreator.GetLast();
			} else {
				throw new ReflectionOperationException(String.Format("Property '{0}' not found in Class {1}", sTokenPath, currentType.FullName));
			}
			return columnInfo;
		}

		#endregion
	}
}
