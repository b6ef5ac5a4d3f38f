/*
 * Adapts the engine's provider, query, database-constant and entity-access interfaces onto
 * custom-source implementations. CustomProviderDAAdapter forwards connection and transaction calls
 * to an ICustomProviderDA and exposes it so EntityVirtualDAAdapter.Init can hand the same provider
 * to the custom virtualization layer. CustomQueryDAAdapter turns parameter and query calls into
 * the custom query API, and DataBasePropertiesAdapter serves the quoting and case rules it reads
 * from the custom provider's properties. EntityVirtualDAAdapter rebuilds the engine's parallel
 * name, type and value arrays into typed column objects before each call and turns returned
 * columns back into Hashtables.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;

namespace PrireNor.EntityManager.Implementation.Adapters
{
    /// <summary>
    /// Holds the custom provider for its whole life; connection and transaction calls pass straight
    /// through.
    /// </summary>
    internal class CustomProviderDAAdapter : IProviderVirtualDA
    {
        /// <summary>
        /// Cleared by Dispose, so any later call on this adapter throws NullReferenceException.
        /// </summary>
        private ICustomProviderDA _providerDA;

        public CustomProviderDAAdapter(ICustomProviderDA providerDA)
        {
            _providerDA = providerDA;
        }

        /// <summary>
        /// Read by EntityVirtualDAAdapter.Init to pass this same provider instance on to the
        /// virtualization layer.
        /// </summary>
        public ICustomProviderDA CustomProvider {
            get { return _providerDA; }
        }

        /// <summary>
        /// Flattens the untyped metadata into string pairs through ToString on every key and value.
        /// A null value throws NullReferenceException, and two keys with the same string form, such
        /// as 1 and "1", make Dictionary.Add throw ArgumentException.
        /// </summary>
        public void Init(HybridDictionary htMetadata)
        {
            Dictionary<string, string> metada = new Dictionary<string, string>();
            foreach (System.Collections.DictionaryEntry item in htMetadata)
            {
                metada.Add(item.Key.ToString(), item.Value.ToString());
            }
            _providerDA.Init(metada);
        }

        public void OpenConnection()
        {
            _providerDA.OpenConnection();
        }

        public void CloseConnection()
        {
            _providerDA.CloseConnection();
        }

        public void BeginTransaction()
        {
            _providerDA.BeginTransaction();
        }

        public void Commit()
        {
            _providerDA.Commit();
        }

        public void Rollback()
        {
            _providerDA.Rollback();
        }

        /// <summary>
        /// Nulling the field after disposal makes a second Dispose call a no-op.
        /// </summary>
        public void Dispose()
        {
            if (_providerDA != null)
            {
                _providerDA.Dispose();
                _providerDA = null;
            }
        }
    }

    /// <summary>
    /// Maps parameter and query calls onto an ICustomQueryDA, converting the engine's enums to the
    /// custom ones.
    /// </summary>
    internal class CustomQueryDAAdapter : IProviderVirtualDA2
    {
        private ICustomQueryDA _providerDA;

        public CustomQueryDAAdapter(ICustomQueryDA providerDA)
        {
            _providerDA = providerDA;
        }

        public void AddParameter(IParameter oParameter)
        {
            throw new NotImplementedException();
        }

        public void AddParameter(string sParameterName, object oValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Without a direction argument the parameter is sent as an input, with precision and scale
        /// passed as 0.
        /// </summary>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            // Converted by plain numeric cast, so the type keeps its underlying value rather than
            // being matched by name.
            var customEDataType = (PrirenorDataType)eDataType;
            var customeEDirection = (ParameterDirection )EParamDirection.Input;

            _providerDA.AddParameter(sParameterName, customEDataType, iSize, 0, 0, oValue, customeEDirection);
        }

        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue)
        {
            var customEDataType = (PrirenorDataType)eDataType;
            var customeEDirection = (ParameterDirection)EParamDirection.Input;

            _providerDA.AddParameter(sParameterName, customEDataType, iSize, 0, 0, oValue, customeEDirection);
        }

        /// <summary>
        /// The direction is cast numerically to System.Data.ParameterDirection; precision and scale
        /// stay 0.
        /// </summary>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
        {
            var customEDataType = (PrirenorDataType)eDataType;
            var customeEDirection = ((ParameterDirection)eDirection);

            _providerDA.AddParameter(sParameterName, customEDataType, iSize, 0, 0, oValue, customeEDirection);
        }

        /// <summary>
        /// The only overload that forwards caller-supplied precision and scale.
        /// </summary>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            var customEDataType = (PrirenorDataType)eDataType;
            var customeEDirection = ((ParameterDirection)eDirection);

            _providerDA.AddParameter(sParameterName, customEDataType, iSize, iPrecision, iScale, oValue, customeEDirection);
        }

        public void ClearParameters()
        {
            _providerDA.ClearParameters();
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            throw new NotImplementedException();
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            throw new NotImplementedException();
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a fresh adapter on every read, over whatever Properties object the query provider
        /// returns at that moment.
        /// </summary>
        public IDatabaseConstants DatabaseProperties
        {
            get { return new DataBasePropertiesAdapter(_providerDA.Properties); }
        }

        /// <summary>
        /// Any failure from the custom provider is rethrown as a generic Exception whose
        /// InnerException holds the original error and stack trace.
        /// </summary>
        public DataSet RunQuery(string query, string tableName)
        {
            try
            {
                return _providerDA.RunQuery(query, tableName);
            }
            catch (Exception ex)
            {
                throw new Exception("External Provider Error", ex);
                
            }
        }

        public void Init(HybridDictionary htMetadata)
        {
            throw new NotImplementedException();
        }

        public void OpenConnection()
        {
            throw new NotImplementedException();
        }

        public void CloseConnection()
        {
            throw new NotImplementedException();
        }

        public void BeginTransaction()
        {
            throw new NotImplementedException();
        }

        public void Commit()
        {
            throw new NotImplementedException();
        }

        public void Rollback()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same idempotent disposal as CustomProviderDAAdapter: the reference is cleared after the
        /// first call.
        /// </summary>
        public void Dispose()
        {
            if (_providerDA != null)
            {
                _providerDA.Dispose();
                _providerDA = null;
            }
        }
    }

    /// <summary>
    /// Presents the custom provider's IDatabaseProperties as IDatabaseConstants, reading case
    /// sensitivity and the quote characters from the wrapped properties.
    /// </summary>
    internal class DataBasePropertiesAdapter : IDatabaseConstants
    {
        private readonly IDatabaseProperties _properties;

        public DataBasePropertiesAdapter(IDatabaseProperties properties)
        {
            _properties = properties;
        }

        public string AssignTemplate
        {
            get { throw new NotImplementedException(); }
        }

        public string BeginSPParams
        {
            get { throw new NotImplementedException(); }
        }

        public string ExecQuerySentence
        {
            get { throw new NotImplementedException(); }
        }

        public string BeginStatementBlock
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Read live from the wrapped properties on each access.
        /// </summary>
        public bool CaseSensitive
        {
            get { return _properties.CaseSensitive; }
        }

        public string ConcatSymbol
        {
            get { throw new NotImplementedException(); }
        }

        public string ConstantQueryTemplate
        {
            get { throw new NotImplementedException(); }
        }

        public string CurrentDate
        {
            get { throw new NotImplementedException(); }
        }

        public byte DecimalDefaultPrecision
        {
            get { throw new NotImplementedException(); }
        }

        public byte DecimalDefaultScale
        {
            get { throw new NotImplementedException(); }
        }

        public string DefaultConnString
        {
            get { throw new NotImplementedException(); }
        }

        public bool DefaultValuesEnclosed
        {
            get { throw new NotImplementedException(); }
        }

        public string EmptyBlobValue
        {
            get { throw new NotImplementedException(); }
        }

        public string EmptyString
        {
            get { throw new NotImplementedException(); }
        }

        public bool EmptyStringIsNull
        {
            get { throw new NotImplementedException(); }
        }

        public bool EnabledSelectAfterChange
        {
            get { throw new NotImplementedException(); }
        }

        public string EndSPParams
        {
            get { throw new NotImplementedException(); }
        }

        public string EndStatementBlock
        {
            get { throw new NotImplementedException(); }
        }

        public string ExecSPStatement
        {
            get { throw new NotImplementedException(); }
        }

        public string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            throw new NotImplementedException();
        }

        public string GetFunctionPrefix(Prirenor.DA.CConfiguration oDBConf)
        {
            throw new NotImplementedException();
        }

        public string IdentityTypeModifier
        {
            get { throw new NotImplementedException(); }
        }

        public string IntegerDataTypeName
        {
            get { throw new NotImplementedException(); }
        }

        public string IntegerDefaultLength
        {
            get { throw new NotImplementedException(); }
        }

        public string KeywordDropPKIndex
        {
            get { throw new NotImplementedException(); }
        }

        public string KeywordStorageIndex
        {
            get { throw new NotImplementedException(); }
        }

        public string KeywordStorageTable
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Fixed at 128 rather than taken from the provider's properties.
        /// </summary>
        public int MaxDbIdLength
        {
            get { return 128;}
        }

        public byte NumericDefaultPrecision
        {
            get { throw new NotImplementedException(); }
        }

        public byte NumericDefaultScale
        {
            get { throw new NotImplementedException(); }
        }

        public string OrderByStringTemplate
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// QuoteDBObject and UnquoteDBObject read both quote characters through these properties on
        /// every call.
        /// </summary>
        public string QuotedNameCloseChar
        {
            get { return _properties.QuotedNameCloseChar; }
        }

        public string QuotedNameOpenChar
        {
            get { return _properties.QuotedNameOpenChar; }
        }

        public string SelectWithNoLock
        {
            get { throw new NotImplementedException(); }
        }

        public string SelectWithOptionRecompile
        {
            get { throw new NotImplementedException(); }
        }

        public string SetIdentiyInsertOff
        {
            get { throw new NotImplementedException(); }
        }

        public string SetIdentiyInsertOn
        {
            get { throw new NotImplementedException(); }
        }

        public string StringLenghtFunction
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Null, empty or whitespace-only names come back unchanged. A name already starting with
        /// the open character and ending with the close one is returned as is, without trimming.
        /// Otherwise the trimmed name is wrapped: with open "[" and close "]", " Orders " becomes
        /// "[Orders]".
        /// </summary>
        public string QuoteDBObject(string objectName)
        {
            if (string.IsNullOrWhiteSpace(objectName))
            {
                return objectName;
            }
            if (objectName.StartsWith(QuotedNameOpenChar) && objectName.EndsWith(QuotedNameCloseChar))
            {
                return objectName;
            }
            var name = objectName.Trim();
            return QuotedNameOpenChar + name + QuotedNameCloseChar;
        }

        /// <summary>
        /// Trims first, then strips exactly one outer pair of quote characters. With "[" and "]",
        /// "[Orders]" has length 8, so Substring(1, 8 - 1 - 1) gives "Orders"; an unquoted name is
        /// only trimmed.
        /// </summary>
        public string UnquoteDBObject(string objectName)
        {
            var name = objectName.Trim();
            if (name.StartsWith(QuotedNameOpenChar) && name.EndsWith(QuotedNameCloseChar))
            {
                return name.Substring(QuotedNameOpenChar.Length, name.Length - QuotedNameOpenChar.Length - QuotedNameCloseChar.Length);
            }
            return name;
        }

        public string UpdateWithRowLock
        {
            get { throw new NotImplementedException(); }
        }

        public int VarcharMaxLength
        {
            get { throw new NotImplementedException(); }
        }

        public string replaceTopSentence(string sql, int top)
        {
            throw new NotImplementedException();
        }


        public string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            throw new NotImplementedException();
        }

        public string GetRemoveDiacriticsSignsSentence(string text)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Implements the engine's entity-access interface over ICustomVirtualizationDA. Each call
    /// rebuilds the key from parallel arrays and maps every EDataType through ToPrirenorDataTye.
    /// </summary>
    internal class EntityVirtualDAAdapter : IEntityVirtualDAOld
    {
        private readonly ICustomVirtualizationDA _customVirtualizationDA;

        public EntityVirtualDAAdapter(ICustomVirtualizationDA customVirtualizationDA)
        {
            _customVirtualizationDA = customVirtualizationDA;
        }

        /// <summary>
        /// Does nothing; the wrapped virtualization object is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The incoming metadata is not used; a provider that does not wrap a custom provider
        /// initialises the custom layer with a null provider.
        /// </summary>
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            ICustomProviderDA customProviderDA = objProvider is CustomProviderDAAdapter ? ((CustomProviderDAAdapter)objProvider).CustomProvider : null;
            _customVirtualizationDA.Init(customProviderDA);
        }

        /// <summary>
        /// Key arrays are matched by index, so keyColumns[i], keyValues[i] and keyTypes[i] must
        /// describe the same column.
        /// </summary>
        public DataSet GetEntityInstance(string entitySource, string[] keyColumns, object[] keyValues, string[] outputColumnList, EDataType[] keyTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            return _customVirtualizationDA.GetEntityInstance(entitySource, key, outputColumnList);
        }

        /// <summary>
        /// Passes the key column names through as plain strings; no key values or types are
        /// involved in this call.
        /// </summary>
        public DataSet GetEntityInstancesTable(string entitySource, string[] keyColumns, string[] outputColumnList, string filterText, bool fillSchema, int topReturnRows)
        {
            return _customVirtualizationDA.GetEntityInstancesTable(entitySource, keyColumns, outputColumnList, filterText, fillSchema, topReturnRows);
        }

        public object GetAttributeValue(string entitySource, string[] keyColumns, object[] keyValues, string attributeSource, EDataType[] keyTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            return _customVirtualizationDA.GetAttributeValue(entitySource, key, attributeSource);
        }

        public bool ExistsEntityInstance(string entitySource, string[] keyColumns, object[] keyValues, EDataType[] keyTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            return _customVirtualizationDA.ExistsEntityInstance(entitySource, key);
        }

        /// <summary>
        /// Checks one extra column value together with the key; the int result comes straight from
        /// the custom layer.
        /// </summary>
        public int ExistsEntityInstance(string entitySource, string sColumn, object oValue, string[] keyColumns, object[] keyValues, EDataType columnDataType, EDataType[] keyTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            var dataType = ToPrirenorDataTye(columnDataType);
            var column = new EntityColumn() { Name = sColumn, DataType = dataType, Value = oValue };
            return _customVirtualizationDA.ExistsEntityInstance(entitySource, column, key);
        }

        /// <summary>
        /// Builds the key, the typed data columns and the auto-column descriptors, then returns the
        /// custom layer's output columns as a Hashtable keyed by column name.
        /// </summary>
        public Hashtable AddEntity(string entitySource, Hashtable htAddCols, string[] keyColumns, object[] keyValues, string[] autoColumns, EDataType[] addColTypes, EDataType[] keyTypes, EDataType[] autoTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            var dataColumns = ToList(htAddCols, addColTypes);
            var autocolumns = BuildAutoColumns(autoColumns, autoTypes);
            var result = _customVirtualizationDA.AddEntity(entitySource, dataColumns, key, autocolumns);

            return ToHashTable(result);
        }

        /// <summary>
        /// Same conversion path as AddEntity, with the update columns in place of the add columns.
        /// </summary>
        public Hashtable UpdateEntity(string entitySource, string[] keyColumns, object[] keyValues, Hashtable htUpdateCols, string[] autoColumns, EDataType[] updateColTypes, EDataType[] keyTypes, EDataType[] autoTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            var dataColumns = ToList(htUpdateCols, updateColTypes);
            var autocolumns = BuildAutoColumns(autoColumns, autoTypes);
            var result = _customVirtualizationDA.UpdateEntity(entitySource, dataColumns, key, autocolumns);

            return ToHashTable(result);
        }

        public bool DeleteEntity(string entitySource, string[] keyColumns, object[] keyValues, EDataType[] keyTypes)
        {
            var key = BuildKeyColumn(keyColumns, keyTypes, keyValues);
            return _customVirtualizationDA.DeleteEntity(entitySource, key);
        }

        /// <summary>
        /// Requires the three arrays to have equal lengths and throws ArgumentOutOfRangeException
        /// otherwise. With names {"Id","Code"}, types {Int, Text} and values {5, "A"}, the result
        /// is two KeyColumns, Id=5 as Int and Code="A" as Text. Empty arrays yield an empty key.
        /// </summary>
        private static KeyColumn[] BuildKeyColumn(string[] keyColumns, EDataType[] keyTypes, object[] keyValues)
        {
            if (keyColumns.Length != keyValues.Length || keyColumns.Length != keyTypes.Length)
                throw new ArgumentOutOfRangeException("[EntityVirtualDAAdpater] There is an inconsistence between the arrays containing Data, Values or ColumnType length for the Key");

            List<KeyColumn> result = new List<KeyColumn>();
            for (int i = 0; i < keyColumns.Length; i++)
            {
                string colName = keyColumns[i];
                var colType = ToPrirenorDataTye(keyTypes[i]);
                var value = keyValues[i];

                result.Add(new KeyColumn() { Name = colName, DataType = colType, Value = value });
            }
            return result.ToArray();
        }

        /// <summary>
        /// Maps by name through an explicit switch instead of the numeric cast used in
        /// CustomAdapterUtils, so an EDataType with no case here throws an Exception naming the
        /// value instead of passing through.
        /// </summary>
        private static PrirenorDataType ToPrirenorDataTye(EDataType keyType)
        {
            switch (keyType)
            {
                case EDataType.Text:
                    return PrirenorDataType.Text;
                case EDataType.Int:
                    return PrirenorDataType.Int;
                case EDataType.Decimal:
                    return PrirenorDataType.Decimal;
                case EDataType.Boolean:
                    return PrirenorDataType.Boolean;
                case EDataType.DateTime:
                    return PrirenorDataType.DateTime;
                case EDataType.BigInt:
                    return PrirenorDataType.BigInt;
                case EDataType.Image:
                    return PrirenorDataType.Image;
                case EDataType.DateTimeWithOutTime:
                    return PrirenorDataType.DateTimeWithOutTime;
                case EDataType.Real:
                    return PrirenorDataType.Real;
                case EDataType.Phone:
                    return PrirenorDataType.Phone;
                case EDataType.OtherSystemColumn:
                    return PrirenorDataType.OtherSystemColumn;
                case EDataType.LongText:
                    return PrirenorDataType.LongText;
                case EDataType.File:
                    return PrirenorDataType.File;
                case EDataType.Email:
                    return PrirenorDataType.Email;
                case EDataType.TextHTML:
                    return PrirenorDataType.TextHTML;
                case EDataType.Money:
                    return PrirenorDataType.Money;
                case EDataType.CreditCard:
                    return PrirenorDataType.CreditCard;
                case EDataType.Geolocation:
                    return PrirenorDataType.Geolocation;
                case EDataType.Time:
                    return PrirenorDataType.Time;
                case EDataType.Duration:
                    return PrirenorDataType.Duration;
                case EDataType.Fax:
                    return PrirenorDataType.Fax;
                case EDataType.Json:
                    return PrirenorDataType.Json;
                case EDataType.Xml:
                    return PrirenorDataType.Xml;
                case EDataType.Document:
                    return PrirenorDataType.Document;
                case EDataType.StaticText:
                    return PrirenorDataType.StaticText;
                case EDataType.IFrame:
                    return PrirenorDataType.IFrame;
                default:
                    throw new Exception("[EntityVirtualDAAdpater] Invalid keyType : " + keyType);
            }
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException if the custom layer returns two columns with the
        /// same name, and ArgumentNullException for a null name.
        /// </summary>
        private static Hashtable ToHashTable(EntityOutputColumn[] returnColumns)
        {
            Hashtable result = new Hashtable();
            foreach (var column in returnColumns)
            {
                result.Add(column.Name, column.Value);
            }
            return result;
        }

        /// <summary>
        /// The count check runs before anything is built, so a mismatch throws before any type is
        /// mapped.
        /// </summary>
        private static EntityColumn[] ToList(Hashtable dataColumns, EDataType[] columnTypes)
        {
            List<EntityColumn> result = new List<EntityColumn>();

            if (dataColumns.Count != columnTypes.Length)
                throw new ArgumentOutOfRangeException("[EntityVirtualDAAdpater] There is an inconsistence between the Data Hashtable and ColumnType length");
            // Types are paired with entries by position in the Hashtable's enumeration order: the
            // i-th entry enumerated gets columnTypes[i].
            int i = 0;

            foreach (DictionaryEntry columnData in dataColumns)
            {
                var colType = ToPrirenorDataTye(columnTypes[i++]);
                // Keys are cast to string, so a non-string key throws InvalidCastException.
                result.Add(new EntityColumn() { Name = (string)columnData.Key, Value = columnData.Value, DataType = colType });
            }
            return result.ToArray();
        }

        /// <summary>
        /// Auto columns carry only a name and a type; their values are expected back from the
        /// custom layer's result. Both arrays must have the same length.
        /// </summary>
        private static EntityAutoColumn[] BuildAutoColumns(string[] autoColumns, EDataType[] autoTypes)
        {
            if (autoColumns.Length != autoTypes.Length)
                throw new ArgumentOutOfRangeException("[EntityVirtualDAAdpater] There is an inconsistence between the arrays containing Data and ColumnType length for the AutoColumns");

            List<EntityAutoColumn> result = new List<EntityAutoColumn>();
            for (int i = 0; i < autoColumns.Length; i++)
            {
                var colType = ToPrirenorDataTye(autoTypes[i]);
                result.Add(new EntityAutoColumn() { Name = autoColumns[i], DataType = colType });
            }
            return result.ToArray();
        }
    }
}
