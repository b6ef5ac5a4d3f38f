/*
 * Reads and writes workflow entity change logs in a SQL database through a provider abstraction.
 * addToEntityLog runs a stored procedure and returns the id it writes to an output parameter. Each
 * Get method opens its own provider, runs an inline SQL query, and passes the first result table's
 * rows to a private mapper that builds one info object per row. Three detail queries also merge
 * rows that compare equal by appending their AlNewValue text, then run every non-empty value
 * through a decryption delegate supplied by the caller. HandleIntValue and HandleStringValue turn
 * database nulls into 0 or an empty string in all the mappers.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Interfaces.EntityLog;
using Prirenor.DA.Exceptions;
using Prirenor.DA.Defs;
using Prirenor.DA;
using System.Linq;

namespace PrireNor.Log.DA.LocalSQL
{
    /// <summary>
    /// Each method here creates and disposes its own data provider, so no database connection or
    /// result set is shared between calls.
    /// </summary>
    public class EntityLogDA : EntityLogService, ILoggerService
    {
        /// <summary>
        /// Records one entity change and returns the new log row's id as a boxed long. The id is 0
        /// when the procedure leaves the output parameter null or DBNull.
        /// </summary>
        public object addToEntityLog(int idEnt, object oKeyValue, long idWorkItem, int idUser, EntityLogType eEntLogType, bool bDisabledChange, bool bNewDisabled)
        {
            // Declared outside the try so the finally block can dispose it even when creation or
            // the procedure call throws.
            IDataProvider objDB = null;

            try
            {
                // The provider comes from the default configuration rather than
                // UtilServer.CreateDataProvider, which the query methods use.
                objDB = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Set Parameters
                objDB.AddParameter("@idEnt", EDataType.Int, 0, idEnt);
                // The surrogate key arrives as an object and is passed through unconverted as a
                // BigInt parameter, so its runtime value must convert to a 64-bit integer.
                objDB.AddParameter("@idSurrogateKey", EDataType.BigInt, 8, oKeyValue);
                objDB.AddParameter("@idWorkitem", EDataType.BigInt, 8, idWorkItem);
                objDB.AddParameter("@idUser", EDataType.Int, 0, idUser);
                // The enum is cast to its int value; the procedure receives the operation type id,
                // not a name.
                objDB.AddParameter("@idEntLogOpType", EDataType.BigInt, 0, (int)eEntLogType);
                // The overload called here receives the disabled flag plus an extra boolean
                // computed as the negation of bDisabledChange. How that extra argument affects the
                // parameter is decided inside the provider.
                objDB.AddParameter("@elNewDisabled", EDataType.Boolean, 0, !bDisabledChange, bNewDisabled);
                // The output parameter's name must match the key read back from ldOutParams below.
                // Renaming one without the other makes the lookup fail.
                objDB.AddParameter("RetVal", EDataType.BigInt, 8, 0, EParamDirection.Output);
                // Run stored procedure
                objDB.RunProc("spBA_WFE_add_to_entitylog");

                // Process output parameters
                object oValue = objDB.ldOutParams["RetVal"];
                // The value goes through ToString before Convert.ToInt64, so any numeric provider
                // type works. The conditional's result type is long, so the 0 branch is boxed as
                // 0L as well. For example, an output of 1234 returns 1234L.
                return (oValue != null && oValue != DBNull.Value) ? Convert.ToInt64(oValue.ToString()) : 0;
            }
            catch (ProviderException e)
            {
                // Only ProviderException is translated into DataAccessException, with the original
                // kept as the inner exception. Any other exception passes through unchanged, and
                // the finally block still runs.
                throw new ExceptionManagement.DA.DataAccessException(BaseApplicationException.ENumberError.ErrorRecordAlreadyExist, e.Message, e);
            }
            finally
            {
                // The null check covers a failure inside createDataProvider, where objDB was never
                // assigned.
                if (objDB != null)
                {
                    objDB.Dispose();
                    objDB = null;
                }
            }
        }

        /// <summary>
        /// Lists the distinct entity instances logged under a case. It looks in both the
        /// VWBA_WFE_WORKITEM and VWBA_WFE_WORKITEMCL views, and UNION removes rows that appear in
        /// both halves. ProviderException is not caught here, so it reaches the caller unwrapped.
        /// </summary>
        public List<EntityLogInfo> GetEntityLogInfoResult(int idCase)
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                // Both halves of the UNION bind the same @idCase parameter, so a single
                // AddParameter call feeds both halves.
                string query = @" 
                                            SELECT DISTINCT 
                                                ENTITY.idEnt, 
                                                ENTITY.entDisplayName, 
                                                ENTITY.guidEnt, 
                                                ENTITYLOG.idSurrogateKey,
                                                WORKITEM.idCase  
                                            FROM 
                                                ENTITYLOG, 
                                                ENTITY, 
                                                ENTLOGOPTYPE, VWBA_WFE_WORKITEM WORKITEM 
                                            WHERE 
                                                ENTITYLOG.idEnt = ENTITY.idEnt 
                                                AND ENTITYLOG.idEntLogOpType = ENTLOGOPTYPE.idEntLogOpType 
                                                AND ENTITYLOG.idWorkItem = WORKITEM.idWorkItem 
                                                AND WORKITEM.idCase = @idCase 
                                            UNION
                                            SELECT DISTINCT 
                                                ENTITY.idEnt, 
                                                ENTITY.entDisplayName, 
                                                ENTITY.guidEnt, 
                                                ENTITYLOG.idSurrogateKey,
                                                WORKITEMCL.idCase
                                            FROM 
                                                ENTITYLOG, 
                                                ENTITY, 
                                                ENTLOGOPTYPE, VWBA_WFE_WORKITEMCL WORKITEMCL
                                            WHERE 
                                                ENTITYLOG.idEnt = ENTITY.idEnt 
                                                AND ENTITYLOG.idEntLogOpType = ENTLOGOPTYPE.idEntLogOpType 
                                                AND ENTITYLOG.idWorkItem = WORKITEMCL.idWorkItem
                                                AND WORKITEMCL.idCase = @idCase";

                // The parameter name must match @idCase in the SQL text. The 4 is the size passed
                // for the int value.
                db.AddParameter("@idCase", EDataType.Int, 4, idCase);
                var result = db.RunQuery(query, "Log");


                // Tables[0] is the table named "Log" by RunQuery. An empty case yields an empty
                // list because the mapper's loop never runs.
                return GetEntityLogInfoList(result.Tables[0].Rows);
            }
        }

        /// <summary>
        /// Returns every ENTITYLOG row whose idEnt equals the entity id fixed in the SQL text. No
        /// arguments are taken and no parameters are bound.
        /// </summary>
        public List<EntityLogInfo> GetEntityLogQueryResult()
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                try
                {
                    // A StringBuilder holds the query, but nothing is appended to it, so ToString
                    // returns exactly this text.
                    var query = new System.Text.StringBuilder(@" 
                        SELECT 
                            idEnt, 
                            idSurrogateKey,
                            idWorkItem,
                            idUser,
                            idEntLogOpType,
                            elNewDisabled,
                            elEntryDate
                        FROM 
                            ENTITYLOG 
                        WHERE 
                            idEnt = 10501");

                    // The table is named "ENTITYLOG" here, and the lookups below must use the same
                    // name.
                    var result = db.RunQuery(query.ToString(), "ENTITYLOG");

                    // Return an empty result object
                    if (result.Tables["ENTITYLOG"].Rows.Count == 0)
                    {
                        // Returning early on zero rows gives the caller an empty list instead of
                        // null. The mapper would also produce an empty list for zero rows.
                        return new List<EntityLogInfo>();
                    }

                    // Every row goes through GetEntityQueryLogInfo, which throws if elEntryDate is
                    // null.
                    return GetEntityLogQueryInfoList(result.Tables["ENTITYLOG"].Rows);
                }
                catch (ProviderException e)
                {
                    // The provider failure is wrapped with the same error number that
                    // addToEntityLog uses, and the original is kept as the inner exception.
                    throw new ExceptionManagement.DA.DataAccessException(BaseApplicationException.ENumberError.ErrorRecordAlreadyExist, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Joins ATTRIBLOG to ENTITYLOG on idEntityLog, restricted to the same fixed entity id as
        /// GetEntityLogQueryResult. The result has one row per logged attribute value, not one per
        /// log entry.
        /// </summary>
        public List<AttribLogInfo> GetAllAttribLogRecords()
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                try
                {
                    var query = new System.Text.StringBuilder(@" 
                        SELECT 
                            ENTITYLOG.idEnt,
                            ENTITYLOG.idWorkItem,
                            ENTITYLOG.idSurrogateKey,
                            ENTITYLOG.idWorkItem,
                            ENTITYLOG.idEntityLog,
                            ATTRIBLOG.idAttrib,
                            ATTRIBLOG.alNewValue
                        FROM 
                            ATTRIBLOG, 
                            ENTITYLOG 
    
                        WHERE  
                            ENTITYLOG.idEntityLog = ATTRIBLOG.idEntityLog 
                            AND 
                            ENTITYLOG.idEnt = 10501 ");

                    // The result table is named "ENTITYLOG" even though it holds joined attribute
                    // rows. The empty check and the mapper both look it up by that name.
                    var result = db.RunQuery(query.ToString(), "ENTITYLOG");

                    // Return an empty result object
                    if (result.Tables["ENTITYLOG"].Rows.Count == 0)
                    {
                        return new List<AttribLogInfo>();
                    }

                    return GetAttribLogQueryInfoList(result.Tables["ENTITYLOG"].Rows);
                }
                catch (ProviderException e)
                {
                    throw new ExceptionManagement.DA.DataAccessException(BaseApplicationException.ENumberError.ErrorRecordAlreadyExist, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Lists the distinct users who logged changes on a case's work items, with one position
        /// name each. Work item ids come from both work item views, combined with UNION ALL.
        /// </summary>
        public List<UserLogDetailInfo> GetUserLogEntry(int idCase)
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                // {0} is a placeholder for the database's string concatenation operator. GROUP BY
                // with min(idPosition) collapses users who hold several positions to their lowest
                // position id. The outer LEFT OUTER JOIN keeps users who have no position.
                string query = @" select a.*, ORGPOSITION.posName FROM ( 
                                                        SELECT 
                                                            WFUSER.idUser, 
                                                            WFUSER.fullName, 
                                                            WFUSER.domain {0} '\' {0} WFUSER.userName AS fullUserName, min(WFUSER.idPosition) idPosition 
                                                        FROM 
                                                            ENTITYLOG, 
                                                            (SELECT WFUSER.*, USERPOSITION.idPosition FROM WFUSER LEFT OUTER JOIN USERPOSITION ON USERPOSITION.idUser = WFUSER.idUser) WFUSER, 
                                                            (select idWorkItem from VWBA_WFE_WORKITEM WORKITEM where idCase = @idCase UNION ALL select idWorkItem from VWBA_WFE_WORKITEMCL WORKITEMCL where idCase = @idCase) WKIT 
                                                        WHERE 
                                                            ENTITYLOG.idUser = WFUSER.idUser 
                                                            AND ENTITYLOG.idWorkItem = WKIT.idWorkItem 
                                                        GROUP BY WFUSER.idUser, WFUSER.fullName, WFUSER.domain, WFUSER.userName 
                                                        )a LEFT OUTER JOIN ORGPOSITION 
                                                        ON a.idPosition = ORGPOSITION.idPosition ";
                query = string.Format(query, CDAUtil.DatabaseProperties.ConcatSymbol);
                db.AddParameter("@idCase", EDataType.Int, 4, idCase);
                var result = db.RunQuery(query, "Log");

                // A user without a position has a null idPosition and posName. GetUserInfo maps
                // these to 0 and an empty string.
                return GetUserInfoList(result.Tables[0].Rows);
            }
        }

        public List<CaseActivityDetailLog> GetActivityDetailLogEntry(int idCase, long idWorkItemFrom, Func<object,object> attributeDecryptionFunction)
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                // The attribute values come from ATTRIBLOG and ATTRIBCHARLOG combined with UNION
                // ALL. Both tables must have compatible column lists, because the union selects *
                // from each. Sorting by idEntityLog, then entry date, then idAttribLog keeps the
                // values in a fixed order, so the merge step below appends them in that order.
                string query =
                    @" SELECT
                            ENTITYLOG.idEntityLog,
                            ENTITY.idEnt,
                            ENTITY.guidEnt,
                            ENTITY.entDisplayName,
                            ENTITYLOG.idSurrogateKey,
                            ENTITYLOG.elEntryDate blEntryDate,
                            ATTRIB.idAttrib,
                            ATTRIB.guidAttrib,
                            ATTRIB.attribName,
                            ATTRIB.attribDisplayName,
                            ATTRIBLOG.alNewValue
                        FROM ENTITYLOG,
                        (SELECT* FROM attriblog UNION ALL SELECT* FROM ATTRIBCHARLOG) ATTRIBLOG, ENTITY, ATTRIB 
                        WHERE
                            ATTRIBLOG.idAttrib = ATTRIB.idAttrib 
                            AND ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog 
                            AND ENTITYLOG.idEnt = ENTITY.idEnt 
                            AND (ENTITYLOG.idWorkItem = @idWorkItemFrom) 
                            ORDER BY idEntityLog, blEntryDate, attriblog.idAttribLog";

                // The long work item id is bound as BigInt. The name must match @idWorkItemFrom in
                // the WHERE clause.
                db.AddParameter("@idWorkItemFrom", EDataType.BigInt, 4, idWorkItemFrom);
                var result = db.RunQuery(query, "Log");

                // Merging runs before decryption, so the delegate receives each merged value once,
                // not each row's piece.
                return DecryptAttributes(GetCaseActivityLogInfoList(result.Tables[0].Rows), attributeDecryptionFunction);
            }
        }

        /// <summary>
        /// Returns the attribute changes for one entity within a case, along with the task, the
        /// user and the user's position. Optional filters narrow the result by user name, by
        /// attribute display name, and by surrogate key. userFullName and attribDisplayName must
        /// not be null, because their Length is read.
        /// </summary>
        public List<UserLogDetailInfo> GetEntityDetailLogEntry(int idEnt, int idCase, string userFullName, string attribDisplayName, Func<object, object> attributeDecryptionFunction, long? idSurrogateKey = null)
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                // {{FILTERS}} is replaced by plain string replacement, not string.Format, so the
                // doubled braces are literal marker text. The inner WF_USER subquery takes
                // min(idposition), so each user joins once even with several positions.
                string query = @"
                    SELECT a.*,  orgposition.posname FROM(
                        SELECT entitylog.idEntityLog, entity.ident, entity.guident, entity.entdisplayname, attrib.idattrib,
                                   attrib.guidattrib, attrib.attribname, attrib.attribdisplayname, task.idtask, task.guidtask,
                                   task.tskdisplayname, WF_USER.iduser, WF_USER.fullname, WF_USER.idposition idPosition,
                                   attriblog.alnewvalue, entitylog.idsurrogatekey, entitylog.elentrydate  blEntryDate, attriblog.idAttribLog
                        FROM   entitylog, entity, (
                            SELECT * FROM attriblog
                            UNION ALL
                            SELECT * FROM ATTRIBCHARLOG) attriblog, attrib, task, 
                                (SELECT WFUSER.iduser, WFUSER.fullname, min(userposition.idposition) idposition FROM  WFUSER LEFT OUTER JOIN userposition ON userposition.iduser = wfuser.iduser  group by WFUSER.iduser, WFUSER.fullname) WF_USER, 
                                (SELECT idworkitem, idtask  FROM vwba_wfe_workitem WORKITEM WHERE idcase =  @idCase
                                UNION ALL
                                SELECT idworkitem, idtask  FROM vwba_wfe_workitemcl WORKITEMCL WHERE idcase =  @idCase) WKIT
                        WHERE  entitylog.idworkitem = WKIT.idworkitem
                                AND WKIT.idtask = task.idtask
                                AND entitylog.ident = entity.ident
                                AND entitylog.iduser = WF_USER.iduser
                                AND attriblog.identitylog = entitylog.identitylog
                                AND attriblog.idattrib = attrib.idattrib
                                AND entity.ident =  @idEnt  
                               {{FILTERS}}
                        )a 
                        LEFT OUTER JOIN orgposition ON a.idposition = orgposition.idposition
                    ORDER BY idEntityLog, blentrydate, idAttribLog";

                // The filter text is built only from fixed SQL fragments. User-supplied values are
                // never concatenated into the SQL; they are bound as parameters below.
                string filterQuery = "";

                // An empty string means no name filter is added. Each filter is added under the
                // same condition as its parameter further down, so every placeholder in the SQL
                // gets a value.
                if (userFullName.Length > 0)
                {
                    filterQuery += " AND WF_USER.fullName LIKE @userFullName";
                }

                 if (attribDisplayName.Length > 0)
                {
                    // Applying UPPER to both sides makes the attribute match case-insensitive. For
                    // example, "addr" becomes "%addr%" and matches "Home Address". The user name
                    // filter above has no UPPER, so its case handling depends on the database
                    // collation.
                    filterQuery += " AND UPPER(ATTRIB.attribDisplayName) LIKE UPPER(@attribDisplayName) ";
                }

                // A key of 0 or less adds no surrogate key filter, so all keys for the entity are
                // returned.
                if (idSurrogateKey.HasValue && idSurrogateKey > 0)
                {
                    filterQuery += " AND ENTITYLOG.idSurrogateKey = @idSurrogateKey";
                }

                // If the marker is absent, Replace leaves the query unchanged. The filter
                // fragments therefore rely on the marker staying inside the inner subquery, where
                // WF_USER, ATTRIB and ENTITYLOG are in scope.
                query = query.Replace("{{FILTERS}}",filterQuery);

                db.AddParameter("@idEnt", EDataType.Int, 4, idEnt);
                db.AddParameter("@idCase", EDataType.Int, 4, idCase);

                if (userFullName.Length > 0)
                {
                    // The wildcards are added to the bound value, not to the SQL, so the LIKE is a
                    // substring match. Any % or _ already in the input also acts as a wildcard.
                    db.AddParameter("@userFullName", SurroundWithWildcard(userFullName));
                }
                if (attribDisplayName.Length > 0)
                {
                    db.AddParameter("@attribDisplayName", SurroundWithWildcard(attribDisplayName));
                }
                // This check differs from the one that adds the filter text: any key that has a
                // value is bound as a parameter, including 0 and negative keys.
                if (idSurrogateKey.HasValue)
                {
                    db.AddParameter("@idSurrogateKey", EDataType.Int, 4, idSurrogateKey.Value);
                }

                var result = db.RunQuery(query, "Log");
                
                // Rows that compare equal are merged before decryption by appending their
                // AlNewValue pieces in the order set by ORDER BY.
                List<UserLogDetailInfo> entityLogs = GetEntityAtrribLogInfoList(result.Tables[0].Rows);
                return DecryptAttributes(entityLogs, attributeDecryptionFunction);
            }
        }

        /// <summary>
        /// Returns the attribute changes one user made within a case, with the entity and task of
        /// each change. The entity display name and attribute display name filters are both
        /// optional. Neither string may be null.
        /// </summary>
        public List<UserLogDetailInfo> GetUserLogInfoResult(int idCase, int idUser, string entDisplayName, string attribDisplayName, Func<object,object> attributeDecryptionFunction)
        {
            using (var db = UtilServer.CreateDataProvider())
            {
                // Combining all columns of both work item views with UNION ALL requires the two
                // views to have the same column layout. The case filter is applied after the
                // union, on WORKITEM.idcase.
                string query = @"
                        SELECT entitylog.idEntityLog, entity.ident, 
                               entity.guident, 
                               entity.entdisplayname, 
                               attrib.idattrib, 
                               attrib.guidattrib, 
                               attrib.attribname, 
                               attrib.attribdisplayname, 
                               attriblog.alnewvalue, 
                               task.idtask, 
                               task.guidtask, 
                               task.tskdisplayname, 
                               entitylog.idsurrogatekey, 
                               entitylog.elentrydate blEntryDate 
                        FROM   entitylog, 
                               entity, 
                               (SELECT * FROM ATTRIBLOG UNION ALL SELECT * FROM ATTRIBCHARLOG) attriblog, 
                               attrib, 
                               (SELECT * FROM vwba_wfe_workitem UNION ALL SELECT * FROM  vwba_wfe_workitemcl) WORKITEM, 
                               task 
                        WHERE  entitylog.idworkitem = WORKITEM.idworkitem 
                               AND WORKITEM.idtask = task.idtask 
                               AND entitylog.ident = entity.ident 
                               AND attriblog.identitylog = entitylog.identitylog 
                               AND attriblog.idattrib = attrib.idattrib 
                               AND WORKITEM.idcase = @idCase 
                               AND entitylog.iduser = @idUser
                               {{FILTERS}}
                        ORDER  BY entitylog.idEntityLog, blentrydate, attriblog.idAttribLog";

                // Each filter fragment is chosen by the same Length test used for its parameter
                // below, and both filters use UPPER for case-insensitive matching. For example,
                // entDisplayName "ord" matches "Purchase Order".
                string filterQuery = (entDisplayName.Length > 0 ? " AND UPPER(ENTITY.entDisplayName) LIKE UPPER(@entityDisplayName)" : string.Empty) +
                                     (attribDisplayName.Length > 0 ? " AND UPPER(ATTRIB.attribDisplayName) LIKE UPPER(@attribDisplayName)" : string.Empty);

                query = query.Replace("{{FILTERS}}",filterQuery);

                // These calls use the overload without a type, so the provider derives the
                // parameter type from the int values.
                db.AddParameter("@idCase", idCase);
                db.AddParameter("@idUser", idUser);

                if (entDisplayName.Length > 0)
                {
                    db.AddParameter("@entityDisplayName", SurroundWithWildcard(entDisplayName));
                }
                if (attribDisplayName.Length > 0)
                {
                    db.AddParameter("@attribDisplayName", SurroundWithWildcard(attribDisplayName));
                }

                var result = db.RunQuery(query, "Log");

                // GetUserLogInfoList merges rows that compare equal before the merged values are
                // decrypted.
                List<UserLogDetailInfo> entityLogs = GetUserLogInfoList(result.Tables[0].Rows);
                return DecryptAttributes(entityLogs, attributeDecryptionFunction);
            }
        }

        /// <summary>
        /// Maps each row in order. An empty collection gives an empty list, not null.
        /// </summary>
        private List<EntityLogInfo> GetEntityLogInfoList(DataRowCollection dr)
        {
            List<EntityLogInfo> entityLogs = new List<EntityLogInfo>();

            foreach (DataRow row in dr)
            {
                entityLogs.Add(GetEntityLogInfo(row));
            }

            return entityLogs;
        }

        /// <summary>
        /// The row must contain idEnt, entDisplayName, guidEnt, idSurrogateKey and idCase. A
        /// missing column throws, while a null value becomes 0 or an empty string.
        /// </summary>
        private EntityLogInfo GetEntityLogInfo(DataRow dr)
        {
            return new EntityLogInfo()
            {
                IdEntity = HandleIntValue(dr["idEnt"]),
                EntityDisplayName = HandleStringValue(dr["entDisplayName"]),
                GuidEnt = HandleStringValue(dr["guidEnt"]),
                IdSurrogateKey = HandleIntValue(dr["idSurrogateKey"]),
                IdCase = HandleIntValue(dr["idCase"])
            };
        }


        private List<EntityLogInfo> GetEntityLogQueryInfoList(DataRowCollection dr)
        {
            List<EntityLogInfo> entityLogs = new List<EntityLogInfo>();

            foreach (DataRow row in dr)
            {
                entityLogs.Add(GetEntityQueryLogInfo(row));
            }

            return entityLogs;
        }

        /// <summary>
        /// A null elNewDisabled becomes false. A null elEntryDate is not handled, and
        /// Convert.ToDateTime throws InvalidCastException on DBNull.
        /// </summary>
        private EntityLogInfo GetEntityQueryLogInfo(DataRow dr)
        {
            return new EntityLogInfo()
            {
                IdEntity = HandleIntValue(dr["idEnt"]),
                IdSurrogateKey = HandleIntValue(dr["idSurrogateKey"]),
                IdWorkitem = HandleIntValue(dr["idWorkItem"]),
                IdUser = HandleIntValue(dr["idUser"]),
                IdEntLogOpType = HandleIntValue(dr["idEntLogOpType"]),
                ElNewDisabled = ! ( dr["elNewDisabled"] is System.DBNull)  &&  Convert.ToBoolean(dr["elNewDisabled"]),
                ElEntryDate =  Convert.ToDateTime(dr["elEntryDate"])
            };
        }

        private List<AttribLogInfo> GetAttribLogQueryInfoList(DataRowCollection rows)
        {
            List<AttribLogInfo> attribLogs = new List<AttribLogInfo>();

            foreach (DataRow row in rows)
            {
                attribLogs.Add(GetAttribQueryLogInfo(row));
            }

            return attribLogs;
        }

        /// <summary>
        /// Reads columns by name, so the query's select list must include idEntityLog, idAttrib,
        /// alNewValue, idWorkItem, idEnt and idSurrogateKey.
        /// </summary>
        private AttribLogInfo GetAttribQueryLogInfo(DataRow row)
        {
            AttribLogInfo attribLog = new AttribLogInfo();

            attribLog.IdEntityLog = HandleIntValue(row["idEntityLog"]);
            attribLog.IdAttrib = HandleIntValue(row["idAttrib"]);
            attribLog.AlNewValue = HandleStringValue(row["alNewValue"]);
            attribLog.IdWorkItem = HandleIntValue(row["idWorkItem"]);
            attribLog.IdEnt = HandleIntValue(row["idEnt"]);
            attribLog.IdSurrogateKey = HandleIntValue(row["idSurrogateKey"]);

            return attribLog;
        }

        private List<UserLogDetailInfo> GetUserInfoList(DataRowCollection rows)
        {
            var entityDetailLogInfoList = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                entityDetailLogInfoList.Add(GetUserInfo(row));
            }

            return entityDetailLogInfoList;
        }

        /// <summary>
        /// Reads fullUserName, the alias that GetUserLogEntry builds by concatenation. posName may
        /// be null when the user has no position, and it then becomes an empty string.
        /// </summary>
        private UserLogDetailInfo GetUserInfo(DataRow row)
        {
            return new UserLogDetailInfo()
            {
                IdUser = HandleIntValue(row["idUser"]),
                FullName = HandleStringValue(row["fullName"]),
                FullUserName = HandleStringValue(row["fullUserName"]),
                IdPosition = HandleIntValue(row["idPosition"]),
                Position = HandleStringValue(row["posName"]),
            };
        }

        /// <summary>
        /// Removes repeats with List.IndexOf, which uses CaseActivityDetailLog's equality. Whether
        /// two rows merge depends on how that type defines Equals. The lookup is linear, so n rows
        /// cost up to n² comparisons.
        /// </summary>
        private List<CaseActivityDetailLog> GetCaseActivityLogInfoList(DataRowCollection rows)
        {
            List<CaseActivityDetailLog> entityDetailLogInfoList = new List<CaseActivityDetailLog>();

            foreach (DataRow row in rows)
            {
                CaseActivityDetailLog entityDetailLogInfo = GetCaseActivityInfo(row);
                int indexOfLog = entityDetailLogInfoList.IndexOf(entityDetailLogInfo);
                if (indexOfLog >= 0)
                {
                    // When a match exists, the new row's text is appended to the existing entry
                    // and all other fields of the new row are dropped. For example, "abc" followed
                    // by "def" gives "abcdef".
                    entityDetailLogInfoList[indexOfLog].AlNewValue += entityDetailLogInfo.AlNewValue;
                }
                else
                {
                    entityDetailLogInfoList.Add(entityDetailLogInfo);
                }
            }

            return entityDetailLogInfoList;

        }

        /// <summary>
        /// The lookup "IdEntityLog" differs in case from the column name idEntityLog. DataRow
        /// column lookup falls back to a case-insensitive match, so it still finds the column.
        /// </summary>
        private CaseActivityDetailLog GetCaseActivityInfo(DataRow row)
        {
            CaseActivityDetailLog caseActivityDetailLog = new CaseActivityDetailLog()
            {
                IdEntityLog = HandleIntValue(row["IdEntityLog"]),
                IdEntity = HandleIntValue(row["idEnt"]),
                GuidEnt = HandleStringValue(row["guidEnt"]),
                EntDisplayName = HandleStringValue(row["entDisplayName"]),
                BlEntryDate = ! (row["blEntryDate"] is System.DBNull) ? Convert.ToDateTime(row["blEntryDate"]) : default(DateTime),
                IdSurrogateKey = HandleIntValue(row["idSurrogateKey"]),
                IdAttrib = HandleIntValue(row["idAttrib"]),
                GuidAttrib = HandleStringValue(row["guidAttrib"]),
                AttribDisplayName = HandleStringValue(row["attribDisplayName"]),
                AttribName = HandleStringValue(row["attribName"]),
                AlNewValue = HandleStringValue(row["alNewValue"])
            };

            return caseActivityDetailLog;
        }

        /// <summary>
        /// Maps the wide row from GetEntityDetailLogEntry, including the user and position columns.
        /// Those columns are absent from GetUserLogInfoResult's query, so this mapper cannot be
        /// used for that query.
        /// </summary>
        private UserLogDetailInfo GetEntityInfo(DataRow row)
        {
            UserLogDetailInfo entityDetailLogInfo = new UserLogDetailInfo()
            {
                IdEntityLog = HandleIntValue(row["idEntityLog"]),
                IdEntity = HandleIntValue(row["idEnt"]),
                IdSurrogateKey = HandleIntValue(row["idSurrogateKey"]),
                GuidEnt = HandleStringValue(row["guidEnt"]),
                EntDisplayName = HandleStringValue(row["entDisplayName"]),
                BlEntryDate = ! (row["blEntryDate"] is System.DBNull) ? Convert.ToDateTime(row["blEntryDate"]) : default(DateTime),
                IdAttrib = HandleIntValue(row["idAttrib"]),
                GuidAttrib = HandleStringValue(row["guidAttrib"]),
                AttribName = HandleStringValue(row["attribName"]),
                AttribDisplayName = HandleStringValue(row["attribDisplayName"]),
                AlNewValue = HandleStringValue(row["alNewValue"]),
                IdTask = HandleIntValue(row["idTask"]),
                GuidTask = HandleStringValue(row["guidTask"]),
                TskDisplayName = HandleStringValue(row["tskDisplayName"]),
                IdUser = HandleIntValue(row["idUser"]),
                FullName = HandleStringValue(row["fullName"]),
                IdPosition = HandleIntValue(row["idPosition"]),
                Position = HandleStringValue(row["posName"])
            };

            return entityDetailLogInfo;
        }

        /// <summary>
        /// Merges the same way as GetCaseActivityLogInfoList: an equal entry already in the list
        /// gets the new row's AlNewValue appended, and otherwise the row is added. Whether rows
        /// match depends on UserLogDetailInfo's equality.
        /// </summary>
        private List<UserLogDetailInfo> GetEntityAtrribLogInfoList(DataRowCollection rows)
        {
            List<UserLogDetailInfo> entityDetailLogInfoList = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                UserLogDetailInfo entityDetailLogInfo = this.GetEntityInfo(row);
                int indexOfLog = entityDetailLogInfoList.IndexOf(entityDetailLogInfo);
                if (indexOfLog >= 0)
                {
                    entityDetailLogInfoList[indexOfLog].AlNewValue += entityDetailLogInfo.AlNewValue;
                }
                else
                {
                    entityDetailLogInfoList.Add(entityDetailLogInfo);
                }
            }

            return entityDetailLogInfoList;
        }

        /// <summary>
        /// Matches GetEntityInfo without the user and position fields, because
        /// GetUserLogInfoResult's query already filters by user and selects neither of them.
        /// </summary>
        private UserLogDetailInfo GetUserLogInfo(DataRow dr)
        {
            UserLogDetailInfo eLogInfo = new UserLogDetailInfo()
            {
                IdEntityLog = HandleIntValue(dr["idEntityLog"]),
                IdEntity = HandleIntValue(dr["idEnt"]),
                GuidEnt = HandleStringValue(dr["guidEnt"]),
                EntDisplayName = HandleStringValue(dr["entDisplayName"]),
                IdAttrib = HandleIntValue(dr["idAttrib"]),
                GuidAttrib = HandleStringValue(dr["guidAttrib"]),
                AttribName = HandleStringValue(dr["attribName"]),
                AttribDisplayName = HandleStringValue(dr["attribDisplayName"]),
                AlNewValue = HandleStringValue(dr["alNewValue"]),
                IdTask = HandleIntValue(dr["idTask"]),
                GuidTask = HandleStringValue(dr["guidTask"]),
                TskDisplayName = HandleStringValue(dr["tskDisplayName"]),
                IdSurrogateKey = HandleIntValue(dr["idSurrogateKey"]),
                BlEntryDate = ! (dr["blEntryDate"] is System.DBNull) ? Convert.ToDateTime(dr["blEntryDate"]) : default(DateTime)
            };

            return eLogInfo;
        }

        /// <summary>
        /// Merges rows with the same IndexOf-and-append rule as the other detail lists, so the
        /// query's ORDER BY sets the order in which value pieces are joined.
        /// </summary>
        private List<UserLogDetailInfo> GetUserLogInfoList(DataRowCollection dr)
        {
            List<UserLogDetailInfo> entityDetailLogInfoList = new List<UserLogDetailInfo>();
            foreach (DataRow row in dr)
            {
                UserLogDetailInfo entityDetailLogInfo = this.GetUserLogInfo(row);
                int indexOfLog = entityDetailLogInfoList.IndexOf(entityDetailLogInfo);
                if (indexOfLog >= 0)
                {
                    entityDetailLogInfoList[indexOfLog].AlNewValue += entityDetailLogInfo.AlNewValue;
                }
                else
                {
                    entityDetailLogInfoList.Add(entityDetailLogInfo);
                }
            }

            return entityDetailLogInfoList;
        }

        private string SurroundWithWildcard(string value)
        {
            // Turns a value into a LIKE substring pattern. For example, "abc" becomes "%abc%", and
            // an empty string becomes "%%", which matches any non-null value.
            return "%" + value + "%";
        }

        /// <summary>
        /// Returns a quoted SQL literal: a single space in quotes on PostgreSQL, otherwise two
        /// quote characters with nothing between.
        /// </summary>
        private string getEmptyString()
        {
            var dbParameter = CConfiguration.DefaultConfiguration;
            if (dbParameter.ProviderType == EProviderType.PostgreSQL)
            {
                return "' '";
            }
            return "''";
        }

        /// <summary>
        /// DBNull becomes string.Empty, and any other value is converted with ToString. A plain
        /// null reference would throw on ToString.
        /// </summary>
        private string HandleStringValue(object stringValue)
        {
            var returnValue = string.Empty;
            if (!(stringValue is DBNull))
            {
                returnValue = stringValue.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// DBNull becomes 0. Convert.ToInt32 throws OverflowException for values outside the int
        /// range, such as a bigint of 3000000000, and FormatException for non-numeric strings.
        /// </summary>
        private int HandleIntValue(object intValue)
        {
            var returnValue = 0;
            if (!(intValue is DBNull))
            {
                returnValue = Convert.ToInt32(intValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Decrypts each entry's value in place and returns the same list instance. Null and empty
        /// values are skipped, so the delegate is never called for them.
        /// </summary>
        private static List<CaseActivityDetailLog> DecryptAttributes(
            List<CaseActivityDetailLog> activityDetailLogs, Func<object, object> attributeDecryptionFunction)
        {
            activityDetailLogs.ForEach(log =>
                                       {
                                           if (!string.IsNullOrEmpty(log.AlNewValue))
                                           {
                                               // The cast with as turns any non-string result into
                                               // null, so a delegate that returns another type
                                               // clears the value. A null delegate throws on the
                                               // first non-empty value.
                                               log.AlNewValue = attributeDecryptionFunction(log.AlNewValue) as string;
                                           }
                                       });
            return activityDetailLogs;
        }

        /// <summary>
        /// The overload for UserLogDetailInfo works the same way. It is an instance method, while
        /// the CaseActivityDetailLog overload is static.
        /// </summary>
        private List<UserLogDetailInfo> DecryptAttributes(
            List<UserLogDetailInfo> entityDetailLogs, Func<object, object> attributeDecryptionFunction)
        {
            entityDetailLogs.ForEach(log =>
            {
                if (!string.IsNullOrEmpty(log.AlNewValue))
                {
                    log.AlNewValue = attributeDecryptionFunction(log.AlNewValue) as string;
                }
            });
            return entityDetailLogs;
        }
    }
}
