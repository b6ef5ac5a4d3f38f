using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Xml;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Entity manager utilities: value and key conversions and the entity metadata
    /// XML.
    /// </summary>
    public static partial class CEMUtil
    {
        /// <summary>
        /// Extended property set on a data table whose rows hold every attribute of the entity.
        /// </summary>
        public const string DataTableContainsAllAttribs = "DataTableContainsAllAttribs";

        /// <summary>How long a row read for an instance stays in the global "EIR" region.</summary>
        public static TimeSpan EntityTableCacheExpiration
        {
            get { return TimeSpan.FromSeconds(Prirenor.Settings.CSettingsFactory.GetValue<int>("EntityTableCacheExpiration", 60)); }
        }

        /// <summary>The CLR type of the values of a data type.</summary>
        public static Type getType(EDataType dataType)
        {
            switch (dataType)
            {
                case EDataType.BigInt:
                    return typeof(long);
                case EDataType.Int:
                    return typeof(int);
                case EDataType.SmallInt:
                    return typeof(short);
                case EDataType.TinyInt:
                    return typeof(byte);
                case EDataType.Boolean:
                    return typeof(bool);
                case EDataType.Decimal:
                case EDataType.Numeric:
                case EDataType.Money:
                case EDataType.OracleNumber:
                    return typeof(decimal);
                case EDataType.Float:
                    return typeof(double);
                case EDataType.Real:
                    return typeof(float);
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    return typeof(DateTime);
                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.Image:
                    return typeof(byte[]);
                case EDataType.Guid:
                    return typeof(Guid);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// The value converted to the CLR type of the data type; null and DBNull give DBNull.
        /// </summary>
        public static object GetNewValue(object value, EDataType dataType)
        {
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }

            Type type = getType(dataType);
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type == typeof(Guid))
            {
                return new Guid(value.ToString());
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>As GetNewValue; the attribute name is told in the error when the value does not convert.</summary>
        public static object GetNewValue(object value, EDataType dataType, string attributeName)
        {
            try
            {
                return GetNewValue(value, dataType);
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.iEntityValueError,
                    string.Format(CultureInfo.InvariantCulture, "Attribute {0}: value '{1}' is not a valid {2}.", attributeName, value, dataType), exception);
            }
        }

        /// <summary>The data type of the surrogate key column for a key type.</summary>
        public static EDataType GetDataTypeFromKeyType(EntityKeyType keyType)
        {
            switch (keyType)
            {
                case EntityKeyType.String:
                    return EDataType.NVarChar;
                case EntityKeyType.Identity:
                case EntityKeyType.Integer:
                    return EDataType.Int;
                default:
                    return EDataType.BigInt;
            }
        }

        /// <summary>
        /// The data types of the business key values of a row, one per column, from the column's CLR
        /// type (the reverse of getType); text and any other type give NVarChar, as string keys do.
        /// </summary>
        public static EDataType[] GetBusinessKeysType(DataRow keyValues)
        {
            EDataType[] types = new EDataType[keyValues.Table.Columns.Count];
            for (int i = 0; i < types.Length; i++)
            {
                Type type = keyValues.Table.Columns[i].DataType;
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Int64: types[i] = EDataType.BigInt; break;
                    case TypeCode.Int32: types[i] = EDataType.Int; break;
                    case TypeCode.Int16: types[i] = EDataType.SmallInt; break;
                    case TypeCode.Byte: types[i] = EDataType.TinyInt; break;
                    case TypeCode.Boolean: types[i] = EDataType.Boolean; break;
                    case TypeCode.Decimal: types[i] = EDataType.Decimal; break;
                    case TypeCode.Double: types[i] = EDataType.Float; break;
                    case TypeCode.Single: types[i] = EDataType.Real; break;
                    case TypeCode.DateTime: types[i] = EDataType.DateTime; break;
                    default:
                        types[i] = type == typeof(Guid) ? EDataType.Guid : type == typeof(byte[]) ? EDataType.VarBinary : EDataType.NVarChar;
                        break;
                }
            }
            return types;
        }

        /// <summary>
        /// The surrogate key value converted to the entity's key type; null and DBNull stay as they are.
        /// </summary>
        public static object CheckEntityKeyType(EntityKeyType keyType, object value, int idEntity)
        {
            if (value == null || value == DBNull.Value)
            {
                return value;
            }

            try
            {
                return GetNewValue(value, GetDataTypeFromKeyType(keyType));
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.BAInvalidKey,
                    string.Format(CultureInfo.InvariantCulture, "CEntityManager (Entity ID {0} Key {1}) - Invalid key value for key type {2}.", idEntity, value, keyType), exception);
            }
        }

        /// <summary>
        /// The key type of an entity from the description of its surrogate key column (DATA_TYPE); a
        /// column with an identity seed (IDENTITY_SEED, which the attribute query reads) is Identity.
        /// </summary>
        public static EntityKeyType GetEntityKeyType(DataRow keyColumn)
        {
            if (keyColumn.Table.Columns.Contains("IDENTITY_SEED") && keyColumn["IDENTITY_SEED"] != DBNull.Value)
            {
                return EntityKeyType.Identity;
            }

            switch (keyColumn["DATA_TYPE"].ToString().ToLowerInvariant())
            {
                case "int":
                case "integer":
                case "smallint":
                case "tinyint":
                    return EntityKeyType.Integer;
                case "bigint":
                case "number":
                case "numeric":
                case "decimal":
                    return EntityKeyType.BigInt;
                default:
                    return EntityKeyType.String;
            }
        }

        /// <summary>The attribute of the entity with that name.</summary>
        public static CAttribute GetAttributeByKey(CEntity entity, string key)
        {
            return entity.Attributes[key];
        }

        /// <summary>
        /// The content type an entity takes when none is stored: master entities hold data (CEntityMD
        /// allows them nothing else); any other type takes PrireNor (all content), the enum's zero.
        /// </summary>
        public static EntityContentType GetContentTypeFromEntityType(Prirenor.Interfaces.Entities.EntityType entityType)
        {
            return entityType == Prirenor.Interfaces.Entities.EntityType.Master ? EntityContentType.Data : EntityContentType.PrireNor;
        }

        /// <summary>Region of the global cache holding, per external entity, when its instances were last read from the source.</summary>
        private const string GlobalCacheDateRegion = "GCD";

        /// <summary>Records when the instances of the external entity were last refreshed from its source.</summary>
        public static void SetGlobalCacheDate(CEntity entity, DateTime date)
        {
            PrireNor.Cache.CCacheManager.GlobalCache.Add(GlobalCacheDateRegion, entity.Id.ToString(CultureInfo.InvariantCulture), date);
        }

        /// <summary>
        /// True once the entity's global cache has timed out: it was refreshed GlobalCacheTimeOut ticks
        /// ago or more. Never refreshed counts as timed out.
        /// </summary>
        public static bool CheckGlobalCacheTimeout(CEntity entity)
        {
            object date = PrireNor.Cache.CCacheManager.GlobalCache.GetData(GlobalCacheDateRegion, entity.Id.ToString(CultureInfo.InvariantCulture));
            return !(date is DateTime) || DateTime.Now.Ticks - ((DateTime)date).Ticks >= entity.GlobalCacheTimeOut;
        }

        /// <summary>
        /// True when the instances must be read again from the external source: no timeout set (the
        /// cache is not used), the global cache expired (when its timeout is the longer one), or an
        /// instance's BAInstanceCacheDate is older than InstanceCacheTimeOut (or there is no instance).
        /// </summary>
        public static bool CheckEntityCacheTimeouts(CEntity entity, DataTable instances)
        {
            if (entity.InstanceCacheTimeOut <= 0 && entity.GlobalCacheTimeOut <= 0)
            {
                return true;
            }

            if (entity.GlobalCacheTimeOut >= entity.InstanceCacheTimeOut)
            {
                return CheckGlobalCacheTimeout(entity);
            }

            if (instances == null || instances.Rows.Count == 0)
            {
                return true;
            }

            foreach (DataRow row in instances.Rows)
            {
                if (DateTime.Now.Ticks - GetInstanceCacheDate(row["BAInstanceCacheDate"]).Ticks > entity.InstanceCacheTimeOut)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The attribute metadata of the entity metadata with that name.</summary>
        public static CAttributeMD GetAttributeByKey(CEntityMD entity, string key)
        {
            return entity.Attributes[key];
        }

        /// <summary>The attribute column value of the entity, typed as the attribute is.</summary>
        public static CAttribData getAttribData(string attributeSource, object value, CEntity entity)
        {
            foreach (CAttribute attribute in entity.Attributes.Values)
            {
                if (string.Equals(attribute.Source, attributeSource, StringComparison.OrdinalIgnoreCase))
                {
                    return new CAttribData(attribute.Id, value, attribute.Type, attribute.MaxLength);
                }
            }

            return new CAttribData(0, value, EDataType.NVarChar, 0);
        }

        /// <summary>
        /// The entity metadata stored as XML in entXML: one child element of the root per item,
        /// its name the key and its text the value.
        /// </summary>
        public static HybridDictionary GetMetadataFromXML(string xml)
        {
            HybridDictionary metadata = new HybridDictionary();
            if (string.IsNullOrEmpty(xml))
            {
                return metadata;
            }

            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    metadata[node.Name] = node.InnerText;
                }
            }

            return metadata;
        }

        public static HybridDictionary GetMetadataFromXML(Dictionary<string, string> values)
        {
            HybridDictionary metadata = new HybridDictionary();
            foreach (KeyValuePair<string, string> value in values)
            {
                metadata[value.Key] = value.Value;
            }

            return metadata;
        }

        /// <summary>The XML GetMetadataFromXML reads.</summary>
        public static string GetXMLFromMetadata(HybridDictionary metadata)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("metadata");
            document.AppendChild(root);
            foreach (System.Collections.DictionaryEntry item in metadata)
            {
                XmlElement element = document.CreateElement(XmlConvert.EncodeLocalName(item.Key.ToString()));
                element.InnerText = Convert.ToString(item.Value, CultureInfo.InvariantCulture);
                root.AppendChild(element);
            }

            return document.OuterXml;
        }
    
        /// <summary>
        /// The text of a column default as the database reports it: the parentheses around it and
        /// the quotes of a text literal removed ("((0))" gives "0", "(N'abc')" gives "abc").
        /// </summary>
        public static string GetDefaultStringFromExpression(string expression)
        {
            string value = expression.Trim();
            while (value.Length >= 2 && value[0] == '(' && value[value.Length - 1] == ')')
            {
                value = value.Substring(1, value.Length - 2).Trim();
            }

            if (value.StartsWith("N'", StringComparison.Ordinal))
            {
                value = value.Substring(1);
            }

            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
            {
                value = value.Substring(1, value.Length - 2).Replace("''", "'");
            }

            return value;
        }

        /// <summary>
        /// The column default as a value of the data type (a bit default is 1 or 0); a default that
        /// is no literal of the type (a function such as getdate()) gives DBNull.
        /// </summary>
        public static object GetDefaultValueFromExpression(string expression, EDataType dataType)
        {
            string value = GetDefaultStringFromExpression(expression);
            if (dataType == EDataType.Boolean && (value == "1" || value == "0"))
            {
                return value == "1";
            }

            try
            {
                return GetNewValue(value, dataType);
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException)
            {
                return DBNull.Value;
            }
        }

        /// <summary>Throws when the value does not convert to the attribute's data type.</summary>
        public static void ThrowIfNotAbleToCastToSupportedValue(CAttribute attribute, object value)
        {
            GetNewValue(value, attribute.Type, attribute.Name);
        }
    }
}
