/*
 * Reads and writes virtual entities, each stored as a data row in the entity source table plus a
 * key row in a separate key table. The key row links the surrogate key to the business key
 * columns, an instance virtual state and a cache date. Every method takes a fresh data provider
 * from the factory configured by CEntityDA.Configuration, builds SQL text with named parameters
 * and runs it; the placeholders <BAEntityTable> and <BAKeyTable> are replaced with quoted table
 * names before execution. Inserts go through AddEntity, which can first write the key row via
 * AddEntityKeyInfo and then write the data row under the same surrogate key. Lookups translate
 * between business key and surrogate key and raise CEntityManagerException when a key matches no
 * row or more than one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using PrireNor.EntityManager.Entity.ExternalSourceProperties;
using PrireNor.PAL.Util;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using PrireNor.Defs;

namespace PrireNor.EntityManager.DA
{
    internal class VirtualEntityDA
    {
        /// <summary>
        /// Uses the configuration held by CEntityDA, so providers created here are built from the
        /// same settings as the rest of the entity data access code.
        /// </summary>
        private static CConfiguration Configuration
        {
            get
            {
                return CEntityDA.Configuration;
            }
        }
        /// <summary>
        /// Returns the data provider.
        /// </summary>

        internal static IDataProvider getDataProvider()
        {
            // Each call asks the factory for a new provider. The caller owns it and releases it
            // either with a using block or through DisposeDataProvider.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(Configuration);
        }

        /// <summary>
        /// Disposes the data provider.
        /// </summary>
        /// <param name="m_oDataProvider">The data provider.</param>
        private static void DisposeDataProvider(IDataProvider m_oDataProvider)
        {
            // A provider that is in a transaction is left open, so AddEntity,
            // ReplaceEntityInstanceTokens and GetEntityInstancesTableInt, which release their
            // provider here rather than with using, do not dispose a provider during its
            // transaction. A null provider is ignored.
            if (m_oDataProvider != null && !m_oDataProvider.InTransaction)
            {
                m_oDataProvider.Dispose();
            }
        }

        /// <summary>
        /// Update the entity table.
        /// This method creates an update sql statement for columns to update, then updates the data to the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="columnsToUpdate">The columns to update.</param>
        /// <param name="keyColumnsToUpdate">The columns that use key</param>
        /// <param name="disabledInfo">The disabled column information.</param>
        /// <param name="instanceInfo">The instance cache column information.</param>
        /// <returns></returns>
        internal static bool UpdateEntity(
            VirtualEntityMetadata entity,
            List<CAttribData> columnsToUpdate,
            List<CAttribData> keyColumnsToUpdate,
            DisabledColumnInfo disabledInfo,
            InstanceCacheColumnInfo instanceInfo)
        {
            // The capacities are only initial sizes and the builders grow as needed. sbUpdateList
            // collects SET pairs for the entity source table; sbUpdateKeyList collects SET pairs
            // for the key table.
            var sbUpdateList = new StringBuilder(columnsToUpdate.Count * 10);
            var sbUpdateKeyList = new StringBuilder(keyColumnsToUpdate.Count * 10);

            using (var dataProvider = getDataProvider())
            {
                // The counter i runs across both loops and both flag columns, so every parameter
                // name is unique on the one provider. For example, two data columns, one key-table
                // column and the disabled flag give @param0 and @param1 for the data table, and
                // @param2 and @param3 for the key table.
                int i = 0;
                foreach (var att in columnsToUpdate)
                {
                    string sColumnName = att.Source;

                    // The surrogate key column is never written in SET; it appears only in the
                    // WHERE clause, through @KeyColumn.
                    if (sColumnName != entity.KeyColumn)
                    {
                        var paramName = $"@param{i++}";

                        sbUpdateList.AppendFormat("{0}={1},", sColumnName, paramName);

                        CEntityDA.AddParameter(dataProvider, paramName, att);
                    }
                }

                // Columns in keyColumnsToUpdate go to the key table instead, and the surrogate key
                // column is skipped in the same way.
                foreach (var att in keyColumnsToUpdate)
                {
                    string sColumnName = att.Source;

                    if (sColumnName != entity.KeyColumn)
                    {
                        var paramName = $"@param{i++}";

                        sbUpdateKeyList.AppendFormat("{0}={1},", sColumnName, paramName);

                        CEntityDA.AddParameter(dataProvider, paramName, att);
                    }
                }

                // The disabled flag is written to the key table, under the column name supplied in
                // disabledInfo, as a Boolean parameter of size 1 carrying disabledInfo.Value.
                if (disabledInfo.UpdateValue)
                {
                    var disabledParamName = $"@param{i++}";

                    // Update InstanceEnabled flag.
                    sbUpdateKeyList.AppendFormat("{0}={1},", disabledInfo.ColumnName, disabledParamName);

                    CEntityDA.AddParameter(dataProvider, disabledParamName, EDataType.Boolean, 1, disabledInfo.Value);
                }

                // The cache timestamp always targets the BAInstanceCacheDate column of the key
                // table, whichever columns were passed in.
                if (instanceInfo.UpdateValue)
                {
                    var instanceParamName = $"@param{i++}";

                    // Update timestamp.
                    sbUpdateKeyList.AppendFormat("{0}={1},", "BAInstanceCacheDate", instanceParamName);

                    CEntityDA.AddParameter(dataProvider, instanceParamName, EDataType.DateTime, 0, instanceInfo.Value);
                }

                // When nothing was collected, no SQL runs and the method returns false; the using
                // block still disposes the provider.
                if (sbUpdateList.Length > 0 || sbUpdateKeyList.Length > 0)
                {
                    var entityQuery = new StringBuilder();
                    // Both UPDATE statements below use @KeyColumn.
                    dataProvider.AddParameter("@KeyColumn", EDataType.BigInt, 8, UtilCommons.IsNull(entity.KeyValue), entity.KeyValue);
                    // Both updates are wrapped in the provider's begin and end statement block, so
                    // they go to the database as one command text in a single RunQuery call.
                    entityQuery.Append(dataProvider.DatabaseProperties.BeginStatementBlock);

                    if (sbUpdateList.Length > 0)
                    {
                        // Drops the trailing comma left by the last AppendFormat, so
                        // "A=@param0,B=@param1," becomes "A=@param0,B=@param1".
                        sbUpdateList.Remove(sbUpdateList.Length - 1, 1);

                        entityQuery.Append(" UPDATE ");
                        entityQuery.Append(dataProvider.GetQuotedName(@entity.EntitySource));
                        entityQuery.Append(" SET ");
                        entityQuery.Append(sbUpdateList);
                        entityQuery.Append(" WHERE ");
                        entityQuery.Append(entity.KeyColumn);
                        entityQuery.AppendFormat("= @KeyColumn");
                        entityQuery.Append(" ; ");
                    }

                    if (sbUpdateKeyList.Length > 0)
                    {
                        sbUpdateKeyList.Remove(sbUpdateKeyList.Length - 1, 1);
                        entityQuery.Append(" UPDATE ");
                        entityQuery.Append(entity.EntityKeySource);
                        entityQuery.Append(" SET ");
                        entityQuery.Append(sbUpdateKeyList);
                        entityQuery.Append(" WHERE ");
                        entityQuery.Append(entity.KeyColumn);
                        entityQuery.AppendFormat("= @KeyColumn");
                        entityQuery.Append(" ; ");
                    }

                    entityQuery.Append(dataProvider.DatabaseProperties.EndStatementBlock);

                    // Any database error from this call propagates out of the method after the
                    // using block disposes the provider.
                    dataProvider.RunQuery(entityQuery.ToString());
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="entity">The entity to delete.</param>
        internal static bool DeleteEntity(VirtualEntityMetadata entity)
        {
            using (var dataProvider = getDataProvider())
            {
                // Builds one statement block that deletes the data row and then the key row for
                // the same surrogate key. The single @param0 parameter is bound once and
                // referenced by both DELETE statements.
                var entityQuery = new StringBuilder();
                entityQuery.Append(dataProvider.DatabaseProperties.BeginStatementBlock);
                entityQuery.Append("DELETE FROM ");
                entityQuery.Append(dataProvider.GetQuotedName(@entity.EntitySource));
                entityQuery.Append(" WHERE ");
                entityQuery.Append(entity.KeyColumn);
                entityQuery.Append("= @param" + 0);

                dataProvider.AddParameter(
                    "@param" + 0,
                    EDataType.BigInt,
                    8,
                    UtilCommons.IsNull(entity.KeyValue),
                    entity.KeyValue);

                entityQuery.Append(" ; ");
                entityQuery.Append(" DELETE FROM ");
                entityQuery.Append(entity.EntityKeySource);
                entityQuery.Append(" WHERE ");
                entityQuery.Append(entity.KeyColumn);
                entityQuery.Append("= @param" + 0);
                entityQuery.Append(" ; ");
                entityQuery.Append(dataProvider.DatabaseProperties.EndStatementBlock);

                dataProvider.RunQuery(entityQuery.ToString());
            }
            // The result is always true; failures surface only as exceptions from RunQuery.
            return true;
        }

        /// <summary>
        /// Deletes the entity  data.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns></returns>
        public static bool DeleteEntityKeyData(
            VirtualEntityMetadata entity)
        {
            using (var dataProvider = getDataProvider())
            {
                // Removes only the key table row and leaves the data row in EntitySource
                // untouched. Unlike DeleteEntity, it quotes the key table name and binds the key
                // through the CEntityDA.AddParameter overload that takes only a value.
                var entityQuery = new StringBuilder();
                entityQuery.Append("DELETE FROM ");
                entityQuery.Append(dataProvider.GetQuotedName(entity.EntityKeySource));
                entityQuery.Append(" WHERE ");
                entityQuery.Append(entity.KeyColumn);
                entityQuery.Append(" = @KeyParam0");

                CEntityDA.AddParameter(dataProvider, "@KeyParam0", entity.KeyValue);
                dataProvider.RunQuery(entityQuery.ToString());
            }

            return true;
        }

        /// <summary>
        /// Adds the new entity key.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="businessKey">The business key.</param>
        /// <param name="dtInstanceCacheDate">Instance cached date.</param>
        /// <param name="virtualStatus">Instance virtual status</param>
        /// <returns>The new key</returns>
        internal static EntityKeyInfo AddEntityKeyInfo(
            VirtualEntityMetadata entity,
            BusinessKeyValue businessKey,
            DateTime dtInstanceCacheDate,
            InstanceVirtualStatus virtualStatus = InstanceVirtualStatus.NotSet)
        {
            using (var dataProvider = getDataProvider())
            {
                var entityQuery = new StringBuilder();
                // If UtilCommons.IsEmpty reports the key value as empty, BAKeyGenerator supplies a
                // new key for this entity name. Otherwise the existing surrogate key is reused, so
                // a key row can be created for an entity whose key is already known.
                var surrogateKeyValue =
                    UtilCommons.IsEmpty(entity.KeyValue) ?
                    BAKeyGenerator.getKey(entity.EntityName)
                    : entity.KeyValue;

                // With business key columns A and B and key column Id, the statement reads INSERT
                // INTO <key table> ( Id,A,B,BAInstanceVirtualState,BAInstanceCacheDate ) VALUES (
                // @surrogateKey, @param0,@param1,@intanceStatus, @dateInstance).
                entityQuery.Append("INSERT INTO ");
                entityQuery.Append(entity.EntityKeySource);
                entityQuery.Append(" ( ");
                entityQuery.Append(entity.KeyColumn + ",");
                entityQuery.Append(string.Join(",", businessKey.LocalColumns));
                entityQuery.Append(",");
                entityQuery.Append("BAInstanceVirtualState");
                entityQuery.Append(",");
                entityQuery.Append("BAInstanceCacheDate");
                entityQuery.Append(" ) VALUES ( ");
                entityQuery.Append("@surrogateKey, ");

                dataProvider.AddParameter(
                    "@surrogateKey",
                    EDataType.BigInt,
                    8,
                    UtilCommons.IsNull(surrogateKeyValue),
                    surrogateKeyValue);

                var paramCount = 0;
                // Values are bound by index up to businessKey.Size, while the column list comes
                // from businessKey.LocalColumns, so both must list the same columns in the same
                // order for each value to land in its column. Each parameter is followed by a
                // comma, which also separates the last one from @intanceStatus.
                for (var i = 0; i < businessKey.Size; i++)
                {
                    var columnType = businessKey[i].ColumnType;
                    // CEMUtil.getColumnlength derives the parameter size from the column type and
                    // the actual value.
                    var columnSize = CEMUtil.getColumnlength(columnType, businessKey[i].Value);

                    var paramName = "@param" + paramCount++;
                    entityQuery.Append(paramName + ",");

                    dataProvider.AddParameter(paramName, columnType, columnSize, businessKey[i].Value);
                }

                entityQuery.Append("@intanceStatus, ");

                // The virtual status is stored as its integer value. NotSet is used when the
                // caller passes none; AddEntity passes VIRTUAL_CREATED.
                dataProvider.AddParameter("@intanceStatus", EDataType.Int, 0, (int)virtualStatus);

                entityQuery.Append("@dateInstance)");

                dataProvider.AddParameter("@dateInstance", EDataType.DateTime, 8, dtInstanceCacheDate);

                dataProvider.RunQuery(entityQuery.ToString());

                // The result carries the surrogate key actually written, which AddEntity then uses
                // for the data row; IsNewEntity is reported as false.
                return new EntityKeyInfo
                {
                    SurrogateKeyValue = surrogateKeyValue,
                    BusinessKey = businessKey,
                    InstanceCacheDate = dtInstanceCacheDate,
                    IsNewEntity = false
                };
            }
        }

        /// <summary>
        /// Gets the entity key using attributes the column keys.
        /// </summary>
        /// <param name="entityMetadata">The entity metadata.</param>
        /// <param name="businessKey">The business key value.</param>
        /// <returns>The required entity key</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// </exception>
        internal static EntityKeyInfo GetEntityKeyInfoFromKeyAttribs(
           VirtualEntityMetadata entityMetadata,
           BusinessKeyValue businessKey)
        {
            // A null business key is rejected before any provider is opened.
            if (businessKey == null)
            {
                throw new CEntityManagerException(
                    BaseApplicationException.ENumberError.BAInvalidKey,
                                string.Format(
                                    CResources.GetResourceString(
                                    "CEntityDA_NoBusinessKey",
                                    "CEntity (table {0} Key {1}) - Incorrect definition because, business key is NULL on the External source."),
                                    entityMetadata.EntityName, null),
                    new ArgumentNullException());
            }
            using (var dataProvider = getDataProvider())
            {
                // Builds SELECT KeyColumn,BAInstanceCacheDate FROM the key table WHERE
                // col0=@param0 AND col1=@param1, matching every business key item by equality with
                // a typed parameter.
                var sbSQL = new StringBuilder(businessKey.Size * 10);
                var cParams = 0;
                sbSQL.Append("SELECT ");
                sbSQL.Append(entityMetadata.KeyColumn + ",BAInstanceCacheDate");
                sbSQL.Append(" FROM ");
                sbSQL.Append(entityMetadata.EntityKeySource);
                sbSQL.Append(" WHERE ");

                foreach (BusinessKeyItem auxItem in businessKey)
                {
                    var columnType = auxItem.ColumnType;
                    int columnSize = CEMUtil.getColumnlength(columnType, auxItem.Value);
                    var sParam = "@param" + cParams++;
                    sbSQL.AppendFormat("{0}={1} AND ", auxItem.ColumnName, sParam);
                    dataProvider.AddParameter(sParam, columnType, columnSize, auxItem.Value);
                }

                // Removes the five-character " AND " left after the last condition.
                sbSQL.Remove(sbSQL.Length - 5, 5);
                // The detached result table is disposed when the lookup ends; only the values
                // copied into EntityKeyInfo leave the method.
                using (var auxTable = RunEntityInstanceQuery(dataProvider, sbSQL))
                {
                    // A business key must match exactly one key row. More than one raises
                    // BAKeyDuplicated, carrying the row count; none raises BAEntityDataNotFound.
                    if (auxTable.Rows.Count > 1)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.BAKeyDuplicated,
                            string.Format(
                                CResources.GetResourceString(
                                    "CEntityDA_Data",
                                    "CEntity (table {0} Key {1}) - Error in Entity data: Key duplicated."),
                                entityMetadata.EntityName,
                                businessKey.DisplayValues()),
                            new ArgumentOutOfRangeException(string.Empty, auxTable.Rows.Count, string.Empty));
                    }

                    if (auxTable.Rows.Count == 0)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.BAEntityDataNotFound,
                            string.Format(
                                CResources.GetResourceString(
                                    "CEntityDA_NoData",
                                    "CEntity (table {0} Key {1}) - Entity data not found."),
                                entityMetadata.EntityName,
                                businessKey.DisplayValues()),
                            new ArgumentNullException());
                    }

                    // The surrogate key is taken from the KeyColumn cell as the raw object the row
                    // holds, with no numeric conversion. The cache date is passed through
                    // CEMUtil.GetInstanceCacheDate.
                    var auxRow = auxTable.Rows[0];
                    return new EntityKeyInfo
                    {
                        SurrogateKeyValue = auxRow[entityMetadata.KeyColumn],
                        BusinessKey = businessKey,
                        IsNewEntity = false,
                        InstanceCacheDate = CEMUtil.GetInstanceCacheDate(auxRow["BAInstanceCacheDate"])
                    };
                }
            }
        }

        /// <summary>
        /// Gets the entity key using attributes the surrogate key.
        /// </summary>
        /// <param name="entityMetadata">The entity metadata.</param>
        /// <param name="businessKeyMetadata">The business key metadata.</param>
        /// <param name="surrogateKeyValue">The surrogate key value.</param>
        /// <param name="sourceProperties">The source properties.</param>
        /// <returns>The required entity key</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// </exception>
        internal static EntityKeyInfo GetEntityKeyInfoFromSurrogateKey(
            VirtualEntityMetadata entityMetadata,
            BusinessKeyMetadata businessKeyMetadata,
            object surrogateKeyValue,
            IExternalSourceProperties sourceProperties)
        {
            using (var dataProvider = getDataProvider())
            {
                // Runs the reverse lookup: selects the business key local columns and the cache
                // date from the key table for one surrogate key, then rebuilds the business key
                // from that row.
                var sbSQL = new StringBuilder();
                sbSQL.Append("SELECT ");
                sbSQL.Append(string.Join(",", businessKeyMetadata.LocalColumns) + ",BAInstanceCacheDate");
                sbSQL.Append(" FROM ");
                sbSQL.Append(entityMetadata.EntityKeySource);
                sbSQL.Append(" WHERE ");
                sbSQL.AppendFormat("{0}=@keyColumn", entityMetadata.KeyColumn);

                dataProvider.AddParameter(
                    "@keyColumn",
                    EDataType.BigInt,
                    8,
                    UtilCommons.IsNull(surrogateKeyValue),
                    surrogateKeyValue);

                using (var auxTable = RunEntityInstanceQuery(dataProvider, sbSQL))
                {
                    // Applies the same one-row rule as the business key lookup; the messages show
                    // the surrogate key instead.
                    if (auxTable.Rows.Count > 1)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.BAKeyDuplicated,
                            string.Format(
                                CResources.GetResourceString(
                                    "CEntityDA_Data",
                                    "CEntity (table {0} Key {1}) - Error in Entity data: Key duplicated."),
                                entityMetadata.EntityName,
                                surrogateKeyValue),
                            new ArgumentOutOfRangeException(string.Empty, auxTable.Rows.Count, string.Empty));
                    }

                    if (auxTable.Rows.Count == 0)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.BAEntityDataNotFound,
                            string.Format(
                                CResources.GetResourceString(
                                    "CEntityDA_NoData",
                                    "CEntity (table {0} Key {1}) - Entity data not found."),
                                entityMetadata.EntityName,
                                surrogateKeyValue),
                            new ArgumentNullException());
                    }

                    var auxRow = auxTable.Rows[0];
                    // BusinessKeyFacade, reached through the global service locator, builds the
                    // business key by reading the local columns from auxRow. The SELECT list above
                    // must therefore contain every column in businessKeyMetadata.LocalColumns.
                    var businessKey = ((PublicBusinessKey)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).BusinessKeyFacade.BuildFrom(
                        businessKeyMetadata,
                        auxRow,
                        sourceProperties,
                        null);

                    // The surrogate key passed in is returned as given, not re-read from the row.
                    return new EntityKeyInfo
                    {
                        SurrogateKeyValue = surrogateKeyValue,
                        BusinessKey = businessKey,
                        IsNewEntity = false,
                        InstanceCacheDate = CEMUtil.GetInstanceCacheDate(auxRow["BAInstanceCacheDate"])
                    };
                }
            }
        }

        /// <summary>
        /// Executes the query and return the filled DataTable
        /// </summary>
        /// <param name="dataProvider">The dataparser to execute the query</param>
        /// <param name="sbSQL">The SQL sentence to execute</param>
        /// <returns>A DataTable filled with the result</returns>
        private static DataTable RunEntityInstanceQuery(
            IDataProvider dataProvider,
            StringBuilder sbSQL)
        {
            // The DataSet is disposed on return, so the table is first removed from its Tables
            // collection and handed back detached; the caller owns it from then on.
            using (var ds = dataProvider.RunQuery(sbSQL.ToString(), "ENTITYVALUES", false))
            {
                var dt = ds.Tables["ENTITYVALUES"];
                ds.Tables.Remove("ENTITYVALUES");
                return dt;
            }
        }

        /// <summary>
        /// Adds a new entity to the database.
        /// </summary>
        /// <param name="entityMetadata">The entity.</param>
        /// <param name="htAddCols">Hashtable containing the columns for the INSERT statement.</param>
        /// <param name="bAddEntityCompositeKey">Adds the entity composite key.</param>
        /// <param name="dtInstanceCacheDate">Instance cached date.</param>
        /// <returns>The entity key.</returns>
        internal static object AddEntity(
            VirtualEntityMetadata entityMetadata,
            Dictionary<string, CAttribData> htAddCols,
            bool bAddEntityCompositeKey,
            DateTime dtInstanceCacheDate)
        {
            // Convert.ToInt64 yields 0 for a null key value. This starting value is kept only when
            // no key row is written.
            var surrogateKey = Convert.ToInt64(entityMetadata.KeyValue);

            var sbIntoCols = new StringBuilder(htAddCols.Count * 10);
            var sbValues = new StringBuilder(htAddCols.Count * 10);

            var dataProvider = getDataProvider();

            try
            {
                // With bAddEntityCompositeKey, the key row is inserted first and marked
                // VIRTUAL_CREATED. The surrogate key it used, new from BAKeyGenerator or the
                // existing one, replaces the starting value, so the data row and key row share one
                // key. AddEntityKeyInfo opens and disposes its own provider, separate from
                // dataProvider here.
                if (bAddEntityCompositeKey)
                {
                    var entityKeyInfo = AddEntityKeyInfo(entityMetadata, entityMetadata.BusinessKey, dtInstanceCacheDate, InstanceVirtualStatus.VIRTUAL_CREATED);
                    surrogateKey = Convert.ToInt64(entityKeyInfo.SurrogateKeyValue);
                }

                // ColumnsToAdd fills the column and value lists, binds their parameters on this
                // provider and places the surrogate key last.
                ColumnsToAdd(dataProvider, htAddCols, entityMetadata.KeyColumn, surrogateKey, ref sbIntoCols, ref sbValues);

                if (sbIntoCols.Length == 0 || sbValues.Length == 0)
                {
                    throw new CEntityManagerException(
                        BaseApplicationException.ENumberError.BAEntityNoColumns,
                        $"CEntityDA - Nothing to insert on Entity: '{entityMetadata.EntityName}' - Check Data Model");
                }

                var entityQuery = new StringBuilder();
                entityQuery.Append("INSERT INTO ");
                // Only the data table row is written here, as INSERT INTO <quoted source> (
                // columns ) VALUES ( parameters ).
                entityQuery.Append(dataProvider.GetQuotedName(@entityMetadata.EntitySource));
                entityQuery.Append(" ( " + sbIntoCols + " ) VALUES ( " + sbValues + " ) ");

                dataProvider.RunQuery(entityQuery.ToString());
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }

            // Returns the surrogate key as a boxed long, whichever source it came from.
            return surrogateKey;
        }

        /// <summary>
        /// Gets an entity instance.
        /// </summary>
        /// <param name="entityData">The entity.</param>
        /// <param name="sColList">List of columns to return.</param>
        /// <returns>A datatable containing the entity instance</returns>
        internal static DataTable GetEntityInstanceFromTable(
            VirtualEntityMetadata entityData,
            string sColList)
        {
            var sbSQL = new StringBuilder();

            using (var dataProvider = getDataProvider())
            {
                // sColList is inserted as given, so it must already be a valid column list for
                // EntitySource. The WHERE clause qualifies the key column with the table name and
                // binds the key value as a BigInt.
                sbSQL.Append("SELECT ").Append(sColList);
                sbSQL.Append(" FROM ").Append(entityData.EntitySource);

                // Selecting on database
                sbSQL.Append(" WHERE ").Append(entityData.EntitySource).Append(".").Append(entityData.KeyColumn).Append("= @keyValue");
                dataProvider.AddParameter(
                    "@keyValue",
                    EDataType.BigInt,
                    8,
                    UtilCommons.IsNull(entityData.KeyValue),
                    entityData.KeyValue);

                // EntitySource is passed as both the entity table name and the key table name, so
                // either token, if present, becomes the quoted data table name.
                ReplaceEntityInstanceTokens(sbSQL, entityData.EntitySource, entityData.EntitySource);

                // This method does not dispose the returned table; ownership passes to the caller.
                var auxTable = RunEntityInstanceQuery(dataProvider, sbSQL);
                if (auxTable.Rows.Count > 1)
                {
                    throw new CEntityManagerException(
                        BaseApplicationException.ENumberError.BAKeyDuplicated,
                        string.Format(
                            CResources.GetResourceString(
                                "CEntityDA_Data",
                                "CEntity (table {0} Key {1}) - Error in Entity data: Key duplicated."),
                            entityData.EntityName,
                            entityData.KeyValue),
                        new ArgumentOutOfRangeException(string.Empty, auxTable.Rows.Count, string.Empty));
                }

                if (auxTable.Rows.Count == 0)
                {
                    // When the SOA logger's FlagSOA is 1, a missing row yields null instead of an
                    // exception, so callers must handle a null result in that mode.
                    if (CSOALogger.getSOALogger().FlagSOA == 1)
                    {
                        return null;
                    }

                    throw new CEntityManagerException(
                        BaseApplicationException.ENumberError.BAEntityDataNotFound,
                        string.Format(
                            CResources.GetResourceString(
                                "CEntityDA_NoData",
                                "CEntity (table {0} Key {1}) - Entity data not found."),
                            entityData.EntityName,
                            entityData.KeyValue),
                        new ArgumentNullException());
                }

                return auxTable;
            }
        }

        /// <summary>
        /// Manages the current tokens in query.
        /// </summary>
        /// <param name="sbSQL">The sb SQL.</param>
        /// <param name="sTableName">Name of the table.</param>
        /// <param name="sEntityKeyTableName">Name of the entity key table.</param>
        private static void ReplaceEntityInstanceTokens(StringBuilder sbSQL, string sTableName, string sEntityKeyTableName)
        {
            var auxDataParser = getDataProvider();
            try
            {
                var sDataParserTableName = auxDataParser.GetQuotedName(sTableName);
                // An empty or null key table name falls back to the quoted entity table, so
                // ("Orders", null) replaces both <BAEntityTable> and <BAKeyTable> with the quoted
                // Orders. The provider opened above is used only to quote the names.
                var sDataParserEntityKeyTableName = !string.IsNullOrEmpty(sEntityKeyTableName) ? auxDataParser.GetQuotedName(sEntityKeyTableName) : sDataParserTableName;
                // StringBuilder.Replace edits the caller's builder in place, so the caller sees
                // the substitution even though only the local variable is reassigned.
                sbSQL = sbSQL.Replace(
                        "<BAEntityTable>",
                        sDataParserTableName)
                        .Replace(
                        "<BAKeyTable>",
                        sDataParserEntityKeyTableName);
            }
            finally
            {
                DisposeDataProvider(auxDataParser);
            }
        }

        /// <summary>
        /// Get an internal entity instances list
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="sDisplayColumn">The list of columns to get.</param>
        /// <param name="sFilterColumn">The filter column.</param>
        /// <param name="oFilterValue">The filter value.</param>
        /// <param name="sOrderColumn">The order column.</param>
        /// <param name="sFilterText">The SQL style filter expression.</param>
        /// <param name="sIDsList">List of condition.</param>
        /// <param name="bFillSchema">Boolean valor to determinate if DataTable its fill</param>
        /// <param name="bClosedInstancesTable">if set to <c>true</c> gets data from Instachecache table information.</param>
        /// <param name="htParameters">Collection parameters to attach.</param>
        /// <param name="attDataFilterCol">The attribute filter column.</param>
        /// <param name="attDataOrderCol">The attribute order column.</param>
        /// <param name="iTopReturnRows">Indicate the number of rows to return</param>
        /// <param name="forceProviderOracleNumber">if set to <c>true</c> [force provider oracle number].</param>
        /// <returns>DataTable containing the query results</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// </exception>
        internal static DataTable GetEntityInstancesTableInt(
            IMetadataEntity entity,
            string sDisplayColumn,
            string sFilterColumn,
            object oFilterValue,
            string sOrderColumn,
            string sFilterText,
            string sIDsList,
            bool bFillSchema,
            bool bClosedInstancesTable,
            Dictionary<string, object> htParameters,
            CAttribData attDataFilterCol,
            CAttribData attDataOrderCol,
            int iTopReturnRows,
            bool forceProviderOracleNumber)
        {
            var sbSQL = new StringBuilder();
            // The surrogate key is needed in the result whenever keys come from the key generator
            // or an explicit column list is requested. Only a "*" request on an entity that does
            // not use the key generator skips it.
            var bRetrieveKey = entity.SurrogateKeyType == EntityKeyType.KeyGenerator || sDisplayColumn != "*";
            // These three column names are built by prefixing the entity source name, so source
            // Colors gives guidColors, dsblColors and dplyColors. They are used below to add
            // bookkeeping columns to the query or remove them from the result.
            var virtualFinished = "guid" + entity.Source;
            var enabledColumn = "dsbl" + entity.Source;
            var displayColumn = "dply" + entity.Source;

            var dataProvider = getDataProvider();
            try
            {
                // Headers for query			
                sbSQL.Append("SELECT ");
                // Providers other than Oracle limit rows with TOP in the select list; for Oracle,
                // a ROWNUM condition is added to the WHERE clause further down.
                if (iTopReturnRows > 0 && dataProvider.ProviderType != EProviderType.Oracle)
                {
                    sbSQL.Append("TOP ");
                    sbSQL.Append(iTopReturnRows.ToString());
                    sbSQL.Append(" ");
                }

                // Formulating query desplaying only specified column.

                string sFilter, sIds;
                if (sDisplayColumn != "*")
                {
                    var auxiliaryList = new ArrayList();
                    // The list is split on commas without trimming, so an entry matches only when
                    // it is written exactly like the surrogate key, filter or order column name.
                    auxiliaryList.AddRange(sDisplayColumn.Split(','));

                    // A missing surrogate key is prepended from the key table and followed by ",
                    // ", so the first listed column needs no leading comma in the loop below.
                    if (bRetrieveKey && !auxiliaryList.Contains(entity.SurrogateKey))
                    {
                        sbSQL.AppendFormat("{0}.{1}, ", "<BAKeyTable>", entity.SurrogateKey);
                    }

                    // Filter and order columns are appended to the select list when absent, so
                    // they also appear in the returned table.
                    if (sFilterColumn.Length > 0 && !auxiliaryList.Contains(sFilterColumn))
                    {
                        auxiliaryList.Add(sFilterColumn);
                    }

                    if (sOrderColumn.Length > 0 && !auxiliaryList.Contains(sOrderColumn))
                    {
                        auxiliaryList.Add(sOrderColumn);
                    }

                    for (var i = 0; i < auxiliaryList.Count; i++)
                    {
                        if (i > 0)
                        {
                            sbSQL.Append(",");
                        }

                        var sColumnName = auxiliaryList[i].ToString();

                        // For attribute entities that use the key generator, the surrogate key and
                        // the enabled column are read from the key table; every other column is
                        // qualified with the entity table token.
                        if (entity.SurrogateKeyType == EntityKeyType.KeyGenerator && entity.Type == EntityType.Attribute)
                        {
                            if (sColumnName == entity.SurrogateKey || sColumnName == enabledColumn)
                            {
                                sbSQL.Append("<BAKeyTable>");
                                sbSQL.Append(".");
                                sbSQL.Append(sColumnName);
                                continue;
                            }
                        }

                        sbSQL.Append("<BAEntityTable>");
                        sbSQL.Append(".");
                        sbSQL.Append(sColumnName);
                    }
                }
                else
                {
                    sbSQL.AppendFormat("{0}.*", "<BAEntityTable>");
                }

                if (entity.Type == EntityType.Attribute)
                {
                    // Add the enabled column only.
                    if (sDisplayColumn != "*" && sDisplayColumn.IndexOf(enabledColumn, StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        // The enabled column is appended only when the explicit list does not
                        // already mention it. IndexOf does a case-insensitive substring test on
                        // the whole list text.
                        sbSQL.AppendFormat(", {0}.{1}", "<BAEntityTable>", enabledColumn);
                    }
                }

                // The key table's cache date is added whenever the key is retrieved, except for
                // entities whose source type is DBTable.
                if (bRetrieveKey && entity.SourceType != EntitySourceType.DBTable)
                {
                    sbSQL.AppendFormat(", {0}.{1}", "<BAKeyTable>", "BAInstanceCacheDate");
                }

                sbSQL.Append(" FROM ");
                sbSQL.Append("<BAEntityTable>");

                // If surrogate key type is key generator, add the key table
                if (entity.SurrogateKeyType == EntityKeyType.KeyGenerator)
                {
                    // Entities that use the key generator read from the entity table and the key
                    // table as a comma join; the matching key condition is added after the
                    // filters.
                    sbSQL.Append(",");
                    sbSQL.Append(entity.EntityKeySource);
                }
                sFilter = string.Empty;
                sIds = string.Empty;

                // Apply filter.
                if (sFilterColumn.Length > 0 || sFilterText.Length > 0)
                {
                    if (sFilterColumn.Length > 0)
                    {
                        // The filter parameter is named after the column itself, so filter column
                        // Code gives <BAEntityTable>.Code = @Code.
                        sFilter = string.Format("{0}.{1} = {2}", "<BAEntityTable>", sFilterColumn, "@" + sFilterColumn);
                        // An attribute Id of -1 marks a key column, whose parameter is bound
                        // through AddKeyColumnParameter with the entity's surrogate key type;
                        // other attributes use the regular AddParameter.
                        if (attDataFilterCol.Id == -1)
                        {
                            CEntityDA.AddKeyColumnParameter(dataProvider, "@" + sFilterColumn, attDataFilterCol, entity.SurrogateKeyType);
                        }
                        else
                        {
                            CEntityDA.AddParameter(dataProvider, "@" + sFilterColumn, attDataFilterCol);
                        }
                    }

                    if (sFilterText.Length > 0)
                    {
                        // sFilterText is raw SQL, joined with AND to the column filter. Its
                        // placeholders are bound from htParameters, whose values must all be
                        // CAttribData, and only when filter text is present.
                        sFilter += (sFilter.Length > 0 ? " AND " : string.Empty) + sFilterText;

                        if (htParameters != null)
                        {
                            foreach (var o in htParameters)
                            {
                                CAttribData attDatax = (CAttribData)o.Value;
                                if (attDatax.Id == -1)
                                {
                                    CEntityDA.AddKeyColumnParameter(dataProvider, "@" + (string)o.Key, attDatax, entity.SurrogateKeyType);
                                }
                                else
                                {
                                    CEntityDA.AddParameter(dataProvider, "@" + (string)o.Key, attDatax);
                                }
                            }
                        }
                    }
                }

                // Add list of ids.
                if (sIDsList.Length > 0)
                {
                    // sIDsList is inserted as given between the parentheses of IN and matched
                    // against the surrogate key in the key table.
                    sIds = string.Format("{0}.{1} IN ({2})", "<BAKeyTable>", entity.SurrogateKey, sIDsList);
                }

                if (entity.SourceType == EntitySourceType.ExternalSource)
                {
                    // External source entities are limited to key rows whose virtual state is
                    // VIRTUAL_CREATED, the state AddEntity writes. When there is no earlier
                    // filter, the condition starts with a space instead of AND.
                    sFilter += (sFilter.Length > 0 ? " AND " : " ") + string.Format("{0}.{1} = @{1}", "<BAKeyTable>", "BAInstanceVirtualState");
                    CEntityDA.AddParameter(dataProvider, "@BAInstanceVirtualState", EDataType.Int, 0, (int)InstanceVirtualStatus.VIRTUAL_CREATED);
                }

                // For example, filter column Code, surrogate key Id and IDs 1,2 give WHERE
                // <BAEntityTable>.Code = @Code AND <BAKeyTable>.Id IN (1,2).
                if (sFilter.Length > 0 || sIDsList.Length > 0)
                {
                    sbSQL.Append(" WHERE ");
                    sbSQL.Append(sFilter);
                    sbSQL.Append(sFilter.Length > 0 && sIds.Length > 0 ? " AND " : string.Empty);
                    sbSQL.Append(sIds);
                }

                if (entity.SurrogateKeyType == EntityKeyType.KeyGenerator)
                {
                    // The join condition between the two tables is always added for generator
                    // keys; it opens the WHERE clause when no filter or ID list already did.
                    sbSQL.Append(sFilter.Length > 0 || sIDsList.Length > 0 ? " AND " : " WHERE ");
                    sbSQL.AppendFormat("{0}.{1} = {2}.{1}", "<BAEntityTable>", entity.SurrogateKey, "<BAKeyTable>");
                }

                if (iTopReturnRows > 0 && dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // The Oracle row limit joins the existing WHERE clause when any earlier
                    // condition exists; otherwise it opens one.
                    sbSQL.Append(sFilter.Length > 0 || sIDsList.Length > 0 || entity.SurrogateKeyType == EntityKeyType.KeyGenerator ? " AND " : " WHERE ");
                    sbSQL.Append("ROWNUM <= ");
                    sbSQL.Append(iTopReturnRows.ToString());
                    sbSQL.Append(" ");
                }

                // order by expression.
                sbSQL.Append(" ORDER BY ");
                if (sOrderColumn.Length > 0)
                {
                    // String order columns are wrapped in the provider's OrderByStringTemplate,
                    // whose {0} receives the qualified column; other types are ordered by the
                    // column directly.
                    if (attDataOrderCol.Type == EDataType.VarChar || attDataOrderCol.Type == EDataType.NVarChar)
                    {
                        sbSQL.AppendFormat(
                            dataProvider.DatabaseProperties.OrderByStringTemplate,
                            "<BAEntityTable>." + sOrderColumn);
                    }
                    else
                    {
                        sbSQL.Append("<BAEntityTable>.");
                        sbSQL.Append(sOrderColumn);
                    }
                }
                else
                {
                    // Without an order column, the query orders by the first select column, so the
                    // ORDER BY clause is never left empty.
                    sbSQL.Append("1");
                }

                var bussinessKeyList = entity.BusinessKeyMetadata?.LocalColumns;
                // Tokens are replaced only after the whole statement is assembled. CEntityDA
                // receives the entity and key table names, the business key local columns (null
                // when there is no business key metadata), the entity type and the
                // closed-instances flag.
                CEntityDA.ReplaceEntityInstanceTokens(sbSQL, entity.Source, entity.EntityKeySource, bussinessKeyList, entity.Type, bClosedInstancesTable, "");

                // The first run returns its rows in the ENTITYLIST table of the DataSet;
                // bFillSchema is forwarded unchanged.
                var dsl = dataProvider.RunQuery(sbSQL.ToString(), "ENTITYLIST", entity.Source, bFillSchema);
                var dt = dsl.Tables["ENTITYLIST"];

                // Remove virtual finished column if exist
                bool bRemovedOK = false;
                if (entity.Type == EntityType.Attribute)
                {
                    if (dt.Columns.Contains(virtualFinished))
                    {
                        // With "*" and the enabled column in last position, the virtual finished
                        // column is left for the rerun. Otherwise it is dropped from the DataTable
                        // if the collection allows it, and flagged for the rerun if not.
                        if (sDisplayColumn == "*" && dt.Columns.Contains(enabledColumn) &&
                            dt.Columns[enabledColumn].Ordinal == dt.Columns.Count - 1)
                        {
                            bRemovedOK = true;
                        }
                        else
                        {
                            var dcFinished = dt.Columns[virtualFinished];
                            if (dt.Columns.CanRemove(dcFinished))
                            {
                                dt.Columns.Remove(dcFinished);
                            }
                            else
                            {
                                bRemovedOK = true;
                            }
                        }
                    }
                }

                // Remove display column if it exists
                if (!bRemovedOK && entity.Type == EntityType.Attribute && dt.Columns.Contains(displayColumn))
                {
                    // The display column follows the same rule, checked only when the virtual
                    // finished column did not already force a rerun.
                    if (sDisplayColumn == "*" && dt.Columns.Contains(displayColumn) &&
                        dt.Columns[displayColumn].Ordinal == dt.Columns.Count - 1)
                    {
                        bRemovedOK = true;
                    }
                    else
                    {
                        var dcDisabled = dt.Columns[displayColumn];
                        if (dt.Columns.CanRemove(dcDisabled))
                        {
                            dt.Columns.Remove(dcDisabled);
                        }
                        else
                        {
                            bRemovedOK = true;
                        }
                    }
                }

                // Warning column can't be removed, it isn't include in "*"
                // and can't be removed explicity.
                if (bRemovedOK)
                {
                    // Builds a comma-separated list of every returned column except the virtual
                    // finished and display columns, such as "Id, Name, dsblColors", drops the
                    // final ", " and substitutes the list for entity.Source + ".*" in the SQL
                    // text.
                    var sReplaceColumns = new StringBuilder();

                    foreach (DataColumn dc in dt.Columns)
                    {
                        var ignoreColumn = string.Equals(dc.ColumnName, virtualFinished, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(dc.ColumnName, displayColumn, StringComparison.OrdinalIgnoreCase);

                        if (!ignoreColumn)
                        {
                            sReplaceColumns.Append(dc.ColumnName + ", ");
                        }
                    }

                    sReplaceColumns.Remove(sReplaceColumns.Length - 2, 2);
                    sbSQL.Replace(entity.Source + ".*", sReplaceColumns.ToString());
                    if (sFilterColumn.Length > 0 || sFilterText.Length > 0)
                    {
                        // Filter parameters are rebound through CEntityDA.GetParametersProvider
                        // only when the provider holds none. dataProvider is passed by ref, so the
                        // finally block disposes whichever provider the variable refers to
                        // afterwards.
                        if (dataProvider.Parameters.Count <= 0)
                        {
                            CEntityDA.GetParametersProvider(sFilterColumn, sFilterText, ref sFilter, attDataFilterCol, entity.SurrogateKeyType, htParameters, ref dataProvider);
                        }
                    }

                    dsl = dataProvider.RunQuery(
                        sbSQL.ToString(),
                        "ENTITYLIST",
                        entity.Source,
                        bFillSchema);

                    dt = dsl.Tables["ENTITYLIST"];
                }

                // The surrogate key column becomes the DataTable's primary key. The returned table
                // stays inside the DataSet produced by RunQuery.
                dt.PrimaryKey = new[] { dt.Columns[entity.SurrogateKey] };
                return dt;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Deletes the table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        internal static void DeleteTable(string tableName)
        {
            // Dropping the table is delegated to CEntityDA.DropSyncTempTable with the shared
            // configuration.
            CEntityDA.DropSyncTempTable(Configuration, tableName);
        }

        /// <summary>
        /// Renames the table.
        /// </summary>
        /// <param name="oldTableName">Old name of the table.</param>
        /// <param name="newTableName">New name of the table.</param>
        internal static void RenameTable(string oldTableName, string newTableName)
        {
            using (var dataProvider = getDataProvider())
            {
                // spBA_DB_RenameTable receives both names as VarChar parameters of size 50; unlike
                // the other calls here, they are named without an @ prefix.
                dataProvider.AddParameter("sOldTableName", EDataType.VarChar, 50, oldTableName);
                dataProvider.AddParameter("sNewTableName", EDataType.VarChar, 50, newTableName);

                dataProvider.RunProc("spBA_DB_RenameTable");
            }
        }

        /// <summary>
        /// Creates the temporary table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="tempTableName">Name of the temporary table.</param>
        internal static void CreateTempTable(
            string tableName,
            string tempTableName)
        {
            using (var dataProvider = getDataProvider())
            {
                // spBA_DB_CreateEntityTempTable receives the source and temporary table names as
                // input VarChar parameters of sizes 26 and 30.
                dataProvider.AddParameter("@sTableName", EDataType.VarChar, 26, tableName, EParamDirection.Input);
                dataProvider.AddParameter("@sTempTableName", EDataType.VarChar, 30, tempTableName, EParamDirection.Input);
                dataProvider.RunProc("spBA_DB_CreateEntityTempTable");
            }
        }

        /// <summary>
        /// Gets the count of rows on an entity table
        /// </summary>
        /// <param name="sEntSource">Database table name</param>
        /// <param name="sFilterText">SQL style filter expression</param>
        /// <returns>Count of records</returns>
        internal static int GetEntityTableCount(string sEntSource, string sFilterText)
        {
            using (var dataParser = getDataProvider())
            {
                // count(0) counts every row. sFilterText, when not empty, is appended as given as
                // the WHERE clause.
                var sSql = $"SELECT count(0) FROM {sEntSource}";
                if (!string.IsNullOrEmpty(sFilterText))
                {
                    sSql += $" WHERE {sFilterText}";
                }

                // The single cell at row 0, column 0 of TABLECOUNT is converted to int.
                return Convert.ToInt32(dataParser.RunQuery(sSql, "TABLECOUNT").Tables["TABLECOUNT"].Rows[0][0]);
            }
        }

        /// <summary>
        /// Prepares the columns to add in SQLquery statement.
        /// </summary>
        /// <param name="dataProvider">The dataparser.</param>
        /// <param name="htAddCols">The hash for the columns to insert.</param>
        /// <param name="keyValue">The value of the surrogate key.</param>
        /// <param name="keyColumn">The key column name.</param>
        /// <param name="sbIntoList">The SQL columns list.</param>
        /// <param name="sbValuesList">The SQL values list.</param>
        private static void ColumnsToAdd(
            IDataProvider dataProvider,
            Dictionary<string, CAttribData> htAddCols,
            string keyColumn,
            object keyValue,
            ref StringBuilder sbIntoList,
            ref StringBuilder sbValuesList)
        {
            // Parameters use the prefix @paramI and are numbered in dictionary enumeration order;
            // the key column is skipped, so it does not use a number.
            var i = 0;
            string paramName;
            foreach (var kv in htAddCols)
            {
                var cAttribData = kv.Value;
                var sAttName = kv.Key;

                // A key column entry in htAddCols is skipped, so the surrogate key appears only
                // once: as the last column, with the value passed in keyValue.
                if (sAttName == keyColumn)
                {
                    continue;
                }

                sbIntoList.Append(sAttName);
                sbIntoList.Append(",");

                paramName = $"@paramI{i++}";
                sbValuesList.AppendFormat("{0},", paramName);

                CEntityDA.AddParameter(dataProvider, paramName, cAttribData);
            }

            // Add the surrogate key column at the end
            sbIntoList.Append(keyColumn);
            // Every earlier column left a trailing comma, so the key column and its parameter
            // close both lists. Name and Code with key Id give "Name,Code,Id" and
            // "@paramI0,@paramI1,@paramI2".
            paramName = $"@paramI{i++}";
            sbValuesList.AppendFormat(paramName);
            // The key is bound as an eight-byte BigInt, matching the long that AddEntity passes
            // in.
            dataProvider.AddParameter(
                paramName,
                EDataType.BigInt,
                8,
                UtilCommons.IsNull(keyValue),
                keyValue);
        }
    }
}
