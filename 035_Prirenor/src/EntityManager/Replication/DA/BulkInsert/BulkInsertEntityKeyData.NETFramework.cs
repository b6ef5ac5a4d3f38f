/*
 * Inserts every row of a DataTable into an entity's key table, one parameterized INSERT per row.
 * FillTable builds one parameter list with the surrogate key, cache date and virtual state first,
 * followed by one parameter per key attribute. It turns that list into an insert sentence for
 * entity.EntityKeySource, and DoFillTable runs it for each row. Parameter objects are created
 * once; each row only overwrites their values and takes a new surrogate key from BAKeyGenerator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager.Replication.ReplicationCommands;
using PrireNor.PAL.Util;
using BAInstanceVirtualState = PrireNor.Defs.InstanceVirtualStatus;

namespace PrireNor.EntityManager.Replication.DA.BulkInsert
{
    /// <summary>
    /// This class implements the bulk-insert for the persistent system-table data
    /// </summary>
    internal class BulkInsertEntityKeyData : BulkInsertTempTable, IBulkInsertEntityKeyData
    {
        #region Database process

        #region IBulkInsert implementation

        /// <summary>
        /// Bulk insert of data into an entity table
        /// </summary>
        public void FillTable(
            CConfiguration dbConfiguration,
            DataTable data,
            CEntity entity,
            Dictionary<string, ColumnMapping> mappings,
            int commandTimeout = -1)
        {
            using (var provider = GetDataProvider(dbConfiguration))
            {
                // The timeout, -1 unless the caller passes one, is handed to the provider
                // unchanged and applies to each per-row insert.
                provider.CommandTimeout = commandTimeout;

                ParameterData surrogateKeyParameter;
                // Key attributes come straight from the entity; their order after the three fixed
                // parameters sets the PARAM names used in the insert sentence.
                var parameters = CreateParameterDataList(provider, data, entity, entity.KeyAttributes, out surrogateKeyParameter);

                var insert = CreateInsertSentence(entity.EntityKeySource, parameters);
                // The entity name is also the key name passed to BAKeyGenerator for every row.
                DoFillTable(provider, data, parameters, insert, surrogateKeyParameter, entity.Name);
            }
        }

        private static List<ParameterData> CreateParameterDataList(IDataProvider provider, DataTable data, CEntity entity, CAttribute[] attributes, out ParameterData surrogateKeyParameter)
        {
            // Captured by the lambda below, so attribute parameters continue after PARAM2; with
            // two key attributes they become PARAM3 and PARAM4.
            var paramIndex = 0;

            var result = new List<ParameterData>(attributes.Length + 3);
            // The surrogate key is typed BigInt and is handed out through the out parameter so
            // DoFillTable can assign a fresh key to it per row.
            surrogateKeyParameter = CreateParameterData(provider, "PARAM" + paramIndex++, entity.SurrogateKey, EDataType.BigInt, data);
            result.Add(surrogateKeyParameter);

            // DateTime.Now is evaluated once here, not once per row.
            result.Add(CreateParameterData(provider, "PARAM" + paramIndex++, "BAInstanceCacheDate", EDataType.DateTime, DateTime.Now));
            result.Add(CreateParameterData(provider, "PARAM" + paramIndex++, "BAInstanceVirtualState", EDataType.Int, BAInstanceVirtualState.CACHED));

            result.AddRange(attributes.Select(attr => CreateParameterDataFromSource(provider, "PARAM" + paramIndex++, attr, data)));

            return result;
        }

        private static void DoFillTable(IDataProvider provider, DataTable data, List<ParameterData> parameters, string insert, ParameterData surrogateKeyParameter, string generatorKeyName)
        {
            // With an empty table nothing is executed and no key is drawn.
            foreach (DataRow row in data.Rows)
            {
                surrogateKeyParameter.Parameter.Value = BAKeyGenerator.getKey(generatorKeyName);
                foreach (var parameterData in parameters)
                {
                    if (parameterData.DataColumnRef != null)
                    {
                        // Values are read by DataColumn reference; parameters with no column keep
                        // the value they already hold.
                        parameterData.Parameter.Value = row[parameterData.DataColumnRef];
                    }
                    provider.Parameters.Add(parameterData.Parameter);
                }
                provider.ExecuteQuery(insert);
            }
        }

        #endregion

        #endregion

        #region Utility methods

        /// <summary>
        /// Encrypted attributes use the internal DBDataType with length 1000000000, unencrypted
        /// strings use MaxLength, and other types get 0. The DataTable column is looked up by
        /// Source, and it is null when that column is absent.
        /// </summary>
        internal static ParameterData CreateParameterDataFromSource(IDataProvider provider, string paramName, CAttribute refAttribute, DataTable dataToCopy)
        {
            var isColumnEncrypted = refAttribute.AttributeType.IsEncrypted;

            var sourceDataType = refAttribute.AttributeType.DataType;
            var parameterLength = 0;

            if (isColumnEncrypted)
            {
                sourceDataType = ((IInternalAttributeTypeMD)refAttribute.AttributeType).DBDataType;
                parameterLength = 1000000000;
            }
            else if (refAttribute.PlatformType == typeof(string))
            {
                parameterLength = refAttribute.MaxLength;
            }

            var sourceDataColumn = dataToCopy.Columns[refAttribute.Source];
            var parameter = provider.CreateParameterObject(paramName, sourceDataType, parameterLength, null);
            var parameterData = new ParameterData
            {
                ColumnName = refAttribute.QuotedSource,
                DataColumnRef = sourceDataColumn,
                Parameter = parameter,
                IsColumnEncrypted = isColumnEncrypted
            };
            return parameterData;
        }

        #endregion Utility methods
    }
}
