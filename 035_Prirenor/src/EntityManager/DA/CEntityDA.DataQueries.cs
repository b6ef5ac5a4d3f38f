#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.BusinessEntities.Resources;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using PrireNor.Defs;
using PrireNor.EntityManager.Interfaces.CustomSource;

#endregion

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Represents a class that provides data access functionality
    /// to the entity manager
    /// </summary>
    public partial class CEntityDA : IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Gets a data table with all entity instances attributes values.
        /// </summary>
        /// <param name="sEntSrc">The entity source table name.</param>
        /// <param name="sSurrogateGuidKey">The surrogate guid key column.</param>
        /// <param name="sKeyColumn">The key table name for entities instances.</param>
        /// <param name="sEntityKeySrc">Name of the entitykey entity table.</param>
        /// <param name="arrsKeyColumns">Collection of entity instances key columns.</param>
        /// <param name="sDisplayColumn">The display column(s).</param>
        /// <param name="sFilterColumn">The filter column.</param>
        /// <param name="oFilterValue">The filter value.</param>
        /// <param name="sOrderColumn">The order column.</param>
        /// <param name="sFilterText">Query filter text additional to row selection criteria.</param>
        /// <param name="sIDsList">The ids list.</param>
        /// <param name="bFillSchema">if set to <c>true</c> [b fill schema].</param>
        /// <param name="eEntType">Entity type. <see cref="Prirenor.Interfaces.Entities.EntityType"/></param>
        /// <param name="keyType">Key type. <see cref="PrireNor.Defs.EntityKeyType"/></param>
        /// <param name="entSourceType">Source type. <see cref="PrireNor.Defs.EntitySourceType"/></param>
        /// <param name="bClosedInstancesTable">if set to <c>true</c> [b closed instances table].</param>
        /// <param name="htParameters">The h t parameters.</param>
        /// <param name="attDataFilterCol">The att data filter col.</param>
        /// <param name="attDataOrderCol">The att data order col.</param>
        /// <param name="iTopReturnRows">The i top return rows.</param>
        /// <param name="forceProviderOracleNumber">if set to <c>true</c> [force provider oracle number].</param>
        /// <returns>A data table with all entity instances attributes values.</returns>
        internal static DataTable GetEntityInstancesTableInt(
            string sEntSrc,
            string sSurrogateGuidKey,
            string sKeyColumn,
            string sEntityKeySrc,
            string[] arrsKeyColumns,
            string sDisplayColumn,
            string sFilterColumn,
            object oFilterValue,
            string sOrderColumn,
            string sFilterText,
            string sIDsList,
            bool bFillSchema,
            EntityType eEntType,
            EntityKeyType keyType,
            EntitySourceType entSourceType,
            bool bClosedInstancesTable,
            Dictionary<string, object> htParameters,
            CAttribData attDataFilterCol,
            CAttribData attDataOrderCol,
            int iTopReturnRows,
            bool forceProviderOracleNumber)
        {
            var sbBuiltSql = new StringBuilder();

            // Setup flags to control columns when returning all values
            var bIncludeKeys = keyType == EntityKeyType.ExternalFields || sDisplayColumn != "*";
            var provider = CDAUtil.EnableOracleNumber() && forceProviderOracleNumber ? getDataProviderOracleNumber() : getDataProvider();

            try
            {
                // SELECT
                sbBuiltSql.Append("SELECT ");

                // Return a limited number of records (TOP)
                if (iTopReturnRows > 0 && provider.ProviderType != EProviderType.Oracle)
                {
                    sbBuiltSql.Append("TOP ");
                    sbBuiltSql.Append(iTopReturnRows.ToString());
                    sbBuiltSql.Append(" ");
                }

                // Check if we are going to return all columns
                if (sDisplayColumn != "*")
                {
                    // Get columns collection
                    ArrayList columns = new ArrayList();
                    columns.AddRange(sDisplayColumn.Split(','));

                    // Check for key columns
                    if (bIncludeKeys)
                    {
                        // Check "id" column
                        if (!columns.Contains(sKeyColumn))
                        {
                            sbBuiltSql.Append("<BAKeyTable>." + sKeyColumn + ",");
                        }

                        // Check "guid" column
                        if (sSurrogateGuidKey != null && !columns.Contains(sSurrogateGuidKey))
                        {
                            // Add the guid column
                            columns.Add(sSurrogateGuidKey);
                        }
                    }

                    // Check if there's at least a valid filter column to add
                    if (sFilterColumn.Length > 0 && !columns.Contains(sFilterColumn))
                    {
                        // Append the column and add it to the final array
                        columns.Add(sFilterColumn);
                    }

                    // Check if there's at least a valid order column to add
                    if (sOrderColumn.Length > 0 && !columns.Contains(sOrderColumn))
                    {
                        columns.Add(sOrderColumn);
                    }

                    // Add each display column
                    for (int i = 0; i < columns.Count; i++)
                    {
                        if (i > 0)
                        {
                            sbBuiltSql.Append(",");
                        }

                        var column = columns[i].ToString();

                        // While bring the entity that contains the attributes which are key columns, 
                        // being an external fields entity, and being a form type entity, is necessary
                        // to indicate which columns are from the key table

                        if (keyType == EntityKeyType.ExternalFields && eEntType == EntityType.EntityFormType)
                        {
                            var deactivatedColumn = DisabledColumnPrefix + sEntSrc;

                            if (column == sKeyColumn || column == deactivatedColumn || column == sSurrogateGuidKey)
                            {
                                sbBuiltSql.Append("<BAKeyTable>");
                                sbBuiltSql.Append(".");
                                sbBuiltSql.Append(column);

                                continue;
                            }
                        }

                        // It's required to use this prefix for ambiguity control in SQL
                        sbBuiltSql.Append("<BAEntityTable>");
                        sbBuiltSql.Append(".");
                        sbBuiltSql.Append(column);
                    }
                }
                else
                {
                    if (bIncludeKeys)
                    {
                        sbBuiltSql.Append("<BAKeyTable>." + sKeyColumn + ",");

                        if (sSurrogateGuidKey != null)
                        {
                            sbBuiltSql.Append("<BAKeyTable>." + sSurrogateGuidKey + ",");
                        }
                    }

                    sbBuiltSql.Append("<BAEntityTable>");
                    sbBuiltSql.Append(".*");
                }

                // Check if we need to add the disabled column. It makes sense only when it's a form type entity
                var includeDsblColumn = false;

                if (eEntType == EntityType.EntityFormType)
                {
                    switch (keyType)
                    {
                        case EntityKeyType.Identity:
                        case EntityKeyType.Manual:
                        case EntityKeyType.StoreProcedure:
                        case EntityKeyType.ExternalStoreProcedure:
                            if (sDisplayColumn.IndexOf(DisabledColumnPrefix + sEntSrc) != -1)
                            {
                                // if the Entity has the Column, not necessary add the Column.
                                includeDsblColumn = false;
                            }
                            else
                            {
                                includeDsblColumn = sDisplayColumn != "*";
                            }
                            break;
                        case EntityKeyType.ExternalFields:
                            includeDsblColumn = true;
                            break;
                    }
                }

                // next entity attributes should be excluded from end results
                if (includeDsblColumn)
                {
                    sbBuiltSql.Append(",");
                    sbBuiltSql.Append("<BAKeyTable>");
                    sbBuiltSql.Append(".");
                    sbBuiltSql.Append(DisabledColumnPrefix + sEntSrc);
                }

                // Check on virtual entities
                if (bIncludeKeys && entSourceType != EntitySourceType.DBTable)
                {
                    sbBuiltSql.Append(",");
                    sbBuiltSql.Append("<BAKeyTable>");
                    sbBuiltSql.Append(".");
                    sbBuiltSql.Append("BAInstanceCacheDate");
                }

                // FROM [Entity]
                sbBuiltSql.Append(" FROM ");
                sbBuiltSql.Append("<BAEntityTable>");

                // Important! The "<BAEntityKeyTable>" is the correspondent entitykey table declared in the FROM
                // section of the query. It's automatically replaced by the correspondent schema entitykey table based on
                // the current entity. This table is also declared in the WHERE section. That's why is necesary to create
                // a different token for this table and do not share it with "<BAKeyTable>" (What was previously done).
                if (keyType == EntityKeyType.ExternalFields)
                {
                    sbBuiltSql.Append(",");
                    sbBuiltSql.Append(sEntityKeySrc);
                }

                // WHERE [Key]
                var sFilterNew = string.Empty;
                var sFilterIDsList = string.Empty;

                if (sFilterColumn.Length > 0 || sFilterText.Length > 0)
                {
                    // Apply simple filter
                    if (sFilterColumn.Length > 0)
                    {
                        sFilterNew = string.Format("{0}.{1} = {2}", "<BAEntityTable>", sFilterColumn, "@" + sFilterColumn);

                        // Check if the column is ID, in this case need TYPE os key
                        if (attDataFilterCol.Id == -1)
                        {
                            AddKeyColumnParameter(provider, "@" + sFilterColumn, attDataFilterCol, keyType);
                        }
                        else // Other columns
                        {
                            AddParameter(provider, "@" + sFilterColumn, attDataFilterCol);
                        }
                    }

                    // Additional filter criteria exists
                    if (sFilterText.Length > 0)
                    {
                        // decorate the key columns with the propper alias.
                        if (arrsKeyColumns != null)
                        {
                            foreach (var sKeyColumns in arrsKeyColumns)
                            {
                                var aKeyColumns = sKeyColumns.Split(',');
                                foreach (var sKeyCol in aKeyColumns)
                                {
                                    if (sFilterText.IndexOf(sEntSrc + "." + sKeyCol + " ") < 0)
                                    {
                                        sFilterText = sFilterText.Replace(sKeyCol + " ", "<BAEntityTable>." + sKeyCol + " ");
                                    }
                                    if (sFilterText.IndexOf(sEntSrc + "." + sKeyCol + " ") < 0 && sFilterText.IndexOf("(" + sEntSrc + "." + sKeyCol + ")") < 0)
                                    {
                                        sFilterText = sFilterText.Replace("(" + sKeyCol + ")", "(<BAEntityTable>." + sKeyCol + ")");
                                    }
                                }
                            }
                        }

                        sFilterNew = sFilterNew + (sFilterNew.Length > 0 ? " AND " : string.Empty) + sFilterText;
                        if (htParameters != null)
                        {
                            foreach (var parameter in htParameters)
                            {
                                var oData = (CAttribData)parameter.Value;

                                // Check if the column is ID, in this case need TYPE os key
                                if (oData.Id == -1)
                                {
                                    AddKeyColumnParameter(provider, "@" + parameter.Key, oData, keyType);
                                }
                                else // Other columns
                                {
                                    AddParameter(provider, "@" + parameter.Key, oData);
                                }
                            }
                        }
                    }
                }

                // Apply filter to the list of elements to retrieve?
                if (sIDsList.Length > 0)
                {
                    sFilterIDsList = string.Format("{0}.{1} IN ({2})", "<BAKeyTable>", sKeyColumn, sIDsList);
                }

                // Add filter by virtual instance state
                if (entSourceType == EntitySourceType.DatabaseView)
                {
                    //  (For virtual entities)
                    sFilterNew = sFilterNew +
                                    (sFilterNew.Length > 0 ? " AND " : " ") +
                                    string.Format("{0}.{1} = @{1}", "<BAKeyTable>", BAInstanceVirtualStatePrefix);
                    AddParameter(
                       provider,
                       "@BAInstanceVirtualState",
                       EDataType.Int,
                       0,
                       100);
                }

                // Add filter to query
                if (sFilterNew.Length > 0 || sIDsList.Length > 0)
                {
                    sbBuiltSql.Append(" WHERE ");
                    sbBuiltSql.Append(sFilterNew);
                    sbBuiltSql.Append(sFilterNew.Length > 0 && sFilterIDsList.Length > 0 ? " AND " : string.Empty);
                    sbBuiltSql.Append(sFilterIDsList);
                }

                // Hook with enitykey table and variables
                if (keyType == EntityKeyType.ExternalFields)
                {
                    sbBuiltSql.Append(sFilterNew.Length > 0 || sIDsList.Length > 0 ? " AND " : " WHERE ");

                    // Modified to extend the scope of a virtual entity to where key columns are created
                    AddEntityKeyJoinClauses(sbBuiltSql, sEntSrc, sEntityKeySrc, arrsKeyColumns, true);
                }

                // TOP - WHERE - ROWNUM (Only ORACLE)
                if (iTopReturnRows > 0 && provider.ProviderType == EProviderType.Oracle)
                {
                    sbBuiltSql.Append(sFilterNew.Length > 0 || sIDsList.Length > 0 || keyType == EntityKeyType.ExternalFields ? " AND " : " WHERE ");
                    sbBuiltSql.Append("ROWNUM <= ");
                    sbBuiltSql.Append(iTopReturnRows.ToString());
                    sbBuiltSql.Append(" ");
                }

                // ORDER BY
                sbBuiltSql.Append(" ORDER BY ");
                if (sOrderColumn.Length > 0)
                {
                    if (attDataOrderCol.Type == EDataType.Text || attDataOrderCol.Type == EDataType.NText)
                    {
                        sbBuiltSql.AppendFormat(provider.DatabaseProperties.OrderByStringTemplate, "<BAEntityTable>." + sOrderColumn);
                    }
                    else
                    {
                        sbBuiltSql.Append("<BAEntityTable>.");
                        sbBuiltSql.Append(sOrderColumn);
                    }
                }
                else
                {
                    sbBuiltSql.Append("1");
                }

                // Replacing it
                ReplaceEntityInstanceTokens(sbBuiltSql, sEntSrc, sEntityKeySrc, arrsKeyColumns, eEntType, bClosedInstancesTable, "");

                // Query
                var ds = provider.RunQuery(sbBuiltSql.ToString(), "ENTITYLIST", sEntSrc, bFillSchema);
                var dt = ds.Tables["ENTITYLIST"];

                // Check on dsbl and dply columns
                var reCreateResultTable = false; // flag to indicate if the result table needs to be re-created

                if (eEntType == EntityType.EntityFormType)
                {
                    if (dt.Columns.Contains(DeploymentColumnPrefix + sEntSrc))
                    {
                        if (sDisplayColumn == "*" && dt.Columns.Contains(DeploymentColumnPrefix + sEntSrc) && dt.Columns[DeploymentColumnPrefix + sEntSrc].Ordinal == dt.Columns.Count - 1)
                        {
                            reCreateResultTable = true;
                        }
                        else
                        {
                            // the ds column must be deleted from the resulting datatable
                            var column = dt.Columns[DeploymentColumnPrefix + sEntSrc];

                            if (dt.Columns.CanRemove(column))
                            {
                                dt.Columns.Remove(column);
                            }
                            else
                            {
                                reCreateResultTable = true;
                            }
                        }
                    }
                }

                // If flag to re create the table is active, the opperation do it.
                if (reCreateResultTable)
                {
                    // ReCreate a string with the columns
                    var sbColumns = new StringBuilder();
                    foreach (DataColumn column in dt.Columns)
                    {
                        if (!string.Equals(column.ColumnName, GuidColumnPrefix + sEntSrc, StringComparison.OrdinalIgnoreCase) &&
                            !string.Equals(column.ColumnName, DeploymentColumnPrefix + sEntSrc, StringComparison.OrdinalIgnoreCase))
                        {
                            sbColumns.Append(column.ColumnName + ", ");
                        }
                    }

                    // Remove de las last ", ", it won't be used
                    sbColumns.Remove(sbColumns.Length - 2, 2);

                    // Replace in the query.
                    sbBuiltSql.Replace(sEntSrc + ".*", sbColumns.ToString());

                    // Add the parameters again if there are none
                    if (sFilterColumn.Length > 0 || sFilterText.Length > 0)
                    {
                        if (provider.Parameters.Count <= 0)
                        {
                            GetParametersProvider(sFilterColumn, sFilterText, ref sFilterNew, attDataFilterCol, keyType,
                                htParameters, ref provider);
                        }
                    }

                    dt = provider.RunQuery(sbBuiltSql.ToString(), "ENTITYLIST", sEntSrc, bFillSchema).Tables["ENTITYLIST"];
                }

                // Defining the primary key column from the sKeyColumns array
                dt.PrimaryKey = new[] { dt.Columns[sKeyColumn] };

                return dt;
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        #endregion

        #region Get data methods
        /// <summary>
        /// Gets all entities attributes and related work items.
        /// </summary>
        /// <param name="alWorkItems">The al work items.</param>
        /// <returns>Datatable with entities and surrogatekeys changed </returns>
        public static DataTable GetEntitiesChangedByWorkItems(ArrayList alWorkItems)
        {
            // Build the sql
            var sql = string.Format("SELECT DISTINCT ENTITYLOG.idEnt, ENTITYLOG.idSurrogateKey " +
                    "FROM ENTITYLOG " +
                    "WHERE ENTITYLOG.idWorkItem IN ({0}) "
                    , JoinIDsList(alWorkItems));

            // Get data and build the dataset
            var provider = getDataProvider();
            try
            {
                var ds = provider.RunQuery(sql, "ENTITIESCHANGED");
                return ds.Tables["ENTITIESCHANGED"];
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        /// <summary>
        /// Gets the child entities of this parent.
        /// </summary>
        /// <param name="idEntParent">The id ent parent.</param>
        /// <returns>Datatable with all child entities with id from [idEnt]  </returns>
        public static DataTable GetChildEntities(int idEntParent)
        {
            // Build the sql
            var sql = string.Format(" select idEnt from entity  where extend = ({0}) "
                    , idEntParent);

            // Get data and build the dataset
            var provider = getDataProvider();
            try
            {
                var ds = provider.RunQuery(sql, "ENTITIESCHANGED");
                return ds.Tables["ENTITIESCHANGED"];
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        /// <summary>
        /// Gets the workitems that changed entity values since the begin of transactions defined by alWorkItems.
        /// </summary>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="oKeyValue">The o key value.</param>
        /// <param name="alWorkItems">The al work items.</param>
        /// <returns>Datatable with the workitems that changed entity values</returns>
        public static DataTable GetWorkItemsChangedEntity(
           int idEntity,
           object oKeyValue,
           ArrayList alWorkItems)
        {
            // Build the sql
            var sql = string.Format("SELECT DISTINCT ENTITYLOG.idWorkItem " +
                    "FROM ENTITYLOG " +
                    "WHERE ENTITYLOG.idEnt = {0} " +
                        "AND ENTITYLOG.idSurrogateKey = {1} " +
                        "AND ENTITYLOG.elEntryDate >= (" +
                            "SELECT MIN(ENTITYLOG.elEntryDate) " +
                            "FROM ENTITYLOG " +
                            "WHERE ENTITYLOG.idWorkItem IN ({2}) " +
                        ") "
                    , idEntity, CDAUtil.GetQuotedValue(oKeyValue), JoinIDsList(alWorkItems));

            // Get data and build the dataset
            var provider = getDataProvider();
            try
            {
                var ds = provider.RunQuery(sql, "ENTITYCHANGES");
                return ds.Tables["ENTITYCHANGES"];
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        /// <summary>
        /// Gets entity attributes changes.
        /// </summary>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="oKeyValue">The o key value.</param>
        /// <param name="alWorkItems">The al work items.</param>
        /// <param name="dtUndoFromDate">The dt undo from date.</param>
        /// <returns>Dataset with the entity attributes changes</returns>
        public static DataSet GetEntityAttributeChanges(
           int idEntity,
           object oKeyValue,
           ArrayList alWorkItems,
           DateTime dtUndoFromDate)
        {
            // Build the sql
            string Ids = JoinIDsList(alWorkItems);

            var sql = string.Format(" SELECT ENTITYLOG.idEntityLog, " +
                        "ENTITYLOG.idWorkItem, " +
                        "ENTITYLOG.idEnt, " +
                        "ENTITYLOG.idSurrogateKey, " +
                        "ENTITYLOG.idEntLogOpType " +
                        "FROM ENTITYLOG " +
                        "WHERE ENTITYLOG.idEnt = @idEnt " +
                        "AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "AND ENTITYLOG.idWorkItem IN ({0}) " +
                        "AND ENTITYLOG.elEntryDate <= @EntryDate " +
                        "ORDER BY ENTITYLOG.elEntryDate DESC, ENTITYLOG.idEntLogOpType DESC"
                        , Ids);

            // Get data and build the dataset
            DataSet ds;
            var provider = getDataProvider();
            try
            {
                provider.AddParameter("@idEnt", EDataType.Int, 4, idEntity);
                provider.AddParameter("@KeyValue", EDataType.NVarChar, 8, oKeyValue);
                provider.AddParameter(
                        "@EntryDate",
                        EDataType.DateTime,
                        4,
                        dtUndoFromDate == DateTime.MinValue ? new DateTime(1900, 1, 1, 0, 0, 0) : dtUndoFromDate);
                ds = provider.RunQuery(sql, "ENTITYLOG");

                // There are two queries: one to get the history of value attributes
                // the other to get the history of long attributes: char or memo, 
                // this is why we need to create a union of values and
                // then join data with entitylog table so we can get
                // the correspondent entitylog ID.
                sql = string.Format(" SELECT ATTRIBLOG.idAttribLog, " +
                            "ATTRIBLOG.idEntityLog, " +
                            "ATTRIBLOG.idAttrib, " +
                            "ATTRIBLOG.alNewValue, ENTITYLOG.elEntryDate blEntryDate " +
                        "FROM ATTRIBLOG " +
                        "INNER JOIN ENTITYLOG ON ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog " +
                        "WHERE ENTITYLOG.idEnt = @idEnt " +
                        "AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "AND ATTRIBLOG.idAttrib IN (" +
                        "	SELECT DISTINCT ATTRIBLOG.idAttrib " +
                        "	FROM ATTRIBLOG " +
                        "	INNER JOIN ENTITYLOG ON ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog " +
                        "	WHERE ENTITYLOG.idEnt = @idEnt " +
                        "	AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "	AND ENTITYLOG.idWorkItem IN ({0}) " +
                        "	AND ENTITYLOG.elEntryDate <= @EntryDate " +
                        "	UNION " +
                        "	SELECT DISTINCT ATTRIBCHARLOG.idAttrib " +
                        "	FROM ATTRIBCHARLOG " +
                        "	INNER JOIN ENTITYLOG ON ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog " +
                        "	WHERE ENTITYLOG.idEnt = @idEnt " +
                        "	AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "	AND ENTITYLOG.idWorkItem IN ({0}) " +
                        "	AND ENTITYLOG.elEntryDate <= @EntryDate " +
                        ") ORDER BY ENTITYLOG.elEntryDate DESC, ENTITYLOG.idEntLogOpType DESC"
                    , Ids);

                // Get data
                provider.AddParameter("@idEnt", EDataType.Int, 4, idEntity);
                provider.AddParameter("@KeyValue", EDataType.NVarChar, 8, oKeyValue);
                provider.AddParameter(
                        "@EntryDate",
                        EDataType.DateTime,
                        4,
                        dtUndoFromDate == DateTime.MinValue ? new DateTime(1900, 1, 1, 0, 0, 0) : dtUndoFromDate);
                provider.RunQuery(sql, "ATTRIBLOG", false, ds);

                // Get the char/memo based attributes history
                sql = string.Format("SELECT ATTRIBCHARLOG.idAttribCharLog, " +
                        "ATTRIBCHARLOG.idEntityLog, ATTRIBCHARLOG.idAttrib, " +
                        "ATTRIBCHARLOG.aclNewValue, ENTITYLOG.elEntryDate blEntryDate " +
                        "FROM ATTRIBCHARLOG INNER JOIN ENTITYLOG ON ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog " +
                        "WHERE ENTITYLOG.idEnt = @idEnt " +
                        "AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "AND ATTRIBCHARLOG.idAttrib IN (" +
                        "	SELECT DISTINCT ATTRIBLOG.idAttrib " +
                        "	FROM ATTRIBLOG " +
                        "	INNER JOIN ENTITYLOG ON ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog " +
                        "	WHERE ENTITYLOG.idEnt = @idEnt " +
                        "	AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "	AND ENTITYLOG.idWorkItem IN ({0}) " +
                        "	AND ENTITYLOG.elEntryDate <= @EntryDate " +
                        "	UNION " +
                        "	SELECT DISTINCT ATTRIBCHARLOG.idAttrib " +
                        "	FROM ATTRIBCHARLOG " +
                        "	INNER JOIN ENTITYLOG ON ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog " +
                        "	WHERE ENTITYLOG.idEnt = @idEnt " +
                        "	AND ENTITYLOG.idSurrogateKey = @KeyValue " +
                        "	AND ENTITYLOG.idWorkItem IN ({0}) " +
                        "	AND ENTITYLOG.elEntryDate <= @EntryDate " +
                        ") ORDER BY ENTITYLOG.elEntryDate DESC, ENTITYLOG.idEntLogOpType DESC"
                    , Ids);

                // Get data
                provider.AddParameter("@idEnt", EDataType.Int, 4, idEntity);
                provider.AddParameter("@KeyValue", EDataType.NVarChar, 8, oKeyValue);
                provider.AddParameter(
                        "@EntryDate",
                        EDataType.DateTime,
                        4,
                        dtUndoFromDate == DateTime.MinValue ? new DateTime(1900, 1, 1, 0, 0, 0) : dtUndoFromDate);
                provider.RunQuery(sql, "ATTRIBCHARLOG", false, ds);

                // Relate datatables, the multi-level relationship is on the attribuiteslog class
                var dtEntityLog = ds.Tables["ENTITYLOG"];
                var dtAttribValueLog = ds.Tables["ATTRIBLOG"];
                var dtAttribCharLog = ds.Tables["ATTRIBCHARLOG"];

                ds.Relations.Add("ENTITYLOG_ATTRIBLOG", dtEntityLog.Columns["idEntityLog"], dtAttribValueLog.Columns["idEntityLog"], false);
                ds.Relations.Add("ENTITYLOG_ATTRIBCHARLOG", dtEntityLog.Columns["idEntityLog"], dtAttribCharLog.Columns["idEntityLog"], false);

                return ds;
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        /// <summary>
        /// Gets the entity instances count.
        /// </summary>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="sSurrogateKey">The s surrogate key.</param>
        /// <returns>Count of the element in the Surrogate Key</returns>
        public static int GetEntityInstancesCount(
            string sTableName,
            string sSurrogateKey)
        {
            var provider = getDataProvider();
            try
            {
                return Convert.ToInt32(provider.RunQueryScalar(string.Format("SELECT COUNT(1) FROM {0}", provider.GetQuotedName(sTableName))));
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        /// <summary>
        /// Gets the entity instances count.
        /// </summary>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="sColumnName">The s key.</param>
        /// <param name="sColumnValue">The s value.</param>
        /// <returns>Count of the element enabled in the Surrogate Key</returns>
        public static int GetEnabledEntityInstancesCount(
            string sTableName,
            string sColumnName,
            int sColumnValue)
        {
            var provider = getDataProvider();
            try
            {
                var sql = string.Format("SELECT COUNT(1) FROM {0} WHERE {1} = @sColumnValue ", sTableName, sColumnName);
                provider.AddParameter("@sColumnValue", EDataType.Int, CEMUtil.getColumnlength(EDataType.Int, sColumnValue), sColumnValue);
                return Convert.ToInt32(provider.RunQueryScalar(sql));
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        /// <summary>
        /// Gets the internal columns of an entity instance.
        /// </summary>
        /// <param name="sEntSource">The entity source.</param>
        /// <param name="sKeyColumn">The key column.</param>
        /// <param name="oKeyValue">The key value.</param>
        /// <param name="sEntityKeySource">The entity key source.</param>
        /// <param name="eType">The entity type.</param>
        /// <param name="eSourceType">The entity source type.</param>
        /// <returns>A datatable with the internal columns of the instance</returns>
        public static DataTable GetInternalColumsForEntityInstance(
            string sEntSource,
            string sKeyColumn,
            object oKeyValue,
            string sEntityKeySource,
            EntityType eType,
            EntitySourceType eSourceType)
        {
            // Add disable attribute
            var internalColumns = string.Empty;

            // Check if we must add it (Only for form entities)
            if (eType == EntityType.EntityFormType)
            {
                internalColumns += string.Format("{0}{1},", DisabledColumnPrefix, sEntSource);
                internalColumns += string.Format("{0}{1},", GuidColumnPrefix, sEntSource);
                internalColumns += string.Format("{0}{1},", DeploymentColumnPrefix, sEntSource);
            }

            // Add indicadors for virtual entities
            var tableName = string.Empty;
            switch (eSourceType)
            {
                case EntitySourceType.DBTable:
                    tableName = sEntSource;
                    break;
                case EntitySourceType.DatabaseView:
                    internalColumns += "BAInstanceCacheDate,";
                    tableName = sEntityKeySource;
                    break;
            }

            string sql;
            if (internalColumns.Length > 0)
            {
                sql = string.Format("SELECT {0} FROM {1} WHERE {2} = @KeyValue",
                                         internalColumns.Substring(0, internalColumns.Length - 1),
                                         tableName,
                                         sKeyColumn);
            }
            else
            {
                return default(DataTable);
            }

            DataTable dtResult;
            var provider = getDataProvider();
            try
            {
                provider.AddParameter("@KeyValue", EDataType.NVarChar, Math.Max(Convert.ToString(oKeyValue).Length, 1), oKeyValue);
                dtResult = provider.RunQuery(sql, "ENTITYINTERNAL", false).Tables[0];
            }
            finally
            {
                DisposeDataProvider(provider);
            }

            return dtResult;
        }

        #endregion


        #region Related elements methods

          #region Obsolete and will not be compatible in future versions

        /// <summary>
        /// Gets the related elements for both normal and common attribute handlers using the attribute metadata.
        /// 
        /// </summary>
        /// <param name="sEntSource">The entity source name.</param>
        /// <param name="eType">The entity.</param>
        /// <param name="sDisplayText">The display text.</param>
        /// <param name="sFilterText">The filter text.</param>
        /// <param name="sOrderText">The order clause.</param>
        /// <param name="htJoinEntities">The ht join entities.</param>
        /// <param name="htParameters">The ht parameters.</param>
        /// <returns>A datatable with all relation entity instances information.</returns>
        [Obsolete("Old Implementation. Do not use in any case. Just for backward compatibility with External Components")]
        public static DataTable GetRelatedDataTable(
           string sEntSource,
           EntityType eType,
           string sDisplayText,
           string sFilterText,
           string sOrderText,
           Hashtable htJoinEntities,
           Hashtable htParameters)
        {
            var dictParameters = ConvertHashTableToDict(htParameters);

            return GetRelatedDataTableInt(sEntSource, eType, sDisplayText, sFilterText, sOrderText, htJoinEntities, dictParameters);
        }

        #endregion

        /// <summary>
        /// Gets the related elements for both normal and common attribute handlers using the attribute 
        /// metadata information.
        /// </summary>
        /// <param name="sEntSource">The entity source name.</param>
        /// <param name="eType">The entity.</param>
        /// <param name="sDisplayText">The display text.</param>
        /// <param name="sFilterText">The filter text.</param>
        /// <param name="sOrderText">The order text.</param>
        /// <param name="htJoinEntities">The ht join entities.</param>
        /// <param name="htParameters">The ht parameters.</param>
        /// <returns>A datatable with all relation entity instances information.</returns>
        internal static DataTable GetRelatedDataTableInt(
           string sEntSource,
           EntityType eType,
           string sDisplayText,
           string sFilterText,
           string sOrderText,
           Hashtable htJoinEntities,
           Dictionary<string,object> htParameters)
        {
            // Build an Sql string with the entity instances information
            var sbBuiltSql = new StringBuilder();

            var provider = getDataProvider();

            try
            {
                sbBuiltSql.Append("SELECT ");
                sbBuiltSql.Append(sDisplayText);

                if (eType == EntityType.EntityFormType)
                {
                    sbBuiltSql.Append(",");
                    sbBuiltSql.Append("<BAKeyTable>");
                    sbBuiltSql.Append(".");
                    sbBuiltSql.Append(DisabledColumnPrefix + sEntSource);
                }

                sbBuiltSql.Append(" FROM ");
                sbBuiltSql.Append(sEntSource);

                // Add join entities
                var de = htJoinEntities.GetEnumerator();
                while (de.MoveNext())
                {
                    var currencyManager = (DictionaryEntry)de.Current;
                    sbBuiltSql.AppendFormat(" LEFT OUTER JOIN {0} ON {1} ",
                               currencyManager.Key,
                               currencyManager.Value);
                }

                // Add filter to query?
                if (sFilterText.Length > 0)
                {
                    foreach (var parameter in htParameters)
                    {
                        var oData = (CAttribData)parameter.Value;
                        AddParameter(provider,"@" + parameter.Key, oData);
                    }

                    sbBuiltSql.AppendFormat(" WHERE {0}", sFilterText);
                }

                // Add order information
                sbBuiltSql.Append(" ORDER BY ");
                sbBuiltSql.Append(sOrderText.Length > 0 ? sOrderText : "1");

                // Get table and build dataset
                var ds = provider.RunQuery(sbBuiltSql.ToString(), "ENTITYLIST", sEntSource, false);
                var dt = ds.Tables["ENTITYLIST"];

                // For form type entities the surrogate key is the ID column, 
                // do not send it at all
                if (eType == EntityType.EntityFormType)
                {
                    if (dt.Columns.Contains(GuidColumnPrefix + sEntSource))
                    {
                        dt.Columns.Remove(GuidColumnPrefix + sEntSource);
                    }
                }

                // the same with deployment columns
                if (eType == EntityType.EntityFormType)
                {
                    if (dt.Columns.Contains(DeploymentColumnPrefix + sEntSource))
                    {
                        dt.Columns.Remove(DeploymentColumnPrefix + sEntSource);
                    }
                }

                return dt;
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        #endregion //Related elements methods

        #region Forms relations methods

        /// <summary>
        /// Gets all renders from all forms that uses attribs from a specific forms.
        /// </summary>
        /// <param name="iIdForm">The i ID form.</param>
        /// <returns>A datatable with all renders for each form</returns>
        public static DataTable GetRendersFromForms(int iIdForm)
        {
            var sbBuiltSql = new StringBuilder();

            var provider = getDataProvider();
            try
            {
                sbBuiltSql.Append(" SELECT ATTRIB.idAttrib, ATTRIB.attribName, ATTRIB.attribType, RENDER.idFact, RENDER.rdrRequired, RENDER.rdrEditable, RENDER.rdrVisible, " +
                                   " RENDER.rdrType, RENDER.idDisplayForm, FACT.factName, ENTITY.entName, ENTITY.idEnt ");
                sbBuiltSql.Append(" FROM ENTITY INNER JOIN FACT ON ENTITY.idEnt = FACT.idRightEntity RIGHT OUTER JOIN " +
                                   " RENDER ON FACT.idFact = RENDER.idFact LEFT OUTER JOIN " +
                                   " ATTRIB ON RENDER.idAttrib = ATTRIB.idAttrib ");
                sbBuiltSql.AppendFormat(" WHERE RENDER.idForm = {0}", iIdForm);

                var ds = provider.RunQuery(sbBuiltSql.ToString(), "RENDERS");
                return ds.Tables["RENDERS"];
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }

        #endregion
        /// <summary>
        /// Gets a Datatable with the data of a specifique rows which is defined by specific keys
        /// </summary>
        /// <param name="entity">The entity from which get the row's data </param>
        /// <param name="keys">The Surrogate Keys which locate the rows</param>
        /// <returns>A Datatable with the data of the rows</returns>
        /// <remarks>
        /// every row must exist in the datasource. Otherwise the function may failed.
        /// </remarks>
        public static DataTable GetDataTableFromSurrogateKeys(CEntity entity, List<Int64> keys)
        {
            return InternalGetDataTableFromSurrogateKeys(entity.Source, entity.SurrogateKey, keys);
        }

        /// <summary>
        /// Gets a Datatable with the data of a specifique rows which is defined by specific keys
        /// </summary>
        /// <param name="entSrcName">The datasource's table from which get the row's data </param>
        /// <param name="attribSurrogateKey">The name of the SK column</param>
        /// <param name="keys">The Surrogate Keys which locate the rows</param>
        /// <returns>A Datatable with the data of the rows</returns>
        /// <remarks>
        /// every row must exist in the datasource. Otherwise the function may failed.
        /// </remarks>
        public static DataTable GetDataTableFromSurrogateKeys(string entSrcName, string attribSurrogateKey, List<Int64> keys)
        {
            return InternalGetDataTableFromSurrogateKeys(entSrcName, attribSurrogateKey, keys);
        }

        internal static DataTable InternalGetDataTableFromSurrogateKeys(string entSrcName, string attribSurrogateKey, List<Int64> keys)
        {
            DataTable dtCollection = new DataTable();
            foreach (List<Int64> blockSK in splitList(keys, 900).ToList())
            {
                DataTable result = InternalGetDataTableFromSurrogateKeysBlock(entSrcName, attribSurrogateKey, blockSK);
                dtCollection.Merge(result);
            }
            return dtCollection;
        }

        internal static DataTable InternalGetDataTableFromSurrogateKeysBlock(string entSrcName, string attribSurrogateKey, List<Int64> blockSK)
        {
            string sks = String.Join(",", blockSK.ToArray());
            using (IDataProvider provider = PrireNor.Defs.UtilServer.CreateDataProvider())
            {
                string queryStr = "SELECT * FROM " + entSrcName +
                    " where " + attribSurrogateKey + " in (" + sks + ")";
                DataTable dtCollection = provider.RunQuery(queryStr,"COLLECTION").Tables[0];
                return dtCollection;
            }
        }
       
          internal static IEnumerable<List<T>> splitList<T>(List<T> locations, int nSize = 30)
          {
            for (int i = 0; i < locations.Count; i += nSize)
            {
              yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
          }

        internal static Dictionary<string, Dictionary<string, CAttribData>> SplitEntityAttributes(
          CEntity entity, Dictionary<string, CAttribData> allattribvalues
           )
        {
            Dictionary<string, Dictionary<string, CAttribData>> result = new Dictionary<string, Dictionary<string, CAttribData>>(StringComparer.InvariantCultureIgnoreCase);
            IEnumerable<IMetadataEntity> heirs = GetEntityHierarchy(entity.Id);
            foreach (IMetadataEntity ent in heirs)
            {
                result.Add(ent.Name, new Dictionary<string, CAttribData>());
            }

            foreach (KeyValuePair<string, CAttribData> dic in allattribvalues)
            {
                string entname = CEntityManager.GetEntity(dic.Value.IdContainingEntity).Name;
                if (!result.ContainsKey(entname))
                {
                    result.Add(entname, new Dictionary<string, CAttribData>());
                }
                result[entname].Add(dic.Key, dic.Value);
            }
            return result;
        }

        internal static Dictionary<string, Dictionary<string, CAttribData>> SplitEntityAttributesAsSource(
            Dictionary<string, CAttribData> allattribvalues
            )
        {
            Dictionary<string, Dictionary<string, CAttribData>> result = new Dictionary<string, Dictionary<string, CAttribData>>();
            foreach (KeyValuePair<string, CAttribData> dic in allattribvalues)
            {
                string source = CEntityManager.GetEntityForMetadata(dic.Value.IdContainingEntity).Source;
                if (!result.ContainsKey(source))
                {
                    result.Add(source, new Dictionary<string, CAttribData>());
                }
                result[source].Add(dic.Key, dic.Value);
            }
            return result;
        }
    }
}
