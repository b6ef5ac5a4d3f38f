/*
 * Copies the rows of a DataTable into a database table for replication, one INSERT per row.
 * FillTable opens a provider and turns each column mapping into a positional parameter named
 * PARAMX0, PARAMX1 and so on. It then builds one INSERT with a ? per parameter in the same order,
 * and for every row fills the parameter values and executes the statement. Encrypted columns get
 * the database type of the encrypted metadata and a large length, and their values pass through
 * CryptographyFacade before binding. The static CreateParameterData overloads let other code build
 * parameters bound either to a source column or to a fixed value.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Cryptography;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager.Replication.ReplicationCommands;

namespace PrireNor.EntityManager.Replication.DA.BulkInsert
{
    internal class BulkInsertTempTable : IBulkInsertTempTable
    {
        /// <summary>
        /// The provider is disposed when the using block ends, after all rows are written; a
        /// commmandTimeout of -1 is passed to the provider as is.
        /// </summary>
        public virtual void FillTable(CConfiguration dbConfiguration, DataTable data, IEnumerable<ColumnMapping> mapping, string destTable, int commmandTimeout = -1)
        {
            using (IDataProvider provider = GetDataProvider(dbConfiguration))
            {
                provider.CommandTimeout = commmandTimeout;
                List<ParameterData> parameters = CreateParameterList(provider, data, mapping);
                string insert = CreateInsertSentence(destTable, parameters);
                DoFillTable(provider, data, insert, parameters);
            }
        }

        private static List<ParameterData> CreateParameterList(IDataProvider provider, DataTable data, IEnumerable<ColumnMapping> columns)
        {
            var paramIndex = 0;
            // ToList runs the lambda at once in mapping order, so the counter produces sequential
            // names. The list order is also the INSERT column order, which the positional ?
            // placeholders depend on.
            return columns.Select(mapping => CreateParameterData(provider, "PARAMX" + paramIndex++, mapping, data)).ToList();
        }

        private static void DoFillTable(IDataProvider provider, DataTable data, string insert, List<ParameterData> parameters)
        {
            // Every row reuses the same parameter objects, overwriting their values each time.
            foreach (DataRow row in data.Rows)
            {
                foreach (ParameterData param in parameters)
                {
                    // Parameters without a source column keep the value they were created with,
                    // which is the same for every row.
                    if (param.DataColumnRef != null)
                    {
                        // Reads the cell through its DataColumn, encrypting it first when the
                        // mapped attribute type is encrypted.
                        param.Parameter.Value = !param.IsColumnEncrypted ? row[param.DataColumnRef] : CryptographyFacade.Instance.EncryptData(row[param.DataColumnRef]);
                    }
                    provider.Parameters.Add(param.Parameter);
                }

                provider.ExecuteQuery(insert);
            }
        }

        /// <summary>
        /// Example: table T with parameters for A and B gives INSERT INTO T (A, B) VALUES (?, ?).
        /// Column names are inserted as given. An empty parameter list throws
        /// IndexOutOfRangeException at the first element.
        /// </summary>
        protected static string CreateInsertSentence(string tableName, IEnumerable<ParameterData> parameters)
        {
            var sentence = new StringBuilder();
            var columns = new StringBuilder();
            var values = new StringBuilder();

            ParameterData[] columnArray = parameters.ToArray();
            int idx = 0;
            columns.AppendFormat("{0}", columnArray[idx].ColumnName);
            values.Append("?");
            idx++;
            for (; idx < columnArray.Length; idx++)
            {
                columns.AppendFormat(", {0}", columnArray[idx].ColumnName);
                values.Append(", ?");
            }
            sentence.AppendFormat("INSERT INTO {0} (", tableName);
            sentence.Append(columns);
            sentence.AppendFormat(") VALUES ({0})", values);

            return sentence.ToString();
        }

        protected static IDataProvider GetDataProvider(CConfiguration dbConfiguration)
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(dbConfiguration);
        }

        /// <summary>
        /// Encrypted attributes take the DB data type of the encrypted metadata and a length of
        /// 1000000000. Unencrypted string attributes use MaxLength, and anything else uses 0. The
        /// column is found by attribute, and a missing column throws CE_REPLICATIONNOTFOUND naming
        /// the attribute.
        /// </summary>
        internal static ParameterData CreateParameterDataFromExternalSource(IDataProvider provider, string paramName
            , CAttribute refAttribute, DataTable dataToCopy)
        {
            bool isEncrypted = refAttribute.AttributeType.IsEncrypted;
            EDataType dbDataType = refAttribute.AttributeType.DataType;
            int refMaxLength = 0;
            if (isEncrypted)
            {
                dbDataType = ((IInternalAttributeTypeMD)refAttribute.AttributeType).DBDataType;
                refMaxLength = 1000000000;
            }
            else if (refAttribute.PlatformType == typeof(string))
            {
                refMaxLength = refAttribute.MaxLength;
            }
            DataColumn dataColumn = EntityClassInterfaceMetadataBase.GetRelatedDataColumn(refAttribute, dataToCopy);
            if (dataColumn == null)
            {
                throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.CE_REPLICATIONNOTFOUND, string.Format("Replication: Unable to bind Attribute ({0}) with data from the external source", refAttribute.Name));
            }

            IParameter parameter = provider.CreateParameterObject(paramName, dbDataType, refMaxLength, null);
            return new ParameterData
            {
                ColumnName = refAttribute.QuotedSource,
                DataColumnRef = dataColumn,
                Parameter = parameter,
                IsColumnEncrypted = isEncrypted
            };
        }

        /// <summary>
        /// The column is looked up by exact name. DataColumnCollection returns null for an unknown
        /// name, and DoFillTable then leaves the parameter at its initial null value.
        /// IsColumnEncrypted stays false.
        /// </summary>
        internal static ParameterData CreateParameterData(IDataProvider provider, string paramName
            , string columnName, EDataType dataType, DataTable dataToCopy)
        {
            DataColumn dataColumn = dataToCopy.Columns[columnName];

            IParameter parameter = provider.CreateParameterObject(paramName, dataType, 0, null);
            return new ParameterData
            {
                ColumnName = columnName,
                DataColumnRef = dataColumn,
                Parameter = parameter
            };
        }
        /// <summary>
        /// Uses the same length rules as CreateParameterDataFromExternalSource, but whether the
        /// type is a string comes from the EDataType via IsStringType. The data is read from
        /// SrcColumnName, while the INSERT writes to TempColumnName.
        /// </summary>
        internal static ParameterData CreateParameterData(IDataProvider provider, string paramName, ColumnMapping mapping, DataTable dataToCopy)
        {
            bool isEncrypted = mapping.AttributeType.IsEncrypted;
            EDataType dbDataType = mapping.AttributeType.DataType;
            int maxLength = 0;
            if (isEncrypted)
            {
                dbDataType = ((IInternalAttributeTypeMD)mapping.AttributeType).DBDataType;
                maxLength = 1000000000;
            }
            else if (IsStringType(mapping.AttributeType.DataType))
            {
                maxLength = mapping.MaxLength;
            }

            DataColumn dataColumn = GetRelatedDataColumn(provider, dataToCopy, mapping.SrcColumnName);
            if (dataColumn == null)
            {
                throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.CE_REPLICATIONNOTFOUND,
                    string.Format("Replication: Unable to bind any Attribute with data from the external source ({0}) ", mapping.SrcColumnName));
            }

            IParameter parameter = provider.CreateParameterObject(paramName, dbDataType, maxLength, null);
            return new ParameterData
            {
                ColumnName = mapping.TempColumnName,
                DataColumnRef = dataColumn,
                Parameter = parameter,
                IsColumnEncrypted = isEncrypted
            };
        }

        /// <summary>
        /// Strips one pair of enclosing quotes, trying the provider's own quote characters first,
        /// then double quotes, then brackets. Example: [Name] becomes Name, and an unquoted name is
        /// used unchanged. Returns null when no column matches.
        /// </summary>
        private static DataColumn GetRelatedDataColumn(IDataProvider provider, DataTable table, string columnName)
        {
            if (columnName.StartsWith(provider.DatabaseProperties.QuotedNameOpenChar) &&
                columnName.EndsWith(provider.DatabaseProperties.QuotedNameCloseChar))
            {
                // Remove quotes
                columnName = columnName.Substring(1, columnName.Length - 2);
            }

            else if (columnName.StartsWith("\"") && columnName.EndsWith("\""))
            {
                // Remove quotes if exits
                columnName = columnName.Substring(1, columnName.Length - 2);
            }
            else if (columnName.StartsWith("[") && columnName.EndsWith("]"))
            {
                columnName = columnName.Substring(1, columnName.Length - 2);
            }

            return table.Columns[columnName];
        }

        /// <summary>
        /// A fixed-value parameter: DataColumnRef is null, so DoFillTable sends the same value on
        /// every row.
        /// </summary>
        internal static ParameterData CreateParameterData(IDataProvider provider, string paramName, string columnName, EDataType dataType, object value)
        {
            IParameter parameter = provider.CreateParameterObject(paramName, dataType, 0, value);
            return new ParameterData
            {
                ColumnName = columnName,
                DataColumnRef = null,
                Parameter = parameter
            };
        }

        /// <summary>
        /// Decides whether mapping.MaxLength is passed as the parameter length.
        /// </summary>
        private static bool IsStringType(EDataType dataType)
        {
            return dataType == EDataType.Char || dataType == EDataType.Text ||
                dataType == EDataType.LONG_TEXT || dataType == EDataType.NText ||
                dataType == EDataType.NLONG_TEXT || dataType == EDataType.LATTEXT;
        }

        /// <summary>
        /// Ties one INSERT column to its parameter and, when set, to the DataTable column that
        /// feeds it. As a struct it is copied, but Parameter is an interface reference, so value
        /// writes reach the shared parameter object.
        /// </summary>
        internal struct ParameterData
        {
            public string ColumnName;
            public DataColumn DataColumnRef;
            public IParameter Parameter;
            public bool IsColumnEncrypted;
        }
    }
}
