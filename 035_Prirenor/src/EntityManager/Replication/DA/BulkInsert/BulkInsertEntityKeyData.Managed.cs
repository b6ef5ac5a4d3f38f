/*
 * Copies each row of a DataTable into an entity's key table, running one parameterized INSERT per
 * row. FillTable opens a data provider and builds a single parameter list: the surrogate key, the
 * cache date and the virtual state first, then one parameter per business-key item. Each item's
 * source column is found through the temp-table column mappings. FillTable turns the list into an
 * insert sentence for entity.EntityKeySource, and DoFillTable walks the rows. The parameter
 * objects are created once and reused, so each row only overwrites their values and draws a fresh
 * surrogate key from BAKeyGenerator.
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
    internal class BulkInsertEntityKeyDataNew : BulkInsertTempTable, IBulkInsertEntityKeyData
    {
        #region Database process

        #region IBulkInsert implementation

        /// <summary>
        /// Bulk insert of data into an entity table
        /// </summary>
        /// <param name="dbConfiguration">Database configuration</param>
        /// <param name="data">Data to be inserted</param>
        /// <param name="entity">Destination entity</param>
        /// <param name="mappings">Mapping between data columns and temp table columns</param>
        /// <param name="commandTimeout">Command timeout</param>
        public void FillTable(CConfiguration dbConfiguration, DataTable data, CEntity entity, Dictionary<string, ColumnMapping> mappings, int commandTimeout = -1)
        {
            using (var provider = GetDataProvider(dbConfiguration))
            {
                provider.CommandTimeout = commandTimeout;

                ParameterData surrogateKeyParameter;
                // The list order fixes the PARAM0, PARAM1, ... names, which keeps the insert
                // sentence built next aligned with the values set for each row.
                var parameters = CreateParameterDataList(provider, data, entity, mappings, entity.BusinessKeyMetadata, out surrogateKeyParameter);

                var insert = CreateInsertSentence(entity.EntityKeySource, parameters);
                // The entity name doubles as the generator key name, so surrogate keys come from
                // the BAKeyGenerator entry named after the entity.
                DoFillTable(provider, data, parameters, insert, surrogateKeyParameter, entity.Name);
            }
        }

        private static List<ParameterData> CreateParameterDataList(IDataProvider provider, DataTable data, CEntity entity,
            Dictionary<string, ColumnMapping> mappings, BusinessKeyMetadata businessKey, out ParameterData surrogateKeyParameter)
        {
            // Shared counter, captured by the lambda below, so business-key parameters continue
            // the numbering after the three fixed ones.
            var paramIndex = 0;

            var result = new List<ParameterData>(businessKey.Size + 3);
            // Also returned through the out parameter, so DoFillTable can set a new key on this
            // same object for every row.
            surrogateKeyParameter = CreateParameterData(provider, "PARAM" + paramIndex++, entity.SurrogateKey, EDataType.Int, data);
            result.Add(surrogateKeyParameter);

            // DateTime.Now is read once, while the list is built, not once per row.
            result.Add(CreateParameterData(provider, "PARAM" + paramIndex++, "BAInstanceCacheDate", EDataType.DateTime, DateTime.Now));
            result.Add(CreateParameterData(provider, "PARAM" + paramIndex++, "BAInstanceVirtualState", EDataType.Int, BAInstanceVirtualState.CACHED));

            // AddRange enumerates the lazy Select immediately, so paramIndex advances in
            // business-key order: with two items they become PARAM3 and PARAM4.
            result.AddRange(businessKey.Select(item => CreateParameterDataFromSource(provider, "PARAM" + paramIndex++, mappings, item, data)));

            return result;
        }

        private static void DoFillTable(IDataProvider provider, DataTable data, List<ParameterData> parameters, string insert, ParameterData surrogateKeyParameter, string generatorKeyName)
        {
            foreach (DataRow row in data.Rows)
            {
                surrogateKeyParameter.Parameter.Value = BAKeyGenerator.getKey(generatorKeyName);
                foreach (var parameterData in parameters)
                {
                    // Parameters without a source column keep their current value; DataColumnRef
                    // is null when the named column is absent, because DataTable.Columns[name]
                    // then returns null.
                    if (parameterData.DataColumnRef != null)
                    {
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
        /// Builds a row-bound parameter for an entity attribute. Encrypted attributes use the
        /// internal DBDataType with length 1000000000, unencrypted strings use MaxLength, and any
        /// other type gets 0.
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

        /// <summary>
        /// Builds a row-bound parameter for a business-key item, typed by ColumnType; the length is
        /// set only when MaxLength is above 0, and the parameter is never marked encrypted.
        /// </summary>
        internal static ParameterData CreateParameterDataFromSource(IDataProvider provider, string paramName, Dictionary<string, ColumnMapping> mapping, BusinessKeyMetadataItem refAttribute, DataTable dataToCopy)
        {
            var sourceDataType = refAttribute.ColumnType;
            var parameterLength = 0;

            if (refAttribute.MaxLength > 0)
            {
                parameterLength = refAttribute.MaxLength;
            }

            // The mapping is keyed by the item's ColumnName and yields the DataTable's temp column
            // name; an item with no mapping throws KeyNotFoundException.
            var sourceColumnName = mapping[refAttribute.ColumnName].TempColumnName;
            var sourceDataColumn = dataToCopy.Columns[sourceColumnName];
            var parameter = provider.CreateParameterObject(paramName, sourceDataType, parameterLength, null);
            var parameterData = new ParameterData
            {
                ColumnName = refAttribute.LocalColumnName,
                DataColumnRef = sourceDataColumn,
                Parameter = parameter,
                IsColumnEncrypted = false
            };
            return parameterData;
        }
        #endregion Utility methods
    }
}
