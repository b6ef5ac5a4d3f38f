/*
 * Builds and runs SQL for entity instances, workflow logs, test cleanup, user lookups by role,
 * position or skill, stakeholders, uploads and audit logging. Nearly every method opens its own
 * IDataProvider, adds parameters, runs a query or stored procedure, and disposes the provider in a
 * finally or using block, so no connection state is shared between calls. Entity-instance queries
 * are built in three steps: AddEntityInstanceFromClause writes placeholder tokens,
 * ReplaceEntityInstanceTokens swaps them for quoted table names and may append a UNION ALL over
 * the closed-items table, and RunEntityInstanceQuery executes the result. The executor splits at
 * that UNION ALL so open rows are tried before closed ones. Audit entries go through CLogManager
 * loggers, with the entity log object handed on to attribute logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.EntityManager.Cryptography;
using PrireNor.EntityManager.Interfaces.CustomSource;
using PrireNor.Log;
using PrireNor.Log;
using PrireNor.ContentManager;
using Prirenor.UtilCommon;
using Polly;

namespace PrireNor.EntityManager.DA
{
    public partial class CEntityDA : IDisposable
    {
        #region Helpper functions
        internal static void GetParametersProvider(string sFilterColumn, string sFilterText,
            ref string sSQLWhereFilter, CAttribData attDataFilterCol,
            EntityKeyType eKeyType, System.Collections.Generic.Dictionary<string, object> htParameters,
            ref IDataProvider m_oDataProvider)
        {
            if (sFilterColumn.Length > 0)
            {
                sSQLWhereFilter = String.Format("{0}.{1} = {2}", "<BAEntityTable>", sFilterColumn, "@" + sFilterColumn.Replace("[", "").Replace("]", ""));
                if (attDataFilterCol.Id == -1)
                {
                    AddKeyColumnParameter(m_oDataProvider, "@" + sFilterColumn.Replace("[", "").Replace("]", ""), attDataFilterCol, eKeyType);
                }
                else
                {
                    AddParameter(m_oDataProvider, "@" + sFilterColumn.Replace("[", "").Replace("]", ""), attDataFilterCol);
                }
            }
            // The free-text filter is joined with AND only when a column filter already exists.
            // The entries of htParameters are registered only on this path, so they are ignored
            // when sFilterText is empty.
            if (sFilterText.Length > 0)
            {
                sSQLWhereFilter += (sSQLWhereFilter.Length > 0 ? " AND " : string.Empty) + sFilterText;
                foreach (KeyValuePair<string, object> objParam in htParameters)
                {
                    // Every dictionary value must be a CAttribData; any other type throws
                    // InvalidCastException here.
                    CAttribData attribData = (CAttribData)objParam.Value;
                    if (attribData.Id == -1)
                    {
                        AddKeyColumnParameter(m_oDataProvider, "@" + objParam.Key, attribData, eKeyType);
                    }
                    else
                    {
                        AddParameter(m_oDataProvider, "@" + objParam.Key, attribData);
                    }
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Calls spBA_EM_ExistsEntityInstance with the source, the surrogate key name and the
        /// quoted key value, and reads the output flag. A value above zero means the instance
        /// exists. The input parameters are limited to 26, 30 and 20 characters.
        /// </summary>
        internal static bool TestExistsEntityInstance(string sSource, string sSurrogateKey, object oSurrogateKeyValue, Prirenor.Interfaces.Entities.EntityType eEntType)
        {
            bool bExists;
            IDataProvider m_oDataProvider = getDataProvider();
            try
            {
                m_oDataProvider.AddParameter("sEntSource", EDataType.NVarChar, 26, sSource, EParamDirection.Input);
                m_oDataProvider.AddParameter("sSurrogateKey", EDataType.NVarChar, 30, sSurrogateKey, EParamDirection.Input);
                m_oDataProvider.AddParameter("sKeyValue", EDataType.NVarChar, 20, CDAUtil.GetQuotedValue(oSurrogateKeyValue), EParamDirection.Input);
                m_oDataProvider.AddParameter("bExists", EDataType.Int, 4, null, EParamDirection.Output);
                m_oDataProvider.RunProc("spBA_EM_ExistsEntityInstance");
                // If the output comes back null, Convert.ToInt32 yields 0 and the instance reads
                // as not found.
                bExists = Convert.ToInt32(m_oDataProvider.ldOutParams["bExists"]) > 0;

                // For EntityType.Entity only, a miss runs the procedure a second time with
                // identical inputs. That second result is returned instead of the first.
                if (!bExists && eEntType == Prirenor.Interfaces.Entities.EntityType.Entity)
                {
                    m_oDataProvider.AddParameter("sEntSource", EDataType.NVarChar, 26, sSource, EParamDirection.Input);
                    m_oDataProvider.AddParameter("sSurrogateKey", EDataType.NVarChar, 30, sSurrogateKey, EParamDirection.Input);
                    m_oDataProvider.AddParameter("sKeyValue", EDataType.NVarChar, 20, CDAUtil.GetQuotedValue(oSurrogateKeyValue), EParamDirection.Input);
                    m_oDataProvider.AddParameter("bExists", EDataType.Int, 4, null, EParamDirection.Output);
                    m_oDataProvider.RunProc("spBA_EM_ExistsEntityInstance");
                    return Convert.ToInt32(m_oDataProvider.ldOutParams["bExists"]) > 0;
                }

                return bExists;
            }
            finally
            {
                // DisposeDataProvider runs even when the procedure throws, so the provider opened
                // above is always released.
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Asks spBA_EM_GetReferencingEntity which entity instance references the given entity id
        /// and key value. The two output parameters, the referencing entity id and its key value,
        /// are wrapped in stRefEntityInfo. The id passes through CDAUtil.NullToInt before reaching
        /// the struct.
        /// </summary>
        internal static stRefEntityInfo TestExistsReferencingEntityInstance(int idEntity, object oSurrogateKeyValue)
        {
            IDataProvider m_oDataProvider = getDataProvider();
            try
            {
                m_oDataProvider.AddParameter("iIdEnt", EDataType.Int, 4, idEntity, EParamDirection.Input);
                m_oDataProvider.AddParameter("sKeyValue", EDataType.NVarChar, 30, CDAUtil.GetQuotedValue(oSurrogateKeyValue), EParamDirection.Input);
                m_oDataProvider.AddParameter("iIdRefEnt", EDataType.Int, 4, null, EParamDirection.Output);
                m_oDataProvider.AddParameter("sRefEntKeyValue", EDataType.NVarChar, 30, null, EParamDirection.Output);
                m_oDataProvider.RunProc("spBA_EM_GetReferencingEntity");
                return new stRefEntityInfo(CDAUtil.NullToInt(m_oDataProvider.ldOutParams["iIdRefEnt"]), m_oDataProvider.ldOutParams["sRefEntKeyValue"]);
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Gets the xPath Log information
        /// </summary>
        /// <param name="iCaseId"></param>
        /// <param name="idWorkitem"></param>
        /// <param name="iTaskId"></param>
        /// <returns></returns>
        public DataTable GetXPathLog(int iCaseId, long idWorkitem, int iTaskId, bool bFormLog)
        {
            // One provider serves both queries below. The first reads log rows joined to the
            // closed work-item view (WORKITEMCL), and the second reads rows joined to the open
            // view (WORKITEM).
            IDataProvider m_oDataProvider = getDataProvider();

            try
            {
                StringBuilder oSql = new StringBuilder("SELECT BAXPATHLOG.* ");

                oSql.Append("FROM BAXPATHLOG, VWBA_WFE_WORKITEMCL WORKITEMCL ");
                oSql.Append("WHERE BAXPATHLOG.idWorkItem = WORKITEMCL.idWorkItem ");

                //Filter workitems with log
                if (bFormLog)
                {
                    // Because this sits inside the bFormLog check, the filter keeps only rows
                    // whose xlformData is 1.
                    oSql.AppendFormat(" AND (BAXPATHLOG.xlformData = {0}) ", bFormLog ? "1" : "0 OR BAXPATHLOG.xlformData IS NULL");
                }

                // The case and task filter is applied only when both ids are non-zero; passing
                // just one of them filters nothing.
                if (iCaseId != 0 && iTaskId != 0)
                {
                    oSql.AppendFormat(" AND WORKITEMCL.idCase = {0} AND WORKITEMCL.idTask = {1} ", iCaseId, iTaskId);
                }
                // A work-item id of 0 means no work-item filter; the ids are formatted into the
                // SQL text as integers.
                if (idWorkitem != 0)
                {
                    oSql.AppendFormat(" AND WORKITEMCL.idWorkItem = {0} ", idWorkitem);
                }
                oSql.Append("ORDER BY BAXPATHLOG.xlEntryDate");

                // Closed-view rows come first in the returned table, each query sorted by entry
                // date on its own. The combined table is therefore not sorted as a whole.
                DataTable wfCaseDataTable = m_oDataProvider.RunQuery(oSql.ToString(), "XPATHLOG").Tables["XPATHLOG"];

                oSql = new StringBuilder("SELECT BAXPATHLOG.* ");

                oSql.Append("FROM BAXPATHLOG, VWBA_WFE_WORKITEM WORKITEM ");
                oSql.Append("WHERE BAXPATHLOG.idWorkItem = WORKITEM.idWorkItem ");

                //Filter workitems with log
                if (bFormLog)
                {
                    oSql.AppendFormat(" AND (BAXPATHLOG.xlformData = {0}) ", bFormLog ? "1" : "0 OR BAXPATHLOG.xlformData IS NULL");
                }

                if (iCaseId != 0 && iTaskId != 0)
                {
                    oSql.AppendFormat(" AND WORKITEM.idCase = {0} AND WORKITEM.idTask = {1} ", iCaseId, iTaskId);
                }
                if (idWorkitem != 0)
                {
                    oSql.AppendFormat(" AND WORKITEM.idWorkItem = {0} ", idWorkitem);
                }
                oSql.Append("ORDER BY BAXPATHLOG.xlentryDate");

                DataTable wfCaseDataTable1 = m_oDataProvider.RunQuery(oSql.ToString(), "XPATHLOG").Tables["XPATHLOG"];
                foreach (DataRow r in wfCaseDataTable1.Rows)
                {
                    // A DataRow cannot belong to two tables, so each open-view row is copied
                    // through ItemArray into a new row of the first table. This works because both
                    // queries select the same BAXPATHLOG.* columns.
                    DataRow nueva = wfCaseDataTable.NewRow(); nueva.ItemArray = r.ItemArray;
                    wfCaseDataTable.Rows.Add(nueva);
                }
                // Only the second table is disposed; its rows now live as copies in the returned
                // table.
                wfCaseDataTable1.Dispose();
                return wfCaseDataTable;
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        #endregion

        #region UnitTesting

        /// <summary>
        /// Maps a test case id to its workflow case id through BATESTWFCASE. If the scalar comes
        /// back null, Convert.ToInt32 returns 0.
        /// </summary>
        public int getCaseId(int iTestCaseId)
        {
            IDataProvider m_oDataProvider = getDataProvider();

            try
            {
                string strSQL = "SELECT idCase FROM BATESTWFCASE WHERE idTestCase = " + iTestCaseId;
                return Convert.ToInt32(m_oDataProvider.RunQueryScalar(strSQL.ToString()));
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Follows case to workflow, workflow class, category and application to get the
        /// application name. The open case table WFCASE is tried first, then the closed case table
        /// WFCASECL. If neither has the case, an empty string is returned.
        /// </summary>
        public string getApplicationEntityName(int iCaseId)
        {
            IDataProvider m_oDataProvider = getDataProvider();

            try
            {
                object oEntityName = m_oDataProvider.RunQueryScalar("SELECT APPLICATION.appName FROM WFCASE INNER JOIN WORKFLOW ON WFCASE.idWorkflow = WORKFLOW.idWorkflow INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication WHERE (WFCASE.idCase = " + iCaseId + ")");

                if (oEntityName == DBNull.Value || oEntityName == null)
                {
                    oEntityName = m_oDataProvider.RunQueryScalar("SELECT APPLICATION.appName FROM WFCASECL INNER JOIN WORKFLOW ON WFCASECL.idWorkflow = WORKFLOW.idWorkflow INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication WHERE (WFCASECL.idCase = " + iCaseId + ")");
                    if (oEntityName == DBNull.Value || oEntityName == null)
                    {
                        oEntityName = "";
                    }
                }

                return oEntityName.ToString();
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Each list item must be a "table|column|value" string with at least three parts, or
        /// indexing throws. For example "BATESTWFCASE|idTestCase|5" becomes "DELETE BATESTWFCASE
        /// WHERE idTestCase = 5;". All statements are batched into one text and sent in a single
        /// RunQuery call.
        /// </summary>
        public void CleanTestData(ArrayList tablesToDelete)
        {
            StringBuilder oDeleteSQL = new StringBuilder();
            IDataProvider m_oDataProvider = getDataProvider();
            try
            {
                IEnumerator myEnumerator = tablesToDelete.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    string[] PKAndId = myEnumerator.Current.ToString().Split('|');
                    oDeleteSQL.AppendFormat("DELETE {0} WHERE {1} = {2};", PKAndId[0], PKAndId[1], PKAndId[2]);
                }
                m_oDataProvider.RunQuery(oDeleteSQL.ToString());
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }
        #endregion

        /// <summary>
        /// Returns every idEnt from ENTITY in the order the database yields them, with no ORDER BY.
        /// An empty table gives an empty array. If the query throws, the exception propagates after
        /// the provider is disposed.
        /// </summary>
        public static int[] GetAllEntityIDs()
        {
            DataTable oGetIdQuery;
            int[] ids = null;

            IDataProvider m_oDataProvider = getDataProvider();

            try
            {
                // The array is sized from the row count so that each row's first column maps to
                // the same index.
                oGetIdQuery = m_oDataProvider.RunQuery("SELECT idEnt FROM ENTITY", "ENTITY").Tables[0];
                ids = new int[oGetIdQuery.Rows.Count];
                //Separate the columns 
                for (int i = 0; i < oGetIdQuery.Rows.Count; i++)
                {
                    ids[i] = Convert.ToInt32(oGetIdQuery.Rows[i][0]);
                }
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }

            return ids;
        }

        /// <summary>
        /// Returns a Herarchy of delegations of userID.
        ///     e.g If user1 is delegated to user2, and user2 is delegated to user3, then method returns:
        ///         (user1, user2), (user2, user3).
        /// </summary>
        /// <param name="iUserId">User ID</param>
        /// <param name="htData">hashtable</param>
        /// <returns></returns>
        public static System.Collections.Hashtable getDelegators(int iUserId, System.Collections.Hashtable htData)
        {
            DataTable oGetIdQuery;
            IDataProvider m_oDataProvider = null;
            try
            {
                //get connection to database
                m_oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder oSql = new StringBuilder("SELECT WFUSER.idUser, WFUSER.idDelegate ");
                oSql.Append(" FROM WFUSER ");
                oSql.Append(" WHERE WFUSER.idDelegate = ").Append(iUserId).Append(" AND WFUSER.DelegateEnabled = 1 ");
                //run the query
                oGetIdQuery = m_oDataProvider.RunQuery(oSql.ToString(), "USER").Tables["USER"];
                //get the users and look for others delegations
                foreach (DataRow rowUser in oGetIdQuery.Rows)
                {
                    // Users already in the table are skipped, which stops the recursion from
                    // looping on circular delegations.
                    if (htData[rowUser["idUser"]] == null)
                    {
                        htData.Add(Convert.ToInt32(rowUser["idUser"]), Convert.ToInt32(rowUser["idDelegate"]));
                        htData = getDelegators(Convert.ToInt32(rowUser["idUser"]), htData);
                    }
                }
                return htData;
            }
            finally
            {
                if (m_oDataProvider != null)
                {
                    m_oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Brings a list of users related to a role configured.
        /// </summary>
        /// <param name="roleName">The role to get users.</param>
        /// <param name="filerDisabled">a boolean that indicates If should get disabled users.</param>
        /// <returns></returns>
        public static ArrayList GetUsersForRole(string roleName, bool filerDisabled)
        {
            IDataProvider m_oDataProvider = null;
            ArrayList arrData = new ArrayList();

            try
            {
                m_oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string sSQL = string.Empty;
                if (filerDisabled)
                {
                    sSQL = " SELECT WFUSER.idUser FROM USERROLE"
                           + " INNER JOIN WFUSER ON USERROLE.idUser = WFUSER.idUser "
                           + " inner join ROLE r on r.idRole = USERROLE.idRole "
                           + " WHERE WFUSER.enabled = 1 AND r.roleName  = @roleName ";
                }
                else
                {
                    sSQL = " SELECT WFUSER.idUser FROM USERROLE"
                           + " INNER JOIN WFUSER ON USERROLE.idUser = WFUSER.idUser "
                           + " inner join ROLE r on r.idRole = USERROLE.idRole "
                           + " WHERE r.roleName  = @roleName ";
                }
                // The role name is bound as a parameter with size 0, leaving the length to the
                // provider.
                m_oDataProvider.AddParameter("@roleName", EDataType.NVarChar, 0, roleName);
                DataTable oGetIdQuery = m_oDataProvider.RunQuery(sSQL, "USERS").Tables[0];

                foreach (DataRow rowUser in oGetIdQuery.Rows)
                {
                    arrData.Add(Convert.ToInt32(rowUser["idUser"]));
                }
            }
            finally
            {
                m_oDataProvider.Dispose();
            }

            return arrData;
        }


        /// <summary>
        /// Brings a list of users related to a position configured.
        /// </summary>
        /// <param name="positionName">The position to get users.</param>
        /// <param name="filerDisabled">a boolean that indicates If should get disabled users.</param>
        /// <returns></returns>
        public static ArrayList getUsersForPosition(string positionName, bool filerDisabled)
        {
            return getUsersForPosition(positionName, filerDisabled, null);
        }

        /// <summary>
        /// Brings a list of users related to a position configured.
        /// </summary>
        /// <param name="positionName">The position to get users.</param>
        /// <param name="filerDisabled">a boolean that indicates If should get disabled users.</param>
        /// <param name="organizationId">Organization identifier</param>
        /// <returns></returns>
        public static ArrayList getUsersForPosition(string positionName, bool filerDisabled, int? organizationId)
        {
            IDataProvider m_oDataProvider = null;
            ArrayList arrData = new ArrayList();

            try
            {
                m_oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string sSQL = string.Empty;
                if (filerDisabled)
                {
                    sSQL = "SELECT WFUSER.idUser FROM USERPOSITION INNER JOIN WFUSER ON USERPOSITION.idUser = WFUSER.idUser inner join ORGPOSITION org on org.idPosition = USERPOSITION.idPosition WHERE WFUSER.enabled = 1  AND org.posName  = @positionName ";
                }
                else
                {
                    sSQL = "SELECT WFUSER.idUser FROM USERPOSITION INNER JOIN WFUSER ON USERPOSITION.idUser = WFUSER.idUser inner join ORGPOSITION org on org.idPosition = USERPOSITION.idPosition WHERE org.posName = @positionName ";
                }

                m_oDataProvider.AddParameter("@positionName", EDataType.NVarChar, 0, positionName);

                if (organizationId != null)
                {
                    // The clause relies on the trailing space that both base SQL strings end with.
                    // For example "... = @positionName " plus this text gives "... = @positionName
                    // AND org.idOrg = @idOrg".
                    sSQL += "AND org.idOrg = @idOrg";
                    m_oDataProvider.AddParameter("@idOrg", EDataType.Int, 0, organizationId);
                }

                DataTable oGetIdQuery = m_oDataProvider.RunQuery(sSQL, "USERS").Tables[0];

                foreach (DataRow rowUser in oGetIdQuery.Rows)
                {
                    arrData.Add(Convert.ToInt32(rowUser["idUser"]));
                }
            }
            finally
            {
                m_oDataProvider.Dispose();
            }

            return arrData;
        }


        /// <summary>
        /// Brings a list of users related to a skill configured.
        /// </summary>
        /// <param name="skillName">The skill to get users.</param>
        /// <param name="filerDisabled">a boolean that indicates If should get disabled users.</param>
        /// <returns></returns>
        public static ArrayList getUsersForSkill(string skillName, bool filerDisabled)
        {
            IDataProvider m_oDataProvider = null;
            ArrayList arrData = new ArrayList();

            try
            {
                m_oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string sSQL = string.Empty;
                if (filerDisabled)
                {
                    sSQL = " SELECT WFUSER.idUser FROM USERSKILL INNER JOIN WFUSER ON USERSKILL.idUser = WFUSER.idUser inner join SKILL sk on sk.idSkill=USERSKILL.idSkill " +
                           "    WHERE WFUSER.enabled = 1 AND sk.skillName = @skillName ";
                }
                else
                {
                    sSQL = " SELECT WFUSER.idUser FROM USERSKILL INNER JOIN WFUSER ON USERSKILL.idUser = WFUSER.idUser inner join SKILL sk on sk.idSkill=USERSKILL.idSkill " +
                           "    WHERE  sk.skillName = @skillName ";
                }
                m_oDataProvider.AddParameter("@skillName", EDataType.NVarChar, 0, skillName);
                DataTable oGetIdQuery = m_oDataProvider.RunQuery(sSQL, "USERS").Tables[0];
                foreach (DataRow rowUser in oGetIdQuery.Rows)
                {
                    arrData.Add(Convert.ToInt32(rowUser["idUser"]));
                }
            }
            finally
            {
                m_oDataProvider.Dispose();
            }

            return arrData;
        }

        /// <summary>
        /// Adds a stakeholder
        /// </summary>
        /// <param name="idEnt">Entity id</param>
        /// <param name="idUser">User id reassigned</param>
        /// <param name="idStakeHolder">stakeHolder</param>
        public static void AddStakeHolder(int idEnt, int idUser, int idStakeHolder)
        {
            IDataProvider m_oDataProvider = null;
            try
            {
                m_oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string sSQL = " INSERT INTO BASTAKEHOLDERUSER (idEnt, idStakeHolder, idUser) values (@idEnt, @idStakeHolder, @idUser)";
                m_oDataProvider.AddParameter("@idEnt", EDataType.Int, 0, idEnt);
                m_oDataProvider.AddParameter("@idStakeHolder", EDataType.Int, 0, idStakeHolder);
                m_oDataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                m_oDataProvider.ExecuteQuery(sSQL);
            }
            finally
            {
                m_oDataProvider.Dispose();
            }
        }

        /// <summary>
        /// Get file upload records from parent entity and id attribute
        /// </summary>
        /// <param name="idParentEntity"></param>
        /// <param name="idAttrib"></param>
        /// <returns></returns>
        public static DataTable GetUploadRecordByIds(int idParentEntity, int idAttrib)
        {
            using (IDataProvider m_oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string sSQL = " SELECT bafileupload.idfileupload idFileUpload, BAFILEUPLOAD.idAttrib idAttrib, bafileupload.fufilename FileName, BAFILECONT.fcContent Content " +
                              " FROM bafileupload" +
                              " INNER JOIN BAFILECONT ON bafileupload.idFileUpload = BAFILECONT.idFileUpload " +
                              " WHERE BAFILEUPLOAD.fuidparent = @fuIdParent AND BAFILEUPLOAD.idattrib = @idAttrib ";

                m_oDataProvider.AddParameter("@fuIdParent", EDataType.Int, 4, idParentEntity);
                m_oDataProvider.AddParameter("@idAttrib", EDataType.Int, 4, idAttrib);
                return m_oDataProvider.RunQuery(sSQL, "BAFILEUPLOAD").Tables["BAFILEUPLOAD"];
            }
        }

        /// <summary>
        /// Counts rows in vwBA_Sync_AllTables whose TABLE_NAME equals the upper-cased argument. The
        /// method returns true only for a count of exactly one, so zero or several matches both
        /// yield false.
        /// </summary>
        internal static bool ExistsTable(string sTableName)
        {
            IDataProvider m_oDataProvider = getDataProvider();
            try
            {
                string sSQL = "SELECT COUNT(*) FROM vwBA_Sync_AllTables WHERE TABLE_NAME = upper(@tableName)";
                m_oDataProvider.AddParameter("@tableName", EDataType.NVarChar, 0, sTableName);
                return Convert.ToInt32(m_oDataProvider.RunQueryScalar(sSQL)) == 1;
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        #region Log helper
        /// <summary>
        /// Audit data is written only when idWorkitem is zero or more and idUser is positive. For
        /// example (0, 5) passes, (-1, 5) fails and (10, 0) fails.
        /// </summary>
        private static bool CheckForSaveLog(long idWorkitem, int idUser)
        {
            // Para que la info de auditoria sea grabada, el workitem y el usuario deben ser distintos de cero
            return (idWorkitem >= 0 && idUser > 0);
        }

        /// <summary>
        /// Variant used where there is no work item: only a positive user id is required.
        /// </summary>
        private static bool CheckForSaveLogAdd(int idUser)
        {
            return (idUser > 0);
        }

        /// <summary>
        /// Fills the ENTITY_LOG logger taken from the CLogManager singleton with the entity, key,
        /// user, work item, operation type and disabled-state change. The entry is stamped with
        /// local time and written. The same object is returned so RunAttribLogClause can attach
        /// attribute entries to it.
        /// </summary>
        private static CEntityLog RunEntityLogClause(int idEnt, object oKeyValue, long idWorkitem, int idUser, EntityLogType eEntLogType, bool bDisabledChange, bool bNewDisabled)
        {
            // Escribir:
            CLogManager oLogManager = CLogManager.getInstance();
            CEntityLog oEntityLog = (CEntityLog)oLogManager.getLogger(LogType.ENTITY_LOG);

            oEntityLog.bDisabledChange = bDisabledChange;
            oEntityLog.bNewDisabled = bNewDisabled;
            oEntityLog.entryDate = DateTime.Now;
            oEntityLog.idEnt = idEnt;
            oEntityLog.eEntLogOpType = eEntLogType;
            oEntityLog.idSurrogateKey = oKeyValue;
            oEntityLog.idUser = idUser;
            oEntityLog.idWorkItem = idWorkitem;

            oLogManager.write(oEntityLog);

            return oEntityLog;
        }

        /// <summary>
        /// run attribLog Clause
        /// </summary>
        /// <param name="idAttrib">attribute id</param>
        /// <param name="oKeyValue">key value</param>
        /// <param name="entityLog">entity log</param>
        private static void RunAttribLogClause(int idAttrib, object oKeyValue, CEntityLog entityLog)
        {
            // Escribir:
            CLogManager oLogManager = CLogManager.getInstance();
            CAttribLog oAttribLog = (CAttribLog)oLogManager.getLogger(LogType.ATTRIB_LOG);
            oAttribLog.idAttrib = idAttrib;
            oAttribLog.EntityLog = entityLog;
            // When the facade reports the value as encrypted, it must be a byte[] for the cast.
            // The logged value becomes its Base64 text rather than the raw bytes.
            if (CryptographyFacade.Instance.IsEncrypted(oKeyValue))
            {
                oKeyValue = CryptographyFacade.Instance.ConvertToBase64((byte[])oKeyValue); // Hide the real value
            }

            oAttribLog.newValue = oKeyValue;

            oLogManager.write(oAttribLog);
        }
        #endregion

        /// <summary>
        /// Joins the ids with commas, for example 3L and 7L give "3,7", and an empty list gives "".
        /// Each item must be a boxed long; a boxed int fails to unbox in the foreach.
        /// </summary>
        private static string JoinIDsList(System.Collections.ArrayList alItems)
        {
            string[] sIDs = new string[alItems.Count];
            int i = 0;
            foreach (long lID in alItems)
            {
                sIDs[i++] = lID.ToString();
            }

            return string.Join(",", sIDs);
        }

        /// <summary>
        /// Writes " FROM &lt;BAEntityTable&gt;" plus the database's no-lock hint and an
        /// &lt;InheritanceJoin&gt; token. When key columns are given, it adds an inner join to
        /// &lt;BAKeyTable&gt; on those columns. The tokens are left for ReplaceEntityInstanceTokens
        /// to resolve.
        /// </summary>
        private static void AddEntityInstanceFromClause(StringBuilder sbSQL, string[] arrsKeyColumns)
        {
            sbSQL.Append(" FROM ");
            sbSQL.Append("<BAEntityTable>");
            sbSQL.Append(CDAUtil.DatabaseProperties.SelectWithNoLock);
            sbSQL.AppendLine("<InheritanceJoin>");
            if (arrsKeyColumns != null)
            {
                sbSQL.Append(" INNER JOIN ");
                sbSQL.Append("<BAKeyTable>");
                sbSQL.Append(CDAUtil.DatabaseProperties.SelectWithNoLock);
                sbSQL.Append(" ON ");
                AddEntityKeyJoinClauses(sbSQL, "<BAEntityTable>", "<BAKeyTable>", arrsKeyColumns, true);
            }
        }

        /// <summary>
        /// Each key column is either a single name used on both sides or a "keyCol,entityCol" pair.
        /// With key table K, entity table E and columns "Code" and "KeyId,EntId", the output is
        /// "K.Code=E.Code AND K.KeyId=E.EntId". The final " AND " (5 characters) is removed only
        /// when bTrimLastAND is set; otherwise callers can keep appending conditions.
        /// </summary>
        internal static void AddEntityKeyJoinClauses(StringBuilder sbSQL, string sTableName, string sEntityKeyTableName, string[] arrsKeyColumns, Boolean bTrimLastAND)
        {
            char[] charSeparator = new char[] { ',' };
            string[] tmp = new string[2];

            foreach (string sKeyColumn in arrsKeyColumns)
            {
                if (sKeyColumn.Contains(","))
                {
                    // After a split, tmp points to the new array; later single-name columns
                    // overwrite its first two slots. Only those two slots are read.
                    tmp = sKeyColumn.Split(charSeparator);
                }
                else
                {
                    tmp[0] = sKeyColumn;
                    tmp[1] = sKeyColumn;
                }

                sbSQL.Append(sEntityKeyTableName);
                sbSQL.Append(".");
                sbSQL.Append(tmp[0]);
                sbSQL.Append("=");
                sbSQL.Append(sTableName);
                sbSQL.Append(".");
                sbSQL.Append(tmp[1]);
                sbSQL.Append(" AND ");
            }
            if (bTrimLastAND)
            {
                sbSQL.Remove(sbSQL.Length - 5, 5);
            }
        }

        private static void AddEntityKeyWhereClauses(IDataProvider m_oDataProvider, StringBuilder sbSQL, string sTableName, string[] arrsKeyColumns, CAttribData[] arrKeyAttribsData)
        {
            int i = 0;
            foreach (string sKeyColumn in arrsKeyColumns)
            {
                sbSQL.Append(sTableName);
                sbSQL.Append(".");
                sbSQL.Append(sKeyColumn);
                sbSQL.Append(" = @KeyParam");
                sbSQL.Append(i);
                sbSQL.Append(" AND ");
                AddParameter(m_oDataProvider, "@KeyParam" + i, arrKeyAttribsData[i]);
                i++;
            }
            sbSQL.Remove(sbSQL.Length - 5, 5);
        }

        /// <summary>
        /// Resolves the placeholder tokens left by AddEntityInstanceFromClause. A provider is
        /// opened only to quote the table names. Without key columns, &lt;BAKeyTable&gt; is first
        /// folded into &lt;BAEntityTable&gt;, so both resolve to the entity table.
        /// </summary>
        internal static void ReplaceEntityInstanceTokens(StringBuilder sbSQL, string sTableName, string sEntityKeyTableName, string[] arrsKeyColumns, Prirenor.Interfaces.Entities.EntityType eEntType, bool bClosedInstancesTable, string inheritanceJoin)
        {
            if (arrsKeyColumns == null)
            {
                sbSQL.Replace("<BAKeyTable>", "<BAEntityTable>");
            }

            IDataProvider m_oDataProvider = getDataProvider();
            try
            {
                string quotedTableName = m_oDataProvider.GetQuotedName(sTableName);
                // An empty key-table name falls back to the quoted entity table.
                string quotedEntKeyTableName = !string.IsNullOrEmpty(sEntityKeyTableName) ? m_oDataProvider.GetQuotedName(sEntityKeyTableName) : quotedTableName;

                if (!bClosedInstancesTable)
                {
                    sbSQL.Replace("<BAEntityTable>", quotedTableName)
                        .Replace("<BAKeyTable>", quotedEntKeyTableName);
                }
                else
                {
                    // Closed mode builds two copies of the query. The open copy gets closed value
                    // 0 and the quoted live table; the closed copy gets value 1 and the
                    // closed-items table, with qualified column prefixes renamed too. The two are
                    // joined by UNION ALL, which RunEntityInstanceQueryWOExceptions later splits
                    // on.
                    string sClosedTable = CEMUtil.GetClosedItemsTable(sTableName, eEntType);

                    // The copy is taken before any replacement so the closed half starts from the
                    // untouched tokens.
                    StringBuilder sbClosed = new StringBuilder(sbSQL.ToString());

                    sbSQL.Replace("<BAClosedColumnValue>", "0");
                    sbSQL.Replace("<BAEntityTable>", quotedTableName);
                    // The open half loses everything from its first "ORDER BY " onward so the
                    // UNION ALL stays valid. A match at position 0 is not treated as an ORDER BY.
                    int posOrderBy = sbSQL.ToString().IndexOf("ORDER BY ");
                    if (posOrderBy > 0)
                    {
                        sbSQL.Remove(posOrderBy, sbSQL.Length - posOrderBy);
                    }
                    sbSQL.Append(" UNION ALL ");

                    sbClosed.Replace("<BAClosedColumnValue>", "1");
                    sbClosed.Replace("<BAEntityTable>", sClosedTable);
                    sbClosed.Replace(sTableName + ".", sClosedTable + ".");
                    sbSQL.Append(sbClosed.ToString());
                }
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
            // Done after the branch so both halves of a UNION ALL receive the same inheritance
            // join text.
            sbSQL.Replace("<InheritanceJoin>", inheritanceJoin);
        }

        /// <summary>
        /// Ejecuta el query solicitado
        /// </summary>
        /// <param name="sbSQL">SQL statement a ejecutar</param>
        /// <param name="sTableName">Table name. En caso de que ocurra error, esto se usa unicamente para mostrarlo en el exception</param>
        /// <param name="oKeyValue">Key value. En caso de que ocurra error, esto se usa unicamente para mostrarlo en el exception</param>
        /// <param name="bAllowNoRows">Indica si se permite obtener 0 (cero) registros en la consulta</param>
        /// <param name="bClosedInstancesTable">
        /// Indica si el query debe buscar en los registros cerrados en el caso de que no encuentre 
        /// ningun registro en la tabla normal (solo aplica cuando bAllowNoRows es false)
        /// </param>
        /// <returns></returns>
        private static DataTable RunEntityInstanceQuery(StringBuilder sbSQL, string sTableName, object oKeyValue, bool bAllowNoRows, bool bClosedInstancesTable, PrireNor.Defs.EntitySourceType eSourceType)
        {
            // Runs the query with an empty extra parameter list, so ConfigureParametersFromList
            // adds nothing. The null-key check comes only after the query has run, so errors from
            // the query itself surface first.
            var result = RunEntityInstanceQuery(sbSQL, sTableName, oKeyValue, bAllowNoRows, bClosedInstancesTable, new System.Collections.Generic.List<IParameter>(), eSourceType);
            if (oKeyValue == null)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ExternalEntityCannotFindItemForInstance, string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityDA_NoBusinessKey", "CEntity (table {0} Key {1}) - Incorrect definition because, business key is NULL on the External source."), sTableName, oKeyValue), new System.ArgumentNullException());
            }
            return result;
        }

        /// <summary>
        /// Translates the query status into results. More than one row throws
        /// EntityDataKeyDuplicated, carrying the row count in the inner exception. No rows when not
        /// allowed either returns null, for non-WebServices sources while the SOA flag is 1, or
        /// throws EntityDataDataNotFound. Callers must therefore handle a null table.
        /// </summary>
        private static DataTable RunEntityInstanceQuery(StringBuilder sbSQL, string sTableName, object oKeyValue, bool bAllowNoRows, bool bClosedInstancesTable, System.Collections.Generic.List<IParameter> arrParameters, PrireNor.Defs.EntitySourceType eSourceType)
        {
            var result = RunEntityInstanceQueryWOExceptions(
                sbSQL,
                bAllowNoRows,
                bClosedInstancesTable,
                provider => ConfigureParametersFromList(arrParameters, provider));
            if (result.Status == EntityQueryInstanceStatus.MoreThanOneRecord)
            {
                throw new CEntityManagerException(CEntityManagerException.ENumberError.EntityDataKeyDuplicated, string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityDA_Data", "CEntity (table {0} Key {1}) - Error in Entity data: Key duplicated."), sTableName, oKeyValue), new ArgumentOutOfRangeException(string.Empty, result.Data.Rows.Count, string.Empty));
            }
            if (result.Status == EntityQueryInstanceStatus.NoRecords && !bAllowNoRows)
            {
                if (eSourceType != PrireNor.Defs.EntitySourceType.WebServices && CSOALogger.getSOALogger().FlagSOA == 1)
                    return null;
                else
                    throw new CEntityManagerException(CEntityManagerException.ENumberError.EntityDataDataNotFound, string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityDA_NoData", "CEntity (table {0} Key {1}) - Entity data not found."), sTableName, oKeyValue), new ArgumentNullException());
            }

            return result.Data;
        }

        /// <summary>
        /// Runs the entity query on a fresh provider after the configurator has added parameters.
        /// It reports the outcome as a status instead of throwing: more than one row gives
        /// MoreThanOneRecord, and zero rows when not allowed gives NoRecords. Anything else,
        /// including zero rows when allowed, gives Ok.
        /// </summary>
        private static EntityQueryInstanceResult RunEntityInstanceQueryWOExceptions(
            StringBuilder sbSQL,
            bool bAllowNoRows,
            bool bClosedInstancesTable,
            ConfigureParametersMethod parameterConfigurator)
        {
            DataSet ds = null;
            DataTable dtEntityValues = null;
            IDataProvider m_oDataProvider = getDataProvider();

            try
            {
                parameterConfigurator(m_oDataProvider);

                string sSQL = sbSQL.ToString();

                // In closed mode the SQL must contain "UNION ALL ", or Substring fails on the -1
                // position. The open half before it runs first.
                if (bClosedInstancesTable)
                {
                    int iUnionPos = sSQL.IndexOf("UNION ALL ");
                    sSQL = sSQL.Substring(0, iUnionPos);

                    // The parameters are captured before the first run and added again before the
                    // closed half runs, so both halves see the same bindings.
                    var parametersList = m_oDataProvider.GetParameterCollection();

                    ds = m_oDataProvider.RunQuery(sSQL, "ENTITYVALUES", false);

                    if (ds.Tables["ENTITYVALUES"].Rows.Count == 0)
                    {
                        // 10 is the length of "UNION ALL ". For example, a marker at position 200
                        // means the closed half starts at 210 and runs to the end.
                        int iFromPos = iUnionPos + 10; // Length of "UNION ALL "
                        sSQL = sbSQL.ToString().Substring(iFromPos, sbSQL.Length - iFromPos);

                        foreach (IParameter param in parametersList)
                        {
                            m_oDataProvider.AddParameter(param);
                        }

                        ds = m_oDataProvider.RunQuery(sSQL, "ENTITYVALUES", false);
                    }
                }
                else
                {
                    ds = m_oDataProvider.RunQuery(sSQL, "ENTITYVALUES", false);
                }

                dtEntityValues = ds.Tables["ENTITYVALUES"];
                // The table is detached from its DataSet so disposing the DataSet in the finally
                // block leaves the returned table intact.
                ds.Tables.Remove("ENTITYVALUES");

                if (dtEntityValues.Rows.Count > 1)
                {
                    return new EntityQueryInstanceResult()
                    {
                        Data = dtEntityValues,
                        Status = EntityQueryInstanceStatus.MoreThanOneRecord,
                    };
                }
                if (dtEntityValues.Rows.Count == 0 && !bAllowNoRows)
                {
                    return new EntityQueryInstanceResult()
                    {
                        Data = dtEntityValues,
                        Status = EntityQueryInstanceStatus.NoRecords,
                    };
                }

                return new EntityQueryInstanceResult()
                {
                    Data = dtEntityValues,
                    Status = EntityQueryInstanceStatus.Ok,
                };
            }
            finally
            {
                if (ds != null)
                {
                    ds.Dispose();
                }

                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Copies the given parameters onto the provider by name, type, size and value; direction
        /// is not passed. Nothing is added when the list is null or empty, or when the provider
        /// already has parameters, so earlier bindings are not duplicated.
        /// </summary>
        private static void ConfigureParametersFromList(System.Collections.Generic.List<IParameter> arrParameters, IDataProvider m_oDataProvider)
        {
            if (arrParameters != null && arrParameters.Count > 0 && m_oDataProvider.Parameters.Count == 0)
            {
                var parameterArray = new System.Collections.Generic.List<IParameter>(arrParameters);

                for (int i = 0; i < parameterArray.Count; i++)
                {
                    IParameter param = parameterArray[i];
                    m_oDataProvider.AddParameter(param.ParameterName, param.Type, param.Size, param.Value);
                }
            }
        }
    }
}
