using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Text;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.EntityManager.DA.EntityDACache;
using Prirenor.Injection;
using PrireNor.Log;
using PrireNor.PAL.Util;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using Prirenor.DataServices;
using System.ComponentModel;
using Polly;
using System.Linq;
using System.Collections.Concurrent;


namespace PrireNor.EntityManager.DA
{
    /// <exclude/>
    public partial class CEntityDA : IDisposable
    {
        #region Instance methods
        /// <summary>
        /// Executes the sql to update an entity instance
        /// </summary>
        /// <param name="sEntSource">source value for the entity record in the database - typically v.table name in the database</param>
        /// <param name="sKeyColumn">column name of the single key column. Non-null if entity has single auto-increment column. Null if entity has multiple key columns and therefore no auto-increment column</param>
        /// <param name="sEntityKeySource">table name of the entity's corresponding entity key table (containing the key attributes and no non-key attributes). Null if the entity does not have such a table</param>
        /// <param name="arrsKeyColumns">Source names of ALL key columns (>1 if entity has multiple key columns). Albeit the key columns has only one element, this is necessary to distinguish a single field key from a multiple fields key. </param>
        /// <param name="oKeyValue">If entity has single key column (single auto-increment), this contains the value of the key column</param>
        /// <param name="eKeyType">Indicates whether the entity has one or multiple key columns</param>
        /// <param name="arrKeyAttribsData">Key attribute data. Null if entity has one key column</param>
        /// <param name="htUpdateCols">Attributes to update</param>
        /// <param name="bDisabledChange">Whether there was an Enabled/Disabled change</param>
        /// <param name="bNewDisabled">The new disabled value if there was an Enabled/Disabled change</param>
        internal static bool SingleUpdateEntity(string sEntSource, string sKeyColumn, string sEntityKeySource, string[] arrsKeyColumns, object oKeyValue, EntityKeyType eKeyType, CAttribData[] arrKeyAttribsData, Dictionary<string /* updated AttribSource */, CAttribData> htUpdateCols, bool bDisabledChange, bool bNewDisabled, DateTime dtInstanceCacheDate)
        {
            var sbUpdateCols = new StringBuilder(htUpdateCols.Count * 10);

            // Prepare the entityKey columns set if this an entityKey update
            var sbUpdateKeyCols = new StringBuilder(arrsKeyColumns != null ? arrsKeyColumns.Length * 10 : 0);

            // The comparer is shared by the sort and the binary search below, and the two must
            // stay the same.
            var comp = new CaseInsensitiveComparer(); // comparer must be case insensitive so that "Id" == "ID"
            // The provider is disposed at the end of the using block, including on the early
            // return false.
            using (IDataProvider dp = getDataProvider())
            {
                string[] arrsSortedKeyColumns = null;
                if (arrsKeyColumns != null)
                {
                    // Sort array in order to perform fast lookups
                    arrsSortedKeyColumns = (string[])arrsKeyColumns.Clone();
                    // Array.BinarySearch only finds matches when it uses the same comparer the
                    // array was sorted with. Sorting and searching with the same case-insensitive
                    // comparer means an attribute source "ID" matches a key column "Id". A clone
                    // is sorted so the caller's arrsKeyColumns keeps its order, which the
                    // multiple-key WHERE clause still uses.
                    Array.Sort(arrsSortedKeyColumns, comp);
                }

                int i = 0;
                foreach (var update in htUpdateCols)
                {
                    CAttribData attribData = update.Value;
                    string sAttribSource = attribData.Source;
                    // The single auto-increment key column is never put in the SET list. Its value
                    // identifies the row through @KeyColumn instead.
                    if (sAttribSource == sKeyColumn)
                        continue;

                    // Parameter names are numbered only for attributes that are kept, so skipping
                    // the key column leaves no gaps. For example, updates {A, Id, B} with Id as
                    // the key column give @param0 for A and @param1 for B.
                    string parameterName = String.Format("@param{0}", i++);
                    sbUpdateCols.AppendFormat("{0}={1},", update.Key, parameterName);

                    // Handle entity key table
                    AddParameter(dp, parameterName, attribData);
                    // A key attribute is written to both tables: once in the entity table SET list
                    // and again in the entity key table SET list. Both SET lists reuse the same
                    // parameter name, so only one parameter is added to the provider.
                    if (arrsSortedKeyColumns != null && Array.BinarySearch(arrsSortedKeyColumns, sAttribSource, comp) >= 0)
                    {
                        sbUpdateKeyCols.AppendFormat("{0}={1},", update.Key, parameterName);
                    }
                }

                #region If disabled is the key column, update in data table for entityKey and not the original entity

                if (bDisabledChange)
                {
                    (eKeyType == EntityKeyType.Multiple ? sbUpdateKeyCols : sbUpdateCols).AppendFormat("{0}{1}=@{0},", DisabledColumnPrefix, sEntSource);
                    AddParameter(dp, "@" + DisabledColumnPrefix, EDataType.Boolean, 1, bNewDisabled);
                }
                #endregion
                // A cache date at or below the SQL minimum counts as "not set" and is left out.
                // Values below that minimum could not be stored in an SQL datetime column. The
                // cache date column only exists in the entity key table.
                if (dtInstanceCacheDate > SqlDateTime.MinValue.Value)
                {
                    sbUpdateKeyCols.AppendFormat("{0}=@{0},", "BAInstanceCacheDate");
                    AddParameter(dp, "@BAInstanceCacheDate", EDataType.DateTime, 0, dtInstanceCacheDate);
                }
                // The method returns false only when nothing was added to either SET list, and
                // then no query is run. An empty htUpdateCols with no disabled change and no cache
                // date runs no query.
                if (sbUpdateCols.Length > 0 || sbUpdateKeyCols.Length > 0)
                {
                    var completeQuery = new StringBuilder();
                    // Begin block statements
                    completeQuery.Append(dp.DatabaseProperties.BeginStatementBlock);

                    // Build SQL query to execute - entity update
                    if (sbUpdateCols.Length > 0)
                    {
                        sbUpdateCols.Remove(sbUpdateCols.Length - 1, 1); // Remove final ','

                        completeQuery.Append(" UPDATE ");
                        completeQuery.Append(dp.GetQuotedName(sEntSource));
                        completeQuery.Append(" SET ");
                        completeQuery.Append(sbUpdateCols.ToString());
                        completeQuery.Append(" WHERE ");
                        // Single-key entities are matched by their key column. Multiple-key
                        // entities are matched on every key column with its value from
                        // arrKeyAttribsData.
                        if (eKeyType != EntityKeyType.Multiple)
                        {
                            completeQuery.Append(sKeyColumn);
                            completeQuery.AppendFormat("= @KeyColumn");
                            AddKeyColumnParameter(dp, "@KeyColumn", oKeyValue, eKeyType);
                        }
                        else
                        {
                            // Add where clauses for all key columns/values
                            AddEntityKeyWhereClauses(dp, completeQuery, sEntSource, arrsKeyColumns, arrKeyAttribsData);
                        }
                        completeQuery.Append(" ; ");
                    }

                    // Build SQL query to execute - entityKey update
                    if (sbUpdateKeyCols.Length > 0)
                    {
                        sbUpdateKeyCols.Remove(sbUpdateKeyCols.Length - 1, 1); // Remove final ','

                        completeQuery.Append(" UPDATE ");
                        // The entity key table is always matched on sKeyColumn. When this UPDATE
                        // is emitted, sKeyColumn and oKeyValue must therefore be set, even for
                        // multiple-key entities.
                        completeQuery.Append(sEntityKeySource);
                        completeQuery.Append(" SET ");
                        completeQuery.Append(sbUpdateKeyCols.ToString());
                        completeQuery.Append(" WHERE ");
                        completeQuery.Append(sKeyColumn);
                        completeQuery.AppendFormat("= @KeyColumn");
                        completeQuery.Append(" ; ");
                        // If the entity UPDATE already added @KeyColumn, it is added a second time
                        // here with the same value.
                        AddKeyColumnParameter(dp, "@KeyColumn", oKeyValue, eKeyType);
                    }

                    // End block statements
                    completeQuery.Append(dp.DatabaseProperties.EndStatementBlock);

                    // Update rows
                    dp.RunQuery(completeQuery.ToString());
                }
                else
                {
                    // No update performed
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Logs an entity instance update
        /// </summary>
        /// <param name="sKeyColumn">the entity pk column name (idCase, idWorkItem, etc)</param>
        /// <param name="oKeyValue">the value of the entity instance pk</param>
        /// <param name="htUpdateCols">attributes updated</param>
        internal static void LogUpdateEntity(string sKeyColumn, object oKeyValue, Dictionary<string /* updated AttribSource */, CAttribData> htUpdateCols, int idEntity, long idWorkitem, int idUser, bool bDisabledChange, bool bNewDisabled)
        {
            // As the log operations are independent of operations in BDD, should we attempt to save log info?
            if (!CheckForSaveLog(idWorkitem, idUser))
                return;

            // Log entity instance. Get the primary key of the log table, which we'll need later when adding the attribute logs.
            var entityLog = RunEntityLogClause(idEntity, oKeyValue, idWorkitem, idUser, EntityLogType.Update, bDisabledChange, bNewDisabled);

            // Log attributes
            foreach (object item in htUpdateCols)
            {
                // Each item is cast back to KeyValuePair because the loop variable is typed as
                // object. This only holds while htUpdateCols is a Dictionary<string, CAttribData>.
                var updateItem = (KeyValuePair<string, CAttribData>)item;
                CAttribData attribData = updateItem.Value;
                // The skip compares the dictionary key, not attribData.Source, with sKeyColumn.
                // The comparison is ordinal and case-sensitive.
                if (updateItem.Key == sKeyColumn)
                    continue;

                // Every attribute log row points to the entity log row created above. The entity
                // log must therefore be written before any attribute log.
                RunAttribLogClause(attribData.Id, attribData.Value, entityLog);
            }
        }

        /// <summary>
        /// Logs an update made on the Users entity (xpeuser)
        /// No entity user instance pks are logged (the user id column must always be named idUser.
        /// </summary>
        /// <param name="oKeyValue">the value of the entity instance pk</param>
        /// <param name="htUpdateCols">attributes updated</param>
        public static void LogUpdateEntityUser(object oKeyValue, Dictionary<string /* updated AttribSource */, CAttribData> htUpdateCols, int idWorkitem, int idUser)
        {
            // The Users entity is logged with entity id 1, key column "idUser" and no disabled
            // change.
            LogUpdateEntity("idUser", oKeyValue, htUpdateCols, 1, idWorkitem, idUser, false, false);
        }

        /// <summary>
        /// Deletes an instance from an entity
        /// </summary>
        /// <param name="sEntSource">the source of the entity: typically the name of the table in DB</param>
        /// <param name="sEntityKeySource">source for the entity key table, which will also be deleted (for entities with multiple key columns)</param>
        public static bool DeleteEntity(string sEntSource, string sKeyColumn, string sEntityKeySource, string[] arrsKeyColumns, object oKeyValue, CAttribData[] arrKeyAttribsData, EntityKeyType eKeyType)
        {
            // The provider is created outside the try block, so a failure while creating it has
            // nothing to dispose.
            var dp = getDataProvider();
            try {
                var sbDeleteQuery = new StringBuilder();

                sbDeleteQuery.Append(dp.DatabaseProperties.BeginStatementBlock);  // Begin block statements

                // Delete from entity's table
                sbDeleteQuery.Append("DELETE FROM ");
                sbDeleteQuery.Append(dp.GetQuotedName(sEntSource));
                sbDeleteQuery.Append(" WHERE ");
                if (eKeyType != EntityKeyType.Multiple)
                {
                    sbDeleteQuery.Append(sKeyColumn);
                    // The parameter is named after the key column itself, for example "@idCase"
                    // for key column idCase.
                    sbDeleteQuery.Append("= @" + sKeyColumn);
                    AddKeyColumnParameter(dp, "@" + sKeyColumn, oKeyValue, eKeyType);
                }
                else
                {
                    // For multiple-key entities the entity row is matched on all key columns and
                    // values.
                    AddEntityKeyWhereClauses(dp, sbDeleteQuery, sEntSource, arrsKeyColumns, arrKeyAttribsData);
                }
                sbDeleteQuery.Append(" ; ");


                // Also have to delete row from entityKey table (instead of disabling row)
                if (eKeyType == EntityKeyType.Multiple)
                {
                    // With multiple key columns, the entity key row is removed as well, matched on
                    // sKeyColumn and oKeyValue. Both DELETE statements run in one statement block,
                    // entity table first.
                    sbDeleteQuery.Append(" DELETE FROM ");
                    sbDeleteQuery.Append(sEntityKeySource);
                    sbDeleteQuery.Append(" WHERE ");
                    sbDeleteQuery.Append(sKeyColumn);
                    sbDeleteQuery.Append("= @" + sKeyColumn);
                    // This adds the same key parameter name a second time when the entity DELETE
                    // already used it.
                    AddKeyColumnParameter(dp, "@" + sKeyColumn, oKeyValue, eKeyType);

                    sbDeleteQuery.Append(" ; ");
                }

                sbDeleteQuery.Append(dp.DatabaseProperties.EndStatementBlock);  // End block statements

                // Run delete query
                dp.RunQuery(sbDeleteQuery.ToString());
                // The method returns true whenever the query runs without throwing, whether or not
                // any rows matched.
                return true;
            } finally {
                DisposeDataProvider(dp);
            }
        }

        /// <summary>
        /// Logs an entity instance deletion
        /// </summary>
        /// <param name="sKeyColumn">the entity pk column name (idCase, idWorkItem, etc)</param>
        /// <param name="oKeyValue">the value of the entity instance pk</param>
        /// <param name="htDeleteCols">attributes deleted</param>
        /// <remarks>
        /// We should always log from UserService, but this is taken from the CUser class which is no longer used (it is old and not maintained)
        /// Anyway, this method should only be used for logging deletion of cases, being compliant, for example, with signed documents
        /// </remarks>
        internal static void LogDeleteEntity(string sKeyColumn, object oKeyValue, int idEntity, long idWorkitem, int idUser, Dictionary<string /* attrib source */, CAttribData> htDeleteCols)
        {
            // As the log operations are independent of operations in BDD, should we attempt to save log info?
            if (!CheckForSaveLog(idWorkitem, idUser))
                return;

            // Log entity instance
            var entityLog = RunEntityLogClause(idEntity, oKeyValue, idWorkitem, idUser, EntityLogType.Delete, false, false);

            // Log attributes
            foreach (object item in htDeleteCols)
            {
                // The attribute entries are logged against the delete entity log row, skipping the
                // key column entry.
                var deleteItem = (KeyValuePair<string, CAttribData>)item;
                CAttribData attribData = deleteItem.Value;
                if (deleteItem.Key == sKeyColumn)
                    continue;

                RunAttribLogClause(attribData.Id, attribData.Value, entityLog);
            }
        }

        /// <summary>
        /// Logs a User deletion made on the Users entity (xpeuser)
        /// </summary>
        /// <param name="sKeyColumn">the entity pk column name ("idUser")</param>
        /// <param name="oKeyValue">the value of the entity instance pk</param>
        /// <param name="htDeleteCols">attributes deleted</param>
        public static void LogDeleteEntityUser(string sKeyColumn, object oKeyValue, int idEntity, long idWorkitem, int idUser, Dictionary<string /* attrib source */, CAttribData> htDeleteCols)
        {
            // As the log operations are independent of operations in BDD, should we attempt to save log info?
            if (!CheckForSaveLog(idWorkitem, idUser))
                return;

            // Log entity instance
            var entityLog = RunEntityLogClause(idEntity, oKeyValue, idWorkitem, idUser, EntityLogType.Delete, false, false);

            // Log attributes
            foreach (object item in htDeleteCols)
            {
                // This is the same logging as LogDeleteEntity, but with the key column name
                // supplied by the caller.
                var deleteItem = (KeyValuePair<string, CAttribData>)item;
                CAttribData attribData = deleteItem.Value;
                if (deleteItem.Key == sKeyColumn)
                    continue;

                RunAttribLogClause(attribData.Id, attribData.Value, entityLog);
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Updates an entity's entityKey table with the specified source key columns
        /// </summary>
        public static object AddEntityKeyInfo(string sEntName, string sEntSource, string sEntSurrogateKey, string sEntityKeySource, string[] arrsKeyColumns, object[] arrKeyValues, EDataType[] typeValues,DateTime dtInstanceCacheDate,int finalEnt)
        {
            // Build query string
            var dataProvider = getDataProvider();

            StringBuilder sbQuery = new StringBuilder();
            // The quoted value strings are built here but are not used in the INSERT, which binds
            // @param parameters instead.
            String[] arrKeyValuesStrings = new String[arrKeyValues.Length];
            int index = 0;
            foreach (Object item in arrKeyValues)
                arrKeyValuesStrings[index++] = Prirenor.DA.CDAUtil.GetQuotedValue(item);

            // The surrogate key is taken from the key generator for the entity name, not from an
            // identity column. The same value is both inserted and returned. Convert.ToInt64
            // throws if the generator's value is not numeric.
            var iD = Convert.ToInt64(BAKeyGenerator.getEntityKey(sEntName));

            // Insert into entityKey table
            sbQuery.Append("INSERT INTO ");
            sbQuery.Append(sEntityKeySource);
            sbQuery.Append(" ( ");
            sbQuery.Append(sEntSurrogateKey + ",");
            // Column order must match the value order: surrogate key, each key column in
            // arrsKeyColumns order, cache date, then finalEnt. arrKeyValues and typeValues must
            // have at least as many entries as arrsKeyColumns.
            sbQuery.Append(string.Join(",", arrsKeyColumns));
            sbQuery.Append(",");
            sbQuery.Append("BAInstanceCacheDate");
            sbQuery.Append(", finalEnt ");
            sbQuery.Append(" ) VALUES ( ");

            sbQuery.Append(iD + ",");
            for (int i = 0; i < arrsKeyColumns.Length; i++)
            {

                var value = arrKeyValues[i];
                var type = typeValues[i];


                // The parameter size comes from the attribute's data type and its actual value.
                var columnLength = CEMUtil.getColumnlength(type, value);


                sbQuery.Append("@param" + i + ",");

                    dataProvider.AddParameter("@param" + i, type,
                        columnLength, CEMUtil.GetNewValue(value, type));

            }
            sbQuery.Append("@sTableName, ");
            sbQuery.Append("@finalEnt )");
            // The @sTableName parameter carries the instance cache date and fills the
            // BAInstanceCacheDate column.
            dataProvider.AddParameter("@sTableName", EDataType.DateTime, 8, dtInstanceCacheDate);
            dataProvider.AddParameter("@finalEnt", EDataType.Int, 4, finalEnt);

            try {
                dataProvider.RunQuery(sbQuery.ToString());
                return iD;
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        public static void UpdatInstanceVirtualStatus(string sEntSource, string sKeyColumn, object oKeyValue, string sEntityKeySource, InstanceVirtualStatus eStatus)
        {
            // The status is written into the SQL text as its integer value. The table and column
            // names come straight from the arguments and are not quoted.
            string sSQL =
                String.Format("UPDATE {0} SET {1} = {2} WHERE {3} = @keyValue", sEntityKeySource, BAInstanceVirtualStatePrefix,
                    ((int) eStatus), sKeyColumn);
            // Build SQL query to execute - entity update
            var dp = getDataProvider();
            try
            {
                // The parameter is added as "keyValue" while the SQL refers to @keyValue.
                dp.AddParameter("keyValue", oKeyValue);
                dp.RunQuery(sSQL);
            }
            finally
            {
                DisposeDataProvider(dp);
            }

        }

        public static void SetVirtualStatusAsDeleted(string sEntSource, DataTable dtEntInterface)
        {
            // This statement has no WHERE clause, so every row of sEntSource gets the Deleted
            // virtual status. sEntSource and dtEntInterface are not used for filtering.
            var sSQl = String.Format("UPDATE {0} SET {1} = {2}", sEntSource, BAInstanceVirtualStatePrefix,
                (int) InstanceVirtualStatus.DeletedFromExtSrc);
            var dp = getDataProvider();
            try
            {
                dp.RunQuery(sSQl);
            }
            finally
            {
                DisposeDataProvider(dp);
            }
        }

        /// <summary>
        /// Deterime the list of entities from entity to "finalent". The list
        /// will be ordered "bottom-to-top"
        /// </summary>
        /// <param name="idEntity">Bottom entity</param>
        /// <returns>List of entities ordered bottom-to-top</returns>
        internal static List<IMetadataEntity> GetEntityHierarchy(int idEntity)
        {
            // Determine the hierarchy of entities
            int finalEnt = idEntity;
            List<IMetadataEntity> lstEntityHierarchy = new List<IMetadataEntity>();
            while (true)
            {
                // The hierarchy is walked through each entity's Extend id until an entity with
                // Extend 0 is found. For example, 12 extending 5 extending 0 gives [12, 5]. A
                // cycle in Extend would never end the loop.
                IMetadataEntity entityRow = CEntityManager.GetEntityForMetadata(finalEnt);
                lstEntityHierarchy.Add(entityRow);
                if (entityRow.Extend == 0)
                {
                    break;
                }
                finalEnt = entityRow.Extend;
            }

            return lstEntityHierarchy;
        }

        #endregion

        #region Get info

        /// <summary>
        /// Gets an unordered list of entity metadata
        /// </summary>
        /// <param name="entityId">Entity id</param>
        /// <returns>list with entity metadata</returns>
        public static DataTable GetEntityMetaData(int entityId, bool includeMetadata)
        {
            return DatabaseDataProvider.GetEntityMetadataTable(entityId, includeMetadata);
        }

        public static EntitySourceType GetEntityType(int entityId)
        {
            // A null entSrcType is read as Table.
            return UtilCommons.NullToEnum(GetEntityRow(entityId)["entSrcType"], EntitySourceType.DBTable);
        }

        internal static EntityMetadata GetEntityMetadata(int entityId)
        {
            var entityRow = GetEntityRow(entityId);
            var entityType = UtilCommons.NullToEnum(entityRow["entSrcType"], EntitySourceType.DBTable);
            // The entReplicated value is read through its string form, so a null value becomes an
            // empty string before parsing.
            var isReplicated = UtilCommons.ReadBoolean(entityRow["entReplicated"].ToString());

            return new EntityMetadata
            {
                EntityType = entityType,
                IsReplicated = isReplicated
            };
        }
        
        private static DataRow GetEntityRow(int entityId)
        {
            return DatabaseDataProvider.GetEntitySourceTypeRow(entityId);
        }

        /// <summary>
        /// Gets an unordered list of all entities attribures metadata
        /// removing those attributes that belong to the "View Entity" types
        /// </summary>
        public static DataTable GetAllEntitiesAttributesMetadata()
        {
            // Pick the version of the 'seed query' depending on the context
            // (system is being upgraded to 11.2 or not)
            if (_isUpgrading)
            {
                return GetAllEntitiesAttributesMetadataBefore11_2();
            }
            else
            {
                return GetAllEntitiesAttributesMetadataAfter11_2();
            }
        }

        /// <summary>
        /// Return the attributes metadata table
        /// </summary>
        /// <returns>the attributes metadata table</returns>
        private static DataTable GetAllEntitiesAttributesMetadataBefore11_2()
        {
            var dataProvider = getDataProvider();
            try {

                // Under Oracle, DefaultValue is a CLOB, so an empty CLOB is turned into NULL to
                // match other providers. The other providers read the column directly.
                string defaultValueSource = dataProvider.ProviderType == EProviderType.Oracle ? "CASE WHEN dbms_lob.compare(ATTRIB.DefaultValue , empty_clob()) = 0 THEN NULL ELSE ATTRIB.DefaultValue END COLUMN_DEFAULT, " : "ATTRIB.DefaultValue COLUMN_DEFAULT, ";

                string sQuery =
                    String.Format(
                        @"SELECT * FROM (SELECT ATTRIB.idAttrib, ATTRIB.attribName, ATTRIB.attribDisplayName, ATTRIB.attribDescription, ATTRIB.attribHelpText, ATTRIB.attribType, ATTRIB.attribAttributeType, ATTRIB.attribSrc, ATTRIB.idEnt, ATTRIB.idEntRelated, ATTRIB.attribExtSrc, ATTRIB.attribExclExtSrc, ATTRIB.attribAutoExtSrc, ATTRIB.attribDisplayOrder, ATTRIB.attribSize, ATTRIB.DataType DATA_TYPE, ATTRIB.AttribSize CHARACTER_MAXIMUM_LENGTH, ATTRIB.NumericPrecision NUMERIC_PRECISION, ATTRIB.NumericScale NUMERIC_SCALE, " + defaultValueSource + "ATTRIB.dplyAttrib, ATTRIB.idContentType, ATTRIB.guidAttrib, ATTRIB.automapped, NULL AS IDENTITY_SEED FROM ENTITY INNER JOIN ATTRIB ON ENTITY.idEnt = ATTRIB.idEnt UNION ALL SELECT -idEnt idAttrib, ENTITY.entSurrogateKeyResolved attribName, NULL attribDisplayName, NULL attribDescription, NULL attribHelpText, NULL attribType, NULL attribAttributeType, ENTITY.entSurrogateKeyResolved attribSrc, idEnt, NULL idEntRelated, NULL attribExtSrc, NULL attribExclExtSrc, NULL attribAutoExtSrc, NULL attribDisplayOrder, NULL attribSize, attribDescColumns.DATA_TYPE DATA_TYPE, 0 CHARACTER_MAXIMUM_LENGTH, COALESCE(attribDescColumns.NUMERIC_PRECISION,0) NUMERIC_PRECISION, COALESCE(attribDescColumns.NUMERIC_SCALE, 0) NUMERIC_SCALE, NULL COLUMN_DEFAULT, NULL, NULL, NULL, NULL, {0}fnBA_DB_IdentitySeed(ENTITY.entSrc) AS IDENTITY_SEED FROM (select a.*, (case when entSurrogateKey is null then 'id' {1} entSrc else entSurrogateKey end) entSurrogateKeyResolved from ENTITY a) ENTITY LEFT JOIN vwba_sync_attribdesccolumns attribDescColumns ON attribDescColumns.TABLE_NAME = UPPER(ENTITY.entSrc) and attribDescColumns.COLUMN_NAME = UPPER(ENTITY.entSurrogateKeyResolved) WHERE ENTITY.entSrcType != @entSrcType) A ORDER BY AttribDisplayOrder, attribDisplayName ",
                            dataProvider.DatabaseProperties.GetFunctionPrefix(dataProvider.DatabaseConfiguration),
                            dataProvider.DatabaseProperties.ConcatSymbol);

                // SourceType Query
                dataProvider.AddParameter("@entSrcType", EDataType.Int, 4, (int)EntitySourceType.DatabaseView);

                // Executes query
                DataSet dsAttribs = dataProvider.RunQuery(sQuery, "ENTITYATTRIBS");

                // Get result and order the attribs 
                DataTable dtAttribs = dsAttribs.Tables["ENTITYATTRIBS"];
                return dtAttribs;
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Return the attributes metadata table
        /// </summary>
        /// <returns>the attributes metadata table</returns>
        private static DataTable GetAllEntitiesAttributesMetadataAfter11_2()
        {
            var dataProvider = getDataProvider();
            try {

                string defaultValueSource = dataProvider.ProviderType == EProviderType.Oracle ? "CASE WHEN dbms_lob.compare(VWBA_ATTRIB.DefaultValue , empty_clob()) = 0 THEN NULL ELSE VWBA_ATTRIB.DefaultValue END COLUMN_DEFAULT, " : "VWBA_ATTRIB.DefaultValue COLUMN_DEFAULT, ";

                // This query matches the one above but reads from the VWBA_ENTITY and VWBA_ATTRIB
                // views.
                string sQuery =
                    String.Format(
                        @"SELECT * FROM (SELECT VWBA_ATTRIB.idAttrib, VWBA_ATTRIB.attribName, VWBA_ATTRIB.attribDisplayName, VWBA_ATTRIB.attribDescription, VWBA_ATTRIB.attribHelpText, VWBA_ATTRIB.attribType, VWBA_ATTRIB.attribAttributeType, VWBA_ATTRIB.attribSrc, VWBA_ATTRIB.idEnt, VWBA_ATTRIB.idEntRelated, VWBA_ATTRIB.attribExtSrc, VWBA_ATTRIB.attribExclExtSrc, VWBA_ATTRIB.attribAutoExtSrc, VWBA_ATTRIB.attribDisplayOrder, VWBA_ATTRIB.attribSize, VWBA_ATTRIB.DataType DATA_TYPE, VWBA_ATTRIB.AttribSize CHARACTER_MAXIMUM_LENGTH, VWBA_ATTRIB.NumericPrecision NUMERIC_PRECISION, VWBA_ATTRIB.NumericScale NUMERIC_SCALE, " + defaultValueSource + "VWBA_ATTRIB.dplyAttrib, VWBA_ATTRIB.idContentType, VWBA_ATTRIB.guidAttrib, VWBA_ATTRIB.automapped, NULL AS IDENTITY_SEED FROM VWBA_ENTITY INNER JOIN VWBA_ATTRIB ON VWBA_ENTITY.idEnt = VWBA_ATTRIB.idEnt UNION ALL SELECT -idEnt idAttrib, VWBA_ENTITY.entSurrogateKeyResolved attribName, NULL attribDisplayName, NULL attribDescription, NULL attribHelpText, NULL attribType, NULL attribAttributeType, VWBA_ENTITY.entSurrogateKeyResolved attribSrc, idEnt, NULL idEntRelated, NULL attribExtSrc, NULL attribExclExtSrc, NULL attribAutoExtSrc, NULL attribDisplayOrder, NULL attribSize, attribDescColumns.DATA_TYPE DATA_TYPE, 0 CHARACTER_MAXIMUM_LENGTH, COALESCE(attribDescColumns.NUMERIC_PRECISION,0) NUMERIC_PRECISION, COALESCE(attribDescColumns.NUMERIC_SCALE, 0) NUMERIC_SCALE, NULL COLUMN_DEFAULT, NULL, NULL, NULL, NULL, {0}fnBA_DB_IdentitySeed(VWBA_ENTITY.entSrc) AS IDENTITY_SEED FROM (select a.*, (case when entSurrogateKey is null then 'id' {1} entSrc else entSurrogateKey end) entSurrogateKeyResolved from VWBA_ENTITY a) VWBA_ENTITY LEFT JOIN vwba_sync_attribdesccolumns attribDescColumns ON attribDescColumns.TABLE_NAME = UPPER(VWBA_ENTITY.entSrc) and attribDescColumns.COLUMN_NAME = UPPER(VWBA_ENTITY.entSurrogateKeyResolved) WHERE VWBA_ENTITY.entSrcType != @entSrcType) A ORDER BY AttribDisplayOrder, attribDisplayName ",
                            dataProvider.DatabaseProperties.GetFunctionPrefix(dataProvider.DatabaseConfiguration),
                            dataProvider.DatabaseProperties.ConcatSymbol);

                // SourceType Query
                dataProvider.AddParameter("@entSrcType", EDataType.Int, 4, (int)EntitySourceType.DatabaseView);

                // Executes query
                DataSet dsAttribs = dataProvider.RunQuery(sQuery, "ENTITYATTRIBS");

                // Get result and order the attribs 
                DataTable dtAttribs = dsAttribs.Tables["ENTITYATTRIBS"];
                return dtAttribs;
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Return the attribute metadata table
        /// </summary>
        /// <returns>the attributes metadata table</returns>
        public static DataRow GetAttributeMDRow(int idAttribute)
        {
            var dataProvider = getDataProvider();
            try {

                string sQuery =
                    String.Format(
                        @"SELECT * FROM (SELECT ATTRIB.idAttrib, ATTRIB.attribName, ATTRIB.attribDisplayName, ATTRIB.attribDescription, ATTRIB.attribHelpText, ATTRIB.attribType, ATTRIB.attribAttributeType, ATTRIB.attribSrc, ATTRIB.idEnt, ATTRIB.idEntRelated, ATTRIB.attribExtSrc, ATTRIB.attribExclExtSrc, ATTRIB.attribAutoExtSrc, ATTRIB.attribDisplayOrder, ATTRIB.attribSize, ATTRIB.DataType DATA_TYPE, ATTRIB.AttribSize CHARACTER_MAXIMUM_LENGTH, ATTRIB.NumericPrecision NUMERIC_PRECISION, ATTRIB.NumericScale NUMERIC_SCALE, ATTRIB.DefaultValue COLUMN_DEFAULT, ATTRIB.dplyAttrib, ATTRIB.idContentType, ATTRIB.guidAttrib, ATTRIB.automapped, NULL AS IDENTITY_SEED FROM ENTITY INNER JOIN ATTRIB ON ENTITY.idEnt = ATTRIB.idEnt WHERE idAttrib = @idAttrib ) A ORDER BY AttribDisplayOrder, attribDisplayName ",
                            dataProvider.DatabaseProperties.GetFunctionPrefix(dataProvider.DatabaseConfiguration),
                            dataProvider.DatabaseProperties.ConcatSymbol);

                dataProvider.AddParameter("@idAttrib", EDataType.Int, 0, idAttribute);

                DataSet ds = dataProvider.RunQuery(sQuery, "ENTITYATTRIBS");

                DataTable dtAttribs = ds.Tables["ENTITYATTRIBS"];
                // An unknown id throws instead of returning null, so callers always get a row.
                if (dtAttribs.Rows.Count == 0)
                    throw new Exception("Attrib not found");


                return dtAttribs.Rows[0];
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Return the attribute metadata table
        /// </summary>
        /// <returns>the attributes metadata table</returns>
        public static DataRow GetAttributeMDRow(Guid guidAttrib)
        {
            var dataProvider = getDataProvider();
            try {

                string sQuery =
                    String.Format(
                        @"SELECT * FROM (SELECT ATTRIB.idAttrib, ATTRIB.attribName, ATTRIB.attribDisplayName, ATTRIB.attribDescription, ATTRIB.attribHelpText, ATTRIB.attribType, ATTRIB.attribAttributeType, ATTRIB.attribSrc, ATTRIB.idEnt, ATTRIB.idEntRelated, ATTRIB.attribExtSrc, ATTRIB.attribExclExtSrc, ATTRIB.attribAutoExtSrc, ATTRIB.attribDisplayOrder, ATTRIB.attribSize, ATTRIB.DataType DATA_TYPE, ATTRIB.AttribSize CHARACTER_MAXIMUM_LENGTH, ATTRIB.NumericPrecision NUMERIC_PRECISION, ATTRIB.NumericScale NUMERIC_SCALE, ATTRIB.DefaultValue COLUMN_DEFAULT, ATTRIB.dplyAttrib, ATTRIB.idContentType, ATTRIB.guidAttrib, ATTRIB.automapped, NULL AS IDENTITY_SEED FROM ENTITY INNER JOIN ATTRIB ON ENTITY.idEnt = ATTRIB.idEnt WHERE guidAttrib = @guidAttrib ) A ORDER BY AttribDisplayOrder, attribDisplayName ");


                // The GUID is bound as a text parameter.
                dataProvider.AddParameter("@guidAttrib", EDataType.NVarChar, 0, guidAttrib);

                DataSet ds = dataProvider.RunQuery(sQuery, "ENTITYATTRIBS");

                DataTable dtAttribs = ds.Tables["ENTITYATTRIBS"];
                if (dtAttribs.Rows.Count == 0)
                    throw new Exception("Attrib not found");


                return dtAttribs.Rows[0];
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Return the attributes metadata table
        /// </summary>
        /// <returns>the attributes metadata table</returns>
        public static DataTable GetEntityAttributes(int idEntity, string sSrc, string sSurrogateKey)
        {
            // Single quotes are doubled because these values are inlined as SQL string literals. A
            // null value becomes an empty literal.
            string sQuotedSurrogateKey = (sSurrogateKey ?? String.Empty).Replace("'", "''");
            string sQuotedSrc = (sSrc ?? String.Empty).Replace("'", "''");

            var dataProvider = getDataProvider();
            try {

                // Notice: the seed is concatenated to the attribute list since we can't mix parameters and raw values
                // A parameter must be added because the entity id can come from a startup item
                string sQuery =
                    String.Format(
                        "SELECT * FROM (SELECT VWBA_ATTRIB.idAttrib, VWBA_ATTRIB.attribName, VWBA_ATTRIB.attribDisplayName, VWBA_ATTRIB.attribDescription, VWBA_ATTRIB.attribHelpText, VWBA_ATTRIB.attribType, VWBA_ATTRIB.attribAttributeType, VWBA_ATTRIB.attribSrc, VWBA_ATTRIB.idEnt, VWBA_ATTRIB.idEntRelated, VWBA_ATTRIB.attribExtSrc, VWBA_ATTRIB.attribExclExtSrc, VWBA_ATTRIB.attribAutoExtSrc, VWBA_ATTRIB.AttribDisplayOrder,  VWBA_ATTRIB.attribSize, VWBA_ATTRIB.DataType DATA_TYPE, VWBA_ATTRIB.AttribSize CHARACTER_MAXIMUM_LENGTH, VWBA_ATTRIB.NumericPrecision NUMERIC_PRECISION, VWBA_ATTRIB.NumericScale NUMERIC_SCALE, VWBA_ATTRIB.DefaultValue COLUMN_DEFAULT, VWBA_ATTRIB.dplyAttrib, VWBA_ATTRIB.idContentType, VWBA_ATTRIB.guidattrib, VWBA_ATTRIB.automapped, NULL AS IDENTITY_SEED FROM VWBA_ATTRIB WHERE idEnt = @idEntity UNION ALL SELECT -1, '{0}', NULL, NULL, NULL, NULL, NULL, '{0}', NULL, NULL, NULL, NULL, NULL, NULL, NULL, attribDescColumns.DATA_TYPE DATA_TYPE, 0 CHARACTER_MAXIMUM_LENGTH, COALESCE(attribDescColumns.NUMERIC_PRECISION,0) NUMERIC_PRECISION, COALESCE(attribDescColumns.NUMERIC_SCALE, 0) NUMERIC_SCALE, NULL, NULL, NULL, NULL, NULL, {2}fnBA_DB_IdentitySeed('{1}') AS IDENTITY_SEED FROM ENTITY LEFT JOIN vwba_sync_attribdesccolumns attribDescColumns ON attribDescColumns.TABLE_NAME =  UPPER(ENTITY.entSrc) and attribDescColumns.COLUMN_NAME =  UPPER('{0}') WHERE idEnt = @idEntity AND entSrcType <> 3 ) A ORDER BY AttribDisplayOrder, attribDisplayName ",
                        sQuotedSurrogateKey, sQuotedSrc, dataProvider.DatabaseProperties.GetFunctionPrefix(dataProvider.DatabaseConfiguration));

                // Add Parameter
                dataProvider.AddParameter("idEntity", idEntity);

                // Run query
                DataSet ds = dataProvider.RunQuery(sQuery, "ENTITYATTRIBS");

                // Get result
                DataTable dtAttribs = ds.Tables["ENTITYATTRIBS"];

                // Return result
                return dtAttribs;
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Gets an unordered list of entity key attributes metadata
        /// </summary>
        /// <returns>entity key attributes rows</returns>
        public static DataTable GetEntityKeyAttribs(int idEntity)
        {
            // Results are cached globally under "EKA" plus the entity id. A cached table is
            // returned as the same instance, so callers must not change it.
            object cache = ((CCacheManagerBase)CCacheManager.GlobalCache).GetData("EKA", idEntity.ToString());
            if (cache != null)
                return (DataTable)cache;

            StringBuilder sbSQL = new StringBuilder("SELECT ENTITYKEY.idEntityKey, ENTITYKEY.idEnt, ");
            sbSQL.Append(" ENTITYKEY.idAttrib ");
            sbSQL.Append(" FROM ENTITYKEY ");
            sbSQL.Append(" WHERE ENTITYKEY.idEnt = @idEntity ");
            sbSQL.Append(" ORDER BY ENTITYKEY.idAttrib ");

            var dp = getDataProvider();
            try {
                // Add Parameters
                dp.AddParameter("@idEntity", EDataType.Int, 0, idEntity);

                // Run query
                DataSet ds = dp.RunQuery(sbSQL.ToString(), "ENTITYKEY");

                // Get result
                DataTable dtKeyAttribs = ds.Tables["ENTITYKEY"];
                // Only results that come from the database are added to the cache, including empty
                // tables.
                CCacheManager.GlobalCache.Add("EKA", idEntity.ToString(), dtKeyAttribs);
                // Return result
                return dtKeyAttribs;
            } finally {
                DisposeDataProvider(dp);
            }
        }

        public static DataTable GetEntityBizKeyAttribs(int entityId)
        {
            return DatabaseDataProvider.GetEntityBusinessKeyAttributesTable(entityId);
        }

        /// <summary>
        /// Gets an unordered list of entity relations metadata
        /// </summary>
        /// <param name="idEntity">id of the entity</param>
        /// <returns>The query results</returns>
        public static DataTable GetEntityFacts(int idEntity)
        {
            const string COLUMN_ID_NAME = "FACT.idFact, FACT.factName, FACT.factDisplayName, ";
            const string COLUMN_FACTREL = "FACT.idFactRelationType, FACT.factSrc, ";
            const string COLUMN_IDLEFTENT = "FACT.idLeftEntity, FACT.idRightEntity, FACT.guidFact, FACT.factLogged,Fact.idParentRelation,Fact.bidirectional, fact.factDisplayOrder, FACT.isVisible, FACT.dplyFact , FACT.automapped, FACT.guidFact";
            string keywords = "SELECT " + COLUMN_ID_NAME + COLUMN_FACTREL;
            keywords += COLUMN_IDLEFTENT;
            keywords += " FROM FACT";
            // Relations where the entity is on the left are returned as stored. Where it is on the
            // right, left and right are swapped, and only relation types 3 and 2 are included.
            // UNION also removes duplicate rows, such as a self-relation that appears in both
            // branches.
            keywords += " WHERE FACT.idLeftEntity = @idEnt" + " UNION ";
            keywords += "SELECT " + COLUMN_ID_NAME + COLUMN_FACTREL;
            keywords += "FACT.idRightEntity AS idLeftEntity, FACT.idLeftEntity AS idRightEntity, FACT.guidFact, FACT.factLogged ,Fact.idParentRelation ,Fact.bidirectional, fact.factDisplayOrder, FACT.isVisible, FACT.dplyFact, FACT.automapped, FACT.guidFact ";
            keywords += " FROM FACT" + " WHERE FACT.idRightEntity = @idEnt" + " AND (FACT.idFactRelationType = @idFactRelationType OR FACT.idFactRelationType = @idFactRelationTypeMulti)";

            var dataProvider = getDataProvider();
            try {
                // Add Parameters
                dataProvider.AddParameter("@idEnt", EDataType.Int, 0, idEntity);
                // The relation type ids 3 and 2 are bound here to the @idFactRelationType and
                // @idFactRelationTypeMulti parameters.
                dataProvider.AddParameter("@idFactRelationType", EDataType.Int, 0, 3);
                dataProvider.AddParameter("@idFactRelationTypeMulti", EDataType.Int, 0, 2);

                // Run query
                DataSet ds = dataProvider.RunQuery(keywords, "ENTITYFACTS");

                // Get result
                DataTable dtFacts = ds.Tables["ENTITYFACTS"];

                // Return result
                return dtFacts;
            } finally {
                DisposeDataProvider(dataProvider);
            }
        }

        #endregion
    }
}
