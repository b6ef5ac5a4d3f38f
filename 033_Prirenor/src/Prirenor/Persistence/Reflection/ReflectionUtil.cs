/*
 * Builds and caches per-type mapping metadata from the System.Data.Linq.Mapping Table, Column and
 * Association attributes, then uses it to produce SQL column lists, parameter lists and loaded
 * objects. Every public method goes through getTableInfo, which returns the cached TableInfo or,
 * under a process-wide mutex, has createTableInfo build it from columns and associations and
 * derive the key, row guid, identity and blob flags. Column dictionaries are keyed by property
 * name in lower case, so lookups by property name ignore case, while the generated SQL uses each
 * column's mapped name. ParseWhereFilter runs a filter through the expression parser, turns dotted
 * property paths into aliased joins, and lifts inline literals into named parameters. A single
 * instance is created by the static constructor and reached through Instance.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Prirenor.Persistence.Exceptions;
using Prirenor.Expression;
using Prirenor.Expression.Tokens;
using Prirenor.Expression.Elements;
using Prirenor.Expression.Elements.Literals;
using Prirenor.DA.Defs;
using Prirenor.Persistence.Format;
using System.Text;
using Prirenor.Persistence.Parameter;
using Prirenor.Persistence.Join;
using System.Data.Linq.Mapping;
using System.Reflection;
using System.Linq;
using System.Globalization;
using Prirenor.Persistence.Mapping;

namespace Prirenor.Persistence.Reflection
{
    public class ReflectionUtil
    {
        #region Fields

        private static ReflectionUtil instance = null;
        /// <summary>
        /// Column metadata per type, keyed by lower-cased property name. It has no lock of its own
        /// and is only reached from createTableInfo, which runs under the mutex.
        /// </summary>
        private Dictionary<Type, Dictionary<string, ColumnInfo>> columnsinfo = new Dictionary<Type, Dictionary<string, ColumnInfo>>();
        /// <summary>
        /// Finished TableInfo per type. Each read and the one add per type lock this dictionary.
        /// </summary>
        private Dictionary<Type, TableInfo> tablesCache = new Dictionary<Type, TableInfo>();
        /// <summary>
        /// One process-wide lock guards creation of cache entries. Reads and adds also lock the
        /// cache dictionary briefly, and an entry must be complete before it is added.
        /// </summary>
        protected static System.Threading.Mutex mutex = new System.Threading.Mutex();

        #endregion Fields

        #region Singleton methods

        private ReflectionUtil()
        {
        }

        public static ReflectionUtil Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Runs before any member of the class is first used, so Instance is never null.
        /// </summary>
        static ReflectionUtil()
        {
            instance = new ReflectionUtil();
        }

        #endregion Singleton methods

        #region Public methods

        public string GetTableName(Type type)
        {
            return this.getTableInfo(type).Name;
        }

        /// <summary>
        /// Takes a property name, matched regardless of case, and returns its mapped column name.
        /// For example, a property CustomerId with Column(Name="id_customer") yields "id_customer".
        /// The exception message shows the lower-cased name.
        /// </summary>
        public string GetColumnName(Type type, string propertyName)
        {
            propertyName = propertyName.ToLower();
            TableInfo tableInfo = this.getTableInfo(type);

            if (!tableInfo.Columns.ContainsKey(propertyName))
                throw new ReflectionOperationException(String.Format("Property {0} not found in class {1}", propertyName, type.Name));

            return tableInfo.Columns[propertyName].Name;
        }

        /// <summary>
        /// True when a primary-key property is marked IsDbGenerated.
        /// </summary>
        public bool IsIdentity(Type type)
        {
            return this.getTableInfo(type).IsIdentity;
        }

        public bool HasBlobValues(Type type)
        {
            return this.getTableInfo(type).HasBlobValues;
        }

        /// <summary>
        /// Returns the primary key column name, or "id" followed by the table name when no property
        /// is marked as the primary key.
        /// </summary>
        public string GetKeyColumn(Type type)
        {
            return this.getTableInfo(type).Key;
        }

        /// <summary>
        /// Prefers the column detected as the row guid in createTableInfo, and otherwise uses the
        /// key column when that column is Guid-typed.
        /// </summary>
        public string GetGuidColumn(Type type)
        {
            string sGuidColummn = this.getTableInfo(type).Guid;
            if (sGuidColummn == null)
            {
                string sKeyColumn = this.GetKeyColumn(type);
                // Keys are looked up by column name lower-cased, so this only succeeds when the
                // key column name matches its property name ignoring case. The fallback "id"+table
                // name has no entry, and the result is then null.
                ColumnInfo keyColumnInfo;
                if (this.getTableInfo(type).Columns.TryGetValue(sKeyColumn.ToLower(), out keyColumnInfo) && keyColumnInfo.DataType == EDataType.Guid)
                {
                    sGuidColummn = sKeyColumn;
                }
            }

            return sGuidColummn;
        }

        /// <summary>
        /// Includes the key column and blob columns.
        /// </summary>
        public string GetAllColumns(Type type)
        {
            return this.GetAllColumns(type, false, true);
        }

        public string GetAllColumns(Type type, bool bIgnoreKeyColumn)
        {
            return this.GetAllColumns(type, bIgnoreKeyColumn, true);
        }

        /// <summary>
        /// An empty array yields "*". Each name is looked up as a lower-cased property name, so an
        /// unknown name raises KeyNotFoundException from the dictionary.
        /// </summary>
        public string GetColumnsList(Type type, string[] propertyNames)
        {
            if (propertyNames.Length == 0)
                return "*";

            StringBuilder sbProperties = new StringBuilder();
            Dictionary<string, ColumnInfo> columns = this.getTableInfo(type).Columns;
            foreach (string propertyName in propertyNames)
            {
                ColumnInfo columnInfo = columns[propertyName.ToLower()];
                sbProperties.AppendFormat("{0}, ", columnInfo.Name);
            }
            // Removes only the comma of the trailing ", ". For properties Id and Name mapped to id
            // and name, the result is "id, name " with a trailing space.
            sbProperties.Remove(sbProperties.Length - 2, 1);
            return sbProperties.ToString();
        }

        /// <summary>
        /// Walks the columns in dictionary order, skipping the key when asked and blob columns when
        /// they are excluded. With blobs included, it filters exactly as GetParameterNames does
        /// over the same dictionary. If nothing is left, it returns "" when the key was skipped and
        /// "*" otherwise.
        /// </summary>
        public string GetAllColumns(Type type, bool bIgnoreKeyColumn, bool bIncludeBlobColumns)
        {
            StringBuilder sbProperties = new StringBuilder();
            foreach (ColumnInfo columnInfo in this.getTableInfo(type).Columns.Values)
            {
                if (columnInfo.IsKey && bIgnoreKeyColumn)
                    continue;

                if (!isBlobColumn(columnInfo) || bIncludeBlobColumns)
                {
                    sbProperties.AppendFormat("{0}, ", columnInfo.Name);
                }   
            }
            if (sbProperties.Length == 0)
            {
                if (bIgnoreKeyColumn)
                    return "";
                else
                    return "*";
            }

            sbProperties.Remove(sbProperties.Length - 2, 1);
            return sbProperties.ToString();
        }

        /// <summary>
        /// Yields property names, not column names. Being an iterator, it runs nothing,
        /// getTableInfo included, until the result is first enumerated.
        /// </summary>
        public IEnumerable<string> GetBlobProperties(Type type)
        {
            Dictionary<string, ColumnInfo> columns = this.getTableInfo(type).Columns;
            foreach (ColumnInfo columnInfo in columns.Values)
            {
                if (isBlobColumn(columnInfo))
                {
                    yield return columnInfo.PropertyDescriptor.Name;
                }
            }
        }

        /// <summary>
        /// Builds "@" plus each column name, the same names that GetParameters gives its
        /// parameters. An empty result returns "".
        /// </summary>
        public string GetParameterNames(Type type, bool bIgnoreKeyColumn)
        {
            StringBuilder sbParameters = new StringBuilder();
            foreach (ColumnInfo columnInfo in this.getTableInfo(type).Columns.Values)
            {
                if (columnInfo.IsKey && bIgnoreKeyColumn)
                    continue;

                sbParameters.AppendFormat("@{0}, ", columnInfo.Name);
            }
            if (sbParameters.Length == 0)
            {
                return "";
            }

            sbParameters.Remove(sbParameters.Length - 2, 1);
            return sbParameters.ToString();
        }

        public string GetParameterNamesForUpdate(Type type, bool bIgnoreKeyColumn)
        {
            StringBuilder sbParameters = new StringBuilder();
            foreach (ColumnInfo columnInfo in this.getTableInfo(type).Columns.Values)
            {
                // && binds tighter than ||, so the row guid column is skipped in every case and
                // the key only when bIgnoreKeyColumn is true. For columns id and name with the key
                // kept, the result is "id = @id, name = @name " .
                if (columnInfo.IsKey && bIgnoreKeyColumn || columnInfo.IsGuid)
                    continue;

                sbParameters.AppendFormat("{0} = @{0}, ", columnInfo.Name);
            }

            if (sbParameters.Length == 0)
            {
                return "";
            }
            sbParameters.Remove(sbParameters.Length - 2, 1);
            return sbParameters.ToString();
        }

        public List<VisionParameter> GetParameters(Type type, object obj, bool bIgnoreKeyColumn)
        {
            return this.GetParameters(type, obj, bIgnoreKeyColumn, false);
        }

        /// <summary>
        /// Builds one parameter per mapped column in dictionary order, reading each value from obj
        /// through its property descriptor.
        /// </summary>
        public List<VisionParameter> GetParameters(Type type, object obj, bool bIgnoreKeyColumn, bool bIgnoreGuidGolumn)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            foreach (ColumnInfo columnInfo in this.getTableInfo(type).Columns.Values)
            {
                if (columnInfo.IsKey && bIgnoreKeyColumn)
                    continue;

                string columnName = columnInfo.Name;
                object value = columnInfo.PropertyDescriptor.GetValue(obj);
                if (columnInfo.IsGuid)
                {
                    if (bIgnoreGuidGolumn)
                        continue;

                    // An empty Guid in the row guid column is replaced by a new Guid in the
                    // parameter only. The object's property keeps Guid.Empty.
                    if (value is Guid && ((Guid)value).Equals(Guid.Empty))
                    {
                        value = Guid.NewGuid();
                    }
                }
                VisionParameter parameter = new VisionParameter();
                parameter.ParameterName = String.Format("@{0}", columnName);

                parameter.DataType = columnInfo.DataType;
                parameter.Size = columnInfo.Size;
                parameter.Value = FormatUtil.GetValueForParameter(value, columnInfo.DataType);
                // Marked nullable only when the column allows nulls and FormatUtil.IsNullable
                // accepts this property type and value.
                parameter.Nullable = columnInfo.IsNullable && FormatUtil.IsNullable(columnInfo.PropertyDescriptor.PropertyType, value);
                parameter.ColumnName = columnName;
                // Size -1 means a variable-length column with no declared size, so the value's
                // length is used instead. For example, "abc" gives 3 and null gives 1.
                if (parameter.Size == -1)
                    parameter.Size = this.ValidateParameterSize(parameter);
                parameters.Add(parameter);
            }
            return parameters;
        }

        /// <summary>
        /// Creates the object with its parameterless constructor, then matches each mapped column
        /// to the DataRow column of the same name, ignoring case. Blob columns are left unset here
        /// and are filled afterwards by LoadBlobValue. Null or DBNull values leave the property at
        /// its default.
        /// </summary>
        public object LoadObjectValues(Type type, DataRow drValue)
        {
            object obj = Activator.CreateInstance(type);
            foreach (ColumnInfo columnInfo in this.getTableInfo(type).Columns.Values)
            {
                string columnName = columnInfo.Name;
                string sColumnName = (from DataColumn c in drValue.Table.Columns
                                      where String.Compare(c.ColumnName, columnName, StringComparison.OrdinalIgnoreCase) == 0
                                      select c.ColumnName).FirstOrDefault();

                object value = null;
                if (!isBlobColumn(columnInfo))
                {
                    value = drValue[sColumnName];
                }
                if (value != null && value != System.DBNull.Value)
                {
                    PropertyDescriptor pd = columnInfo.PropertyDescriptor;

                    object objValue;
                    if (!columnInfo.IsEnum)
                        objValue = FormatUtil.ParseValue(pd.PropertyType, value);
                    else
                        objValue = Enum.Parse(pd.PropertyType, value.ToString());
                    columnInfo.PropertyDescriptor.SetValue(obj, objValue);
                }
            }
            return obj;
        }

        /// <summary>
        /// A null or empty array leaves the property unchanged. The property is found by its name,
        /// ignoring case.
        /// </summary>
        public void LoadBlobValue(Type type, object obj, string propertyName, byte[] value)
        {
            if (value == null || value.Length == 0)
                return;

            ColumnInfo columnInfo = this.getTableInfo(type).Columns[propertyName.ToLower()];
            columnInfo.PropertyDescriptor.SetValue(obj, FormatUtil.ParseValue(columnInfo.PropertyDescriptor.PropertyType, value));
        }

        public object GetSurrogateKey(object obj)
        {
            return GetKeyPropertyDescriptor(obj.GetType()).GetValue(obj);
        }

        public void SetSurrogateKey(object obj, object idKey)
        {
            GetKeyPropertyDescriptor(obj.GetType()).SetValue(obj, idKey);
        }

        /// <summary>
        /// Uses the property marked as primary key, then a property named id in any case, and
        /// throws when neither exists.
        /// </summary>
        private PropertyDescriptor GetKeyPropertyDescriptor(Type type)
        {
            TableInfo tableInfo = this.getTableInfo(type);
            PropertyDescriptor keyPropertyDescriptor = tableInfo.KeyPropertyDescriptor;

            if (keyPropertyDescriptor == null)
            {
                keyPropertyDescriptor = tableInfo.Columns.ContainsKey("id") ? tableInfo.Columns["id"].PropertyDescriptor : null;
                if (keyPropertyDescriptor == null)
                    throw new ReflectionOperationException("The class has no primary key column defined");
            }

            return keyPropertyDescriptor;
        }

        /// <summary>
        /// Rewrites a property-based filter into SQL over aliased tables. It outputs the rewritten
        /// filter, a FROM list that starts with the root table and its first alias, and the merged
        /// parameter list. Caller parameters are keyed by name, so two with the same name make
        /// Dictionary.Add throw.
        /// </summary>
        public void ParseWhereFilter(Type type, string filter, CultureInfo culture, out string parsedFilter, out List<VisionJoinInfo> from, ref List<VisionParameter> parameters)
        {
            Dictionary<string, VisionParameter> htParameters = new Dictionary<string, VisionParameter>();
            if (parameters != null)
            {
                foreach (VisionParameter parameter in parameters)
                {
                    htParameters.Add(parameter.ParameterName, parameter);
                }
            }

            AliasCreator aliasCreator = new AliasCreator();
            from = new List<VisionJoinInfo>();
            from.Add(new VisionJoinInfo(this.GetTableName(type), aliasCreator.GetNext()));
            // Returns before parameters is rebuilt, so for an empty or whitespace filter the
            // caller's list comes back unchanged and from holds only the root table.
            if (String.IsNullOrEmpty(filter.TrimEnd()))
            {
                parsedFilter = filter;
                return;
            }

            ExpressionParser parser = new ExpressionParser();
            parser.Context.AliasProvider = VisionAliasProvider.Instance;
            parser.Context.Culture = culture;
            parser.ParseExpression(filter, false);

            foreach (VariableLiteral variable in parser.VariableLiterals.Values)
            {
                // Each variable path starts from the root table's alias. parseTokenPath moves
                // sAlias along as it follows associations.
                string sAlias = aliasCreator.GetMainAlias();
                if (variable is ParameterLiteral)
                {
                    parseParameterLiteral(htParameters, variable);
                }
                else
                {
                    Type currentType = type;
                    ColumnInfo columnInfo = null;

                    // For a path such as Customer.Name, the first token adds the join to the
                    // customer table and the second resolves the Name column. Only the last
                    // token's ColumnInfo is kept.
                    foreach (Token tokenPath in variable.Path)
                    {
                        columnInfo = this.parseTokenPath(tokenPath, from, aliasCreator, ref currentType, ref sAlias);
                    }

                    string name = columnInfo.Name;
                    // The property path is replaced by the table alias and mapped column name, for
                    // example "<alias>.name".
                    variable.ReplaceToken(sAlias + "." + name);

                    if ((columnInfo.DataType == EDataType.SmallDateTime) || (columnInfo.DataType == EDataType.DateTime))
                        variable.IsDateType = true;

                    Literal literal = variable.GetVariableLiteralValue();
                    // Only a plain value compared with this column is lifted into a parameter. IN
                    // lists and values that are already "@" placeholders are left in the text.
                    if ((literal != null) && ((literal is InClauseLiteral) == false)  && literal.Token.GetCharAt(0) != '@')
                    {
                        int iSequence = 1;
                        string parameterBaseName = "@" + name;
                        literal.Alias = parameterBaseName;

                        VisionParameter parameter = new VisionParameter(literal.Alias, columnInfo.DataType, columnInfo.Size, literal.IsNull(), literal.Resolve());
                        if (parameter.Size == -1)
                            parameter.Size = this.ValidateParameterSize(parameter);

                        // Numbers the name until it is unique. If "@price" is taken, it tries
                        // "@price1", then "@price2", and so on.
                        while (htParameters.ContainsKey(literal.Alias))
                        {
                            parameter.ParameterName = literal.Alias = parameterBaseName + iSequence.ToString();
                            iSequence++;
                        }

                        htParameters.Add(literal.Alias, parameter);
                    }
                }
            }

            parsedFilter = parser.GetExpression(true);

            // Replaces the caller's list object with a new list. It holds the caller parameters
            // not dropped as null, plus one parameter per lifted literal.
            parameters = new List<VisionParameter>();
            foreach (VisionParameter parameter in htParameters.Values)
            {
                parameters.Add(parameter);
            }
        }

        /// <summary>
        /// Throws for an unknown property before checking the function. Count is accepted for any
        /// type, and every other function only for the numeric and date types listed.
        /// </summary>
        public bool ValidateAggregateClause(Type type, EAggregateFunction function, string propertyName)
        {
            propertyName = propertyName.ToLower();
            TableInfo tableInfo = this.getTableInfo(type);

            if (!tableInfo.Columns.ContainsKey(propertyName))
                throw new ReflectionOperationException(String.Format("Property {0} not found in class {1}", propertyName, type.Name));
            EDataType dataType = tableInfo.Columns[propertyName].DataType;

            if (function == EAggregateFunction.Count)
                return true;

            switch (dataType)
            {
                case EDataType.Decimal:
                case EDataType.SmallDateTime:
                case EDataType.Float:
                case EDataType.Int:
                case EDataType.Money:
                case EDataType.BigInt:
                case EDataType.DateTime:
                case EDataType.SmallInt:
                case EDataType.TinyInt:
                case EDataType.Real:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the array length for byte arrays and the ToString length for everything else, so
        /// numbers and dates depend on the current culture's formatting. For example, 12345 gives
        /// 5. A null value or a length of 0 gives 1.
        /// </summary>
        public int ValidateParameterSize(VisionParameter parameter)
        {
            int size = 0;
            if (parameter.Value != null)
            {
                if (parameter.Value is byte[])
                    size = ((byte[])parameter.Value).Length;
                else
                    size = parameter.Value.ToString().Length;
            }
            size = size == 0 ? 1 : size;
            return size;
        }

        public EDataType GetKeyDataType(object obj)
        {
            return FormatUtil.SuggestDataType(GetKeyPropertyDescriptor(obj.GetType()).PropertyType);
        }

        /// <summary>
        /// For Int and BigInt, zero or negative counts as empty. For Guid, Guid.Empty counts as
        /// empty, and for VarChar an empty string. Any other suggested type throws.
        /// </summary>
        public bool IsEmptykeyValue(object keyValue)
        {
            EDataType keyDataType = FormatUtil.SuggestDataType(keyValue.GetType());

            switch (keyDataType)
            {
                case EDataType.Int:
                    if (Convert.ToInt32(keyValue) <= 0)
                        return true;
                    else
                        return false;
                case EDataType.Guid:
                    if (((Guid)keyValue).Equals(Guid.Empty))
                        return true;
                    else
                        return false;
                case EDataType.VarChar:
                    if (((string)keyValue).Length <= 0)
                        return true;
                    else
                        return false;
                case EDataType.BigInt:
                    if (Convert.ToInt64(keyValue) <= 0)
                        return true;
                    else
                        return false;
                default:
                    throw new Exception("Unsupported Key DataType: " + keyDataType.ToString());
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Checks the cache under a short dictionary lock, then takes the mutex and checks again,
        /// so only one thread builds a given entry. If createTableInfo throws, nothing is cached
        /// and the next call tries again.
        /// </summary>
        public TableInfo getTableInfo(Type type)
        {
            TableInfo tableInfo = null;
            //Try read from memory cache
            lock (this.tablesCache)
            {
                this.tablesCache.TryGetValue(type, out tableInfo);
            }

            if (tableInfo != null)
                return tableInfo;
            
            try
            {
                mutex.WaitOne();

                //Double check cache (other thread could be use this bucle all time until the first thread creates the tablecache)
                this.tablesCache.TryGetValue(type, out tableInfo);

                if (tableInfo != null)
                    return tableInfo;

                return this.createTableInfo(type);
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }
        
        private TableInfo createTableInfo(Type type)
        {
            // Runs before getColumnsInfo asks TypeDescriptor for this type's property descriptors.
            HyperTypeDescriptionProvider.Add(type);

            object[] attrs = type.GetCustomAttributes(typeof(TableAttribute), false);
            // Inheritance is not searched, so a Table attribute only on a base class does not
            // count.
            if (attrs == null || attrs.Length == 0)
                throw new ReflectionOperationException("Class is not marked for persistence");

            TableAttribute tableAttr = attrs[0] as TableAttribute;

            TableInfo tableInfo = new TableInfo();
            tableInfo.Name = tableAttr.Name;
            tableInfo.Columns = this.getColumnsInfo(type);
            tableInfo.Associations = this.getAssociationsInfo(type);

            foreach (ColumnInfo columnInfo in tableInfo.Columns.Values)
            {
                // With several primary-key properties, the last one walked sets Key. IsIdentity
                // becomes true if any key column is IsDbGenerated.
                if (columnInfo.IsKey)
                {
                    tableInfo.Key = columnInfo.Name;
                    tableInfo.KeyPropertyDescriptor = columnInfo.PropertyDescriptor;

                    if (columnInfo.IsAutoGenerated)
                        tableInfo.IsIdentity = true;
                }
                // A Guid property counts as the row guid when its name starts with "guid" and ends
                // with the table name, ignoring case. It also counts when its name after the first
                // 4 characters equals the table name after the first 5. For example column
                // "GuidOrder" matches table "tblx_Order".
                if ((columnInfo.PropertyDescriptor.PropertyType == typeof(Guid)) && (columnInfo.Name.ToLower().StartsWith("guid")))
                {
                    if ((columnInfo.Name.ToLower().EndsWith(tableInfo.Name.ToLower())) || ((tableInfo.Name.Length > 5) && (columnInfo.Name.Substring(4).ToLower() == tableInfo.Name.Substring(5).ToLower())))
                    {
                        tableInfo.Guid = columnInfo.Name;
                        tableInfo.GuidPropertyDescriptor = columnInfo.PropertyDescriptor;
                        columnInfo.IsGuid = true;
                    }
                }
                if (isBlobColumn(columnInfo))
                {
                    tableInfo.HasBlobValues = true;
                }
            }

            // With no primary-key property, table Order gets "idOrder". KeyPropertyDescriptor
            // stays null, so GetKeyPropertyDescriptor falls back to a property named id.
            if (String.IsNullOrEmpty(tableInfo.Key))
            {
                tableInfo.Key = "id" + tableInfo.Name;
            }

            // The entry is added only once fully built, so readers on the lock-only fast path
            // never see a partial TableInfo.
            lock (this.tablesCache)
            {
                this.tablesCache.Add(type, tableInfo);
            }
            return tableInfo;
        }

        /// <summary>
        /// Scans public properties only and skips those without a Column attribute. Two properties
        /// whose names differ only in case make Add throw.
        /// </summary>
        private Dictionary<string, ColumnInfo> getColumnsInfo(Type type)
        {
            if (this.columnsinfo.ContainsKey(type))
                return this.columnsinfo[type];

            Dictionary<string, ColumnInfo> dicFieldInfo = new Dictionary<string, ColumnInfo>();

            PropertyInfo[] piInfo = type.GetProperties();
            PropertyDescriptorCollection pdInfo = TypeDescriptor.GetProperties(type);
            foreach (PropertyInfo pi in piInfo)
            {
                ColumnInfo columnInfo = this.getColumnInfo (pi);
                if (columnInfo != null)
                {
                    // Stores the TypeDescriptor descriptor with the same property name. All later
                    // reads and writes of values go through this descriptor.
                    columnInfo.PropertyDescriptor = pdInfo[pi.Name];
                    dicFieldInfo.Add(pi.Name.ToLower(), columnInfo);
                }
            }

            this.columnsinfo.Add(type, dicFieldInfo);
            return dicFieldInfo;
        }

        /// <summary>
        /// The column name defaults to the property name when the attribute gives none. The data
        /// type and size come from DbType when it is set, otherwise from the property type.
        /// </summary>
        private ColumnInfo getColumnInfo(PropertyInfo propertyInfo)
        {
            object[] attrs = propertyInfo.GetCustomAttributes(typeof(ColumnAttribute), false);
            if (attrs == null || attrs.Length == 0)
                return null;

            ColumnAttribute colAttr = attrs[0] as ColumnAttribute;
            ColumnInfo fieldInfo = new ColumnInfo()
            {
                Name = String.IsNullOrEmpty(colAttr.Name) ? propertyInfo.Name : colAttr.Name,
                DataType = getDataType(propertyInfo, colAttr.DbType),
                Size = this.getSize(propertyInfo, colAttr.DbType),
                IsNullable = colAttr.CanBeNull,
                IsAutoGenerated = colAttr.IsDbGenerated,
                IsKey = colAttr.IsPrimaryKey,
                IsEnum = propertyInfo.PropertyType.IsEnum
            };

            return fieldInfo;
        }

        private Dictionary<string, AssociationInfo> getAssociationsInfo(Type type)
        {
            Dictionary<string, AssociationInfo> htAssociationInfo = new Dictionary<string, AssociationInfo>();

            PropertyInfo[] piInfo = type.GetProperties();
            foreach (PropertyInfo pi in piInfo)
            {
                AssociationInfo associationInfo = getAssociationInfo(pi);
                if (associationInfo != null)
                {
                    htAssociationInfo.Add(pi.Name.ToLower(), associationInfo);
                }
            }

            return htAssociationInfo;
        }

        /// <summary>
        /// For a List&lt;T&gt; property, the related class is T. For any other property type,
        /// including other collections, it is the property type itself. A missing ThisKey is stored
        /// as "" and filled later in parseTokenPath.
        /// </summary>
        private static AssociationInfo getAssociationInfo(PropertyInfo propertyInfo)
        {
            object[] attrs = propertyInfo.GetCustomAttributes(typeof(AssociationAttribute), false);
            if (attrs == null || attrs.Length == 0)
                return null;

            AssociationAttribute assAttr = attrs[0] as AssociationAttribute;
            AssociationInfo associationInfo = new AssociationInfo();

            bool bIsCollection = (propertyInfo.PropertyType.IsGenericType) && (propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(List<>));

            associationInfo.Name = propertyInfo.Name;
            associationInfo.RelatedClass = propertyInfo.PropertyType;
            associationInfo.RelatedKey = assAttr.OtherKey.ToLower();
            associationInfo.TableKey = assAttr.ThisKey != null ? assAttr.ThisKey.ToLower() : "";
            

            if (bIsCollection)
            {
                Type[] genericArguments = propertyInfo.PropertyType.GetGenericArguments();
                if (genericArguments.Length > 0)
                {
                    associationInfo.RelatedClass = genericArguments[0];
                }
            }
            
            return associationInfo;
        }

        private static EDataType getDataType(PropertyInfo propertyInfo, string sType)
        {
            if (String.IsNullOrEmpty(sType))
            {
                EDataType suggestedDataType = FormatUtil.SuggestDataType(propertyInfo.PropertyType);
                return suggestedDataType;
            }
            else
                return FormatUtil.ParseDataType(sType);
        }

        /// <summary>
        /// Variable-length types get the size FormatUtil.GetSize reads from the DbType string, or
        /// -1 when none is declared or it is not positive. Other types get 0. The -1 is later
        /// replaced by the value's length in GetParameters and ParseWhereFilter.
        /// </summary>
        private int getSize(PropertyInfo propertyInfo, string sType)
        {
            EDataType mappedDataType = getDataType(propertyInfo, sType);

            switch (mappedDataType)
            {
                
                case EDataType.VarChar:
                case EDataType.VarBinary:
                case EDataType.Text:
                case EDataType.Image:
                case EDataType.Binary:
                case EDataType.Char:
                    if (!String.IsNullOrEmpty(sType))
                    {
                        int intSize = FormatUtil.GetSize(sType);
                        if (intSize > 0)
                        {
                            return intSize;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        return -1;
                    }

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only VarBinary and Binary count as blobs. Image and Text columns are read and written inline.
        /// </summary>
        private static bool isBlobColumn(ColumnInfo columnInfo)
        {
            return (columnInfo.DataType == EDataType.VarBinary || columnInfo.DataType == EDataType.Binary);
        }

        /// <summary>
        /// Looks up the caller parameter whose name equals the placeholder text. If it is marked
        /// Nullable, the placeholder is replaced in its parent operator by a null literal and the
        /// parameter is removed, so it is not passed on. Unknown or non-nullable parameters are
        /// left as they are.
        /// </summary>
        private static void parseParameterLiteral(Dictionary<string, VisionParameter> htParameters, VariableLiteral variable)
        {
            string tokenContent = variable.Token.ToString();
			VisionParameter parameter;
			htParameters.TryGetValue(tokenContent, out parameter);

            //Ajuste para tener parámetros nulos en el QueryBase
            if(parameter != null && parameter.Nullable)
            {
                if (variable.Parent is BinaryOperator)
                {            
                    if ((variable.Parent as BinaryOperator).LeftOperand == variable)
                        (variable.Parent as BinaryOperator).LeftOperand = new NullLiteral(new Token("null"));
                    else
                        (variable.Parent as BinaryOperator).RightOperand = new NullLiteral(new Token("null"));
                }
                else
                {
                    (variable.Parent as UnaryOperator).SingleOperand = new NullLiteral(new Token("null"));
                }
                
				htParameters.Remove(tokenContent);
            }
        }

        /// <summary>
        /// A column token returns its ColumnInfo and leaves currentType and sAlias alone. An
        /// association token adds a join, moves currentType and sAlias to the related table, and
        /// returns null.
        /// </summary>
        private ColumnInfo parseTokenPath(Token tokenPath, List<VisionJoinInfo> from, AliasCreator aliasCreator, ref Type currentType, ref string sAlias)
        {
            ColumnInfo columnInfo = null;
            string tokenString = tokenPath.ToString().ToLower();

            TableInfo tableInfo = this.getTableInfo(currentType);
            if (tableInfo.Columns.ContainsKey(tokenString))
            {
                columnInfo = tableInfo.Columns[tokenString];
            }
            else if (tableInfo.Associations.ContainsKey(tokenString))
            {
                AssociationInfo associationInfo = tableInfo.Associations[tokenString];
                TableInfo relatedTableInfo = this.getTableInfo(associationInfo.RelatedClass);

                if (string.IsNullOrEmpty(associationInfo.TableKey))
                {
                    // Defaults to the related table's key property. Because this writes into the
                    // cached AssociationInfo, later calls reuse the value.
                    associationInfo.TableKey = relatedTableInfo.KeyPropertyDescriptor.Name.ToLower();
                }

                // Both keys are checked as property names, while the join itself is written with
                // their mapped column names.
                if (!tableInfo.Columns.ContainsKey(associationInfo.TableKey.ToLower()))
                    throw new ReflectionOperationException(String.Format("Association Key '{0}' not found in Class {1}", associationInfo.TableKey, currentType.FullName));
                if (!relatedTableInfo.Columns.ContainsKey(associationInfo.RelatedKey.ToLower()))
                    throw new ReflectionOperationException(String.Format("Association Key '{0}' not found in Class {1}", associationInfo.RelatedKey, associationInfo.RelatedClass.FullName));
                
                VisionJoinInfo visionJoinInfo = new VisionJoinInfo();
                visionJoinInfo.TableName = tableInfo.Name;
                visionJoinInfo.ThisKey = tableInfo.Columns[associationInfo.TableKey].Name;
                visionJoinInfo.Alias = sAlias;
                visionJoinInfo.OtherTableName = relatedTableInfo.Name;
                visionJoinInfo.OtherKey = relatedTableInfo.Columns[associationInfo.RelatedKey].Name;
                visionJoinInfo.OtherAlias = aliasCreator.GetNext();
                // Duplicate detection depends on VisionJoinInfo's own equality.
                if (!from.Contains(visionJoinInfo))
                {
                    from.Add(visionJoinInfo);
                }

                // The next token is resolved against the related class, under the alias
                // aliasCreator returns as last.
                currentType = associationInfo.RelatedClass;
                sAlias = aliasCreator.GetLast();
            }
            else
            {
                throw new ReflectionOperationException(String.Format("Property '{0}' not found in Class {1}", tokenString, currentType.FullName));
            }

            return columnInfo;
        }

        #endregion Private methods
    }
}
