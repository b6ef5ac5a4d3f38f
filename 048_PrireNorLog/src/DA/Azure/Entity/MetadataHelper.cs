/*
 * Looks up workflow metadata in a relational database so that log records can be enriched or
 * filtered. Each public lookup opens a data provider from the default configuration inside a using
 * block and runs one SELECT. It then maps every row of the result through a private pair of
 * helpers: a list builder that loops over the rows and a row mapper that reads columns by name.
 * Lookups by free text bind a "%text%" LIKE parameter, while lookups from a list of log records
 * build a comma-separated IN list from the distinct ids in those records. The filter methods at
 * the end do no database access; they keep the log records whose ids match an id in a second list,
 * such as the result of one of the lookups. The class holds no state, so calls can be made in any
 * order.
 */
using Prirenor.DA;
using Prirenor.Interfaces.EntityLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace PrireNor.Log.DA.Azure.Entity
{
    public class MetadataHelper
    {
        /// <summary>
        /// Gets the work items.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns></returns>
        public static List<WorkItemCLInfo> GetWorkItems(int idCase)
        {
            // The provider is disposed when the using block ends, so the DataSet is read and
            // mapped into objects before returning from inside the block.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                //Create query string
                var query = @" SELECT idWorkItem, idTask
                                    FROM VWBA_WFE_WORKITEM WORKITEM
                                    WHERE idCase = @idCase
                                    UNION ALL
                                    SELECT idWorkItem, idTask
                                    FROM VWBA_WFE_WORKITEMCL WORKITEMCL WHERE idCase = @idCase ";

                //Build Query
                provider.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 4, idCase);

                //Execute query
                DataSet ds = provider.RunQuery((query.ToString()), "WORKITEMS");
                // UNION ALL keeps duplicates, so a work item that appears in both views yields two
                // entries. The table is looked up under the same name that was passed to RunQuery.
                var workItemsTable = ds.Tables["WORKITEMS"];

                //Get WORKITEMS 
                return workItemsTable.Rows.Count == 0 ? new List<WorkItemCLInfo>() : GetWorkItemsList(workItemsTable.Rows);
            }

        }

        /// <summary>
        /// Gets the list of entries in the workItems 
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns></returns>
        private static List<WorkItemCLInfo> GetWorkItemsList(DataRowCollection rows)
        {
            // Each row becomes one WorkItemCLInfo, and the order of the rows is kept.
            List<WorkItemCLInfo> workItems = new List<WorkItemCLInfo>();

            foreach (DataRow row in rows)
            {
                workItems.Add(GetWorkItem(row));
            }

            return workItems;
        }

        /// <summary>
        /// Load the data rows readers into the entry objects
        /// </summary>
        /// <param name="row">Row</param>
        /// <returns></returns>
        private static WorkItemCLInfo GetWorkItem(DataRow row)
        {
            // Convert.ToInt32 throws on DBNull or on a value outside the int range, so both
            // columns must hold a value in every row.
            return new WorkItemCLInfo
            {
                IdWorkItem = Convert.ToInt32(row["idWorkItem"]),
                IdTask = Convert.ToInt32(row["idTask"])
            };
        }
        /// <summary>
        /// Gets the users information from list.
        /// </summary>
        /// <param name="userLogInfoList">The user log information list.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> GetUsersFromList(List<UserLogDetailInfo> userLogInfoList)
        {

            // Returns one entry per distinct user id found in the input, together with that user's
            // full name and position.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
               
                // GroupBy followed by First keeps the first record for each IdUser, and the ids
                // are then joined with commas; for example, ids 5, 3, 5 give "5,3", which makes
                // the query "IN (5,3)". Aggregate without a seed throws InvalidOperationException
                // on an empty sequence, so the input list must contain at least one entry.
                string usersIdList = userLogInfoList.GroupBy(x => x.IdUser).Select(g => g.First()).ToList().Select(i => i.IdUser.ToString()).Aggregate((i, j) => i + "," + j);
                //Create query string
                var query = @"SELECT WFUSER.idUser, WFUSER.fullName, min(USERPOSITION.idPosition) idPosition 
                                FROM WFUSER LEFT OUTER JOIN USERPOSITION ON USERPOSITION.idUser = WFUSER.idUser 
                                WHERE WFUSER.idUser IN (" + usersIdList + @")    
                                GROUP BY WFUSER.idUser, WFUSER.fullName";
                //Execute query
                var ds = provider.RunQuery(query.ToString(), "WFUSER");
                var dsDataTable = ds.Tables["WFUSER"];

                // An empty result returns a new empty list rather than null, so callers can
                // iterate the result without a null check.
                return dsDataTable.Rows.Count == 0 ? new List<UserLogDetailInfo>() : GetUserInfoList(dsDataTable.Rows);
            }

        }

        /// <summary>
        /// Gets the users information.
        /// </summary>
        /// <param name="userFullName">Full name of the user.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> GetUsersInfo(string userFullName)
        {

            // Searches users by a partial full name. The LEFT OUTER JOIN keeps users who have no
            // position, and the GROUP BY returns one row per user.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                //Create query string
                var query = @"SELECT WFUSER.idUser, WFUSER.fullName, min(USERPOSITION.idPosition) idPosition 
                                FROM WFUSER LEFT OUTER JOIN USERPOSITION ON USERPOSITION.idUser = WFUSER.idUser 
                                WHERE WFUSER.fullName LIKE @userFullName GROUP BY WFUSER.idUser, WFUSER.fullName";

                //Build Query
                provider.AddParameter("@userFullName", Prirenor.DA.Defs.EDataType.Text, 4000, "%" + userFullName + "%");

                // The bound value wraps the input in wildcards; for example, "ann" becomes "%ann%"
                // and matches any full name that contains "ann". A % or _ in the input also acts
                // as a LIKE wildcard.
                var ds = provider.RunQuery((query), "WFUSER");
                var dsDataTable = ds.Tables["WFUSER"];

                return dsDataTable.Rows.Count == 0 ? new List<UserLogDetailInfo>() : GetUserInfoList(dsDataTable.Rows);

            }
        }

        /// <summary>
        /// Gets the list of entries in the database 
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns></returns>
        private static List<UserLogDetailInfo> GetUserInfoList(DataRowCollection rows)
        {
            List<UserLogDetailInfo> userLogs = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                userLogs.Add(GetUserInfo(row));
            }

            return userLogs;
        }

        /// <summary>
        /// Load the data rows readers into the entry objects
        /// </summary>
        /// <param name="row">Row</param>
        /// <returns></returns>
        private static UserLogDetailInfo GetUserInfo(DataRow row)
        {
            // min(idPosition) picks the lowest position id when a user has several positions. A
            // user with none gets NULL from the outer join, and that is mapped to a null
            // IdPosition. The cast to int? unboxes the value, so the column must come back as a
            // 32-bit integer.
            return new UserLogDetailInfo
            {
                IdUser = Convert.ToInt32(row["idUser"]),
                FullName = Convert.ToString(row["fullName"]),
                IdPosition = row["idPosition"] is DBNull ? null : (int?)row["idPosition"]
            };

        }


        /// <summary>
        /// Gets the attribs information.
        /// </summary>
        /// <param name="attribDisplayName">Display name of the attribute.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> GetAttribsInfo(string attribDisplayName)
        {

            // Searches attributes whose display name contains the given text, using the same
            // "%text%" pattern as GetUsersInfo.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                //Create query string
                var query = @"SELECT ATTRIB.idAttrib , ATTRIB.attribDisplayName FROM ATTRIB 
                             WHERE ATTRIB.attribDisplayName LIKE @attribDisplayName " ;

                //Build Query
                provider.AddParameter("@attribDisplayName", Prirenor.DA.Defs.EDataType.Text, 4000, "%" + attribDisplayName + "%");

                var ds = provider.RunQuery((query), "ATTRIB");
                // The first table is read by index, so the name passed to RunQuery is not relied
                // on here.
                var dsDataTable = ds.Tables[0];
                return dsDataTable.Rows.Count == 0 ? new List<UserLogDetailInfo>() : GetAttribInfoList(dsDataTable.Rows);

            }
        }

        /// <summary>
        /// Gets the list of entries in the database  
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns></returns>
        private static List<UserLogDetailInfo> GetAttribInfoList(DataRowCollection rows)
        {
            List<UserLogDetailInfo> userLogDetalInfo = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                userLogDetalInfo.Add(GetAttribInfo(row));
            }

            return userLogDetalInfo;
        }

        /// <summary>
        /// Load the data rows readers into the entry objects
        /// </summary>
        /// <param name="row">Row</param>
        /// <returns></returns>
        private static UserLogDetailInfo GetAttribInfo(DataRow row)
        {
            // Only IdAttrib and AttribName are set here. The display name is stored in AttribName,
            // whereas GetAttLogInfo keeps the display name and the attribute name in separate
            // properties.
            return new UserLogDetailInfo
            {
                IdAttrib = Convert.ToInt32(row["idAttrib"]),
                AttribName = Convert.ToString(row["attribDisplayName"])
            };

        }        

        /// <summary>
        /// Resolves the distinct entity ids of EntityLogInfo records into the display name and guid
        /// of each entity. This overload returns EntityLogInfo objects; the overload below does the
        /// same for UserLogDetailInfo.
        /// </summary>
        public static List<EntityLogInfo> GetEntityLogInfoFromList(List<EntityLogInfo> entityLogInfoEntries)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Distinct ids are joined with commas in the same way as in GetUsersFromList. An
                // empty input list makes Aggregate throw.
                string idEntitiesLogList = entityLogInfoEntries.GroupBy(x => x.IdEntity).Select(g => g.First()).ToList().Select(i => i.IdEntity.ToString()).Aggregate((i, j) => i + "," + j);
                //Create query string
                var query = @"SELECT ENTITY.idEnt, ENTITY.entDisplayName, ENTITY.guidEnt 
                                 FROM ENTITY WHERE ENTITY.idEnt IN (" + idEntitiesLogList + ")";

                var ds = provider.RunQuery((query), "ENTITY");
                var dsDataTable = ds.Tables[0];

                // The result holds one entry per entity found, in database order, not one entry
                // per input record, so callers must match the entries back by IdEntity.
                return dsDataTable.Rows.Count == 0 ? new List<EntityLogInfo>() : GetEntityLogInfoEntityList(dsDataTable.Rows);
            }
        }

        private static List<EntityLogInfo> GetEntityLogInfoEntityList(DataRowCollection rows)
        {
            List<EntityLogInfo> entList = new List<EntityLogInfo>();

            foreach (DataRow row in rows)
            {
                entList.Add(GetEntityLogInfoEntity(row));
            }

            return entList;
        }

        private static EntityLogInfo GetEntityLogInfoEntity(DataRow row)
        {
            // Null columns map to defaults: a null idEnt gives 0, and a null name or guid gives an
            // empty string.
            return new EntityLogInfo
            {
                IdEntity = row["idEnt"] is DBNull ? 0: Convert.ToInt32(row["idEnt"]),
                EntityDisplayName = row["entDisplayName"] is DBNull ? "" : Convert.ToString(row["entDisplayName"]),
                GuidEnt = row["guidEnt"] is DBNull ? "" : Convert.ToString(row["guidEnt"])
            };
        }   
        /// <summary>
        /// Runs the same ENTITY query as the overload above, but takes and returns
        /// UserLogDetailInfo.
        /// </summary>
        public static List<UserLogDetailInfo> GetEntityLogInfoFromList(List<UserLogDetailInfo> userLogInfoList)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Duplicate IdEntity values collapse into one id in the IN list; an empty list
                // makes Aggregate throw.
                string idEntitiesLogList = userLogInfoList.GroupBy(x => x.IdEntity).Select(g => g.First()).ToList().Select(i => i.IdEntity.ToString()).Aggregate((i, j) => i + "," + j);
                //Create query string
                var query = @"SELECT ENTITY.idEnt, ENTITY.entDisplayName, ENTITY.guidEnt 
                                 FROM ENTITY WHERE ENTITY.idEnt IN (" + idEntitiesLogList + ")";

                var ds = provider.RunQuery((query), "ENTITY");
                var dsDataTable = ds.Tables[0];

                return dsDataTable.Rows.Count == 0 ? new List<UserLogDetailInfo>() : GetEntityLogInfoList(dsDataTable.Rows);
            }
        }

        private static List<UserLogDetailInfo> GetEntityLogInfoList(DataRowCollection rows)
        {
            List<UserLogDetailInfo> ent = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                ent.Add(GetEntityLogInfo(row));
            }

            return ent;
        }

        private static UserLogDetailInfo GetEntityLogInfo(DataRow row)
        {
            // Unlike GetEntityLogInfoEntity, this mapper has no DBNull checks, so idEnt must hold
            // a value in every row.
            return new UserLogDetailInfo
            {
                IdEntity = Convert.ToInt32(row["idEnt"]),
                EntDisplayName = Convert.ToString(row["entDisplayName"]),
                GuidEnt = Convert.ToString(row["guidEnt"])
            };

        }

        /// <summary>
        /// Resolves the distinct attribute ids found in the log records into the display name,
        /// internal name and guid of each attribute.
        /// </summary>
        public static List<UserLogDetailInfo> GetAttLogInfoFromList(List<UserLogDetailInfo> userLogInfoList)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // For example, records with IdAttrib 7, 7 and 9 produce "7,9". The list must not
                // be empty, because Aggregate without a seed throws on an empty sequence.
                string idAttribLogList = userLogInfoList.GroupBy(x => x.IdAttrib).Select(g => g.First()).ToList().Select(i => i.IdAttrib.ToString()).Aggregate((i, j) => i + "," + j);
                //Create query string
                var query = @"SELECT ATTRIB.idAttrib, ATTRIB.attribDisplayName, ATTRIB.attribName, ATTRIB.guidAttrib 
                                 FROM ATTRIB WHERE ATTRIB.idAttrib IN (" + idAttribLogList + ")";

                var ds = provider.RunQuery((query), "ATTRIB");
                var dsDataTable = ds.Tables[0];

                return dsDataTable.Rows.Count == 0 ? new List<UserLogDetailInfo>() : GetAttLogInfoInfoList(dsDataTable.Rows);
            }
        }

        private static List<UserLogDetailInfo> GetAttLogInfoInfoList(DataRowCollection rows)
        {
            List<UserLogDetailInfo> entityLogDetalInfo = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                entityLogDetalInfo.Add(GetAttLogInfo(row));
            }

            return entityLogDetalInfo;
        }

        private static UserLogDetailInfo GetAttLogInfo(DataRow row)
        {
            // Each attribute row fills four properties; the other properties of UserLogDetailInfo
            // keep their default values.
            return new UserLogDetailInfo
            {
                IdAttrib = Convert.ToInt32(row["idAttrib"]),
                AttribDisplayName = Convert.ToString(row["attribDisplayName"]),
                AttribName = Convert.ToString(row["attribName"]),
                GuidAttrib = Convert.ToString(row["guidAttrib"])
            };
        }

        /// <summary>
        /// Resolves the distinct task ids found in the log records into the display name and guid
        /// of each task.
        /// </summary>
        public static List<UserLogDetailInfo> GetTaskLogInfoFromList(List<UserLogDetailInfo> userLogInfoList)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Duplicate IdTask values collapse into one id in the IN list; an empty input
                // makes Aggregate throw.
                string idTasklogList = userLogInfoList.GroupBy(x => x.IdTask).Select(g => g.First()).ToList().Select(i => i.IdTask.ToString()).Aggregate((i, j) => i + "," + j);
                //Create query string
                var query = @"SELECT TASK.idTask, TASK.tskDisplayName,TASK.guidTask 
                                 FROM TASK WHERE TASK.idTask IN (" + idTasklogList + ")";

                // The table name passed here is "ATTRIB", but the result is read through
                // Tables[0], so the name has no effect on the lookup.
                var ds = provider.RunQuery((query), "ATTRIB");
                var dsDataTable = ds.Tables[0];

                return dsDataTable.Rows.Count == 0 ? new List<UserLogDetailInfo>() : GetTaskLogInfoInfoList(dsDataTable.Rows);
            }
        }

        private static List<UserLogDetailInfo> GetTaskLogInfoInfoList(DataRowCollection rows)
        {
            List<UserLogDetailInfo> entityLogDetalInfo = new List<UserLogDetailInfo>();

            foreach (DataRow row in rows)
            {
                entityLogDetalInfo.Add(GetTaskLogInfo(row));
            }

            return entityLogDetalInfo;
        }


        private static UserLogDetailInfo GetTaskLogInfo(DataRow row)
        {
            // Each task row fills IdTask, TskDisplayName and GuidTask; other properties stay at
            // their default values.
            return new UserLogDetailInfo
            {
                IdTask = Convert.ToInt32(row["idTask"]),
                TskDisplayName = Convert.ToString(row["tskDisplayName"]),
                GuidTask = Convert.ToString(row["guidTask"])
            };
        }

        /// <summary>
        /// Searches entities whose display name contains the given text; for example, "inv" is
        /// bound as "%inv%". Only the id and the name are returned, not the guid.
        /// </summary>
        public static List<EntityLogInfo> GetEntDisplayName(string entDisplayName)
        {

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                //Create query string
                var query = @"SELECT ENTITY.idEnt, ENTITY.entDisplayName FROM ENTITY 
                             WHERE ENTITY.entDisplayName LIKE @entDisplayName ";

                //Build Query
                provider.AddParameter("@entDisplayName", Prirenor.DA.Defs.EDataType.Text, 4000, "%" + entDisplayName + "%");

                var ds = provider.RunQuery((query), "ATTRIB");
                var dsDataTable = ds.Tables[0];
                return dsDataTable.Rows.Count == 0 ? new List<EntityLogInfo>() : GetEntityLogList(dsDataTable.Rows);                
            }
        }

        private static List<EntityLogInfo> GetEntityLogList(DataRowCollection rows)
        {
            List<EntityLogInfo> entityLogDetalInfo = new List<EntityLogInfo>();

            foreach (DataRow row in rows)
            {
                entityLogDetalInfo.Add(GetEntityLog(row));
            }

            return entityLogDetalInfo;
        }

        /// <summary>
        /// Both columns must hold a value, because Convert.ToInt32 throws on DBNull;
        /// Convert.ToString turns DBNull into an empty string.
        /// </summary>
        private static EntityLogInfo GetEntityLog(DataRow row)
        {
            return new EntityLogInfo
            {
                IdEntity = Convert.ToInt32(row["idEnt"]),
                EntityDisplayName = Convert.ToString(row["entDisplayName"])
            };

        }
        /// <summary>
        /// Filter entity log
        /// </summary>
        /// <param name="entityLogList">The entity log list.</param>
        /// <param name="attribInfo">The attrib information.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> filterEntityLogAttrib(List<UserLogDetailInfo> entityLogList, List<UserLogDetailInfo> attribInfo)
        {
            // Keeps the log records whose IdAttrib appears in attribInfo.
            List<UserLogDetailInfo> entityLogFilter = new List<UserLogDetailInfo>();
            // The outer loop runs over attribInfo, so the output is grouped by attribute in the
            // order of attribInfo, not in the original log order. For example, with attributes [9,
            // 7] and logs with ids [7, 9, 7], the result is [9, 7, 7]. An attribute listed twice
            // adds its matching logs twice.
            foreach (UserLogDetailInfo attrib in attribInfo)
            {
                foreach (UserLogDetailInfo log in entityLogList)
                {
                    if (attrib.IdAttrib == log.IdAttrib)
                    {
                        entityLogFilter.Add(log);
                    }
                }
            }

            return entityLogFilter;
        }

        /// <summary>
        /// Filter the entity log user full name.
        /// </summary>
        /// <param name="entityLogList">The entity log list.</param>
        /// <param name="userInfo">The user information.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> filterEntityLogUserFullName(List<UserLogDetailInfo> entityLogList, List<UserLogDetailInfo> userInfo)
        {
            // Keeps the log records whose IdUser appears in userInfo, typically the result of
            // GetUsersInfo for a partial name.
            List<UserLogDetailInfo> entityLogFilter = new List<UserLogDetailInfo>();
            // As in filterEntityLogAttrib, the outer loop is over the lookup list, so the output
            // is grouped by user. A user id that appears twice in userInfo duplicates that user's
            // logs.
            foreach (UserLogDetailInfo user in userInfo)
            {
                foreach (UserLogDetailInfo log in entityLogList)
                {
                    if (user.IdUser == log.IdUser)
                    {
                        entityLogFilter.Add(log);
                    }
                }
            }

            return entityLogFilter;
        }

        /// <summary>
        /// Filters the user log by entity display name.
        /// </summary>
        /// <param name="userLogInfoList">The user log information list.</param>
        /// <param name="entityInfo">The entity information.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> filterUserLogEntDisplayName(List<UserLogDetailInfo> userLogInfoList, List<EntityLogInfo> entityInfo)
        {
            // Keeps the user log records whose IdEntity appears in entityInfo, for example the
            // result of GetEntDisplayName.
            List<UserLogDetailInfo> userlogFilter = new List<UserLogDetailInfo>();
            // The outer loop runs over the logs, so the original log order is kept. A log is still
            // added once for each matching entity entry, so duplicate ids in entityInfo produce
            // duplicate output.
            foreach (UserLogDetailInfo userlog in userLogInfoList)
            {
                foreach (EntityLogInfo entity in entityInfo)
                {
                    if (userlog.IdEntity == entity.IdEntity)
                    {
                        userlogFilter.Add(userlog);
                    }
                }
            }

            return userlogFilter;
        }

        /// <summary>
        /// Filters the user log attrib display name.
        /// </summary>
        /// <param name="userLogInfoList">The user log information list.</param>
        /// <param name="entityInfo">The entity information.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> filterUserLogAttribDisplayName(List<UserLogDetailInfo> userLogInfoList, List<UserLogDetailInfo> entityInfo)
        {
            // Keeps the user log records whose IdAttrib appears in the second list, for example
            // the result of GetAttribsInfo.
            List<UserLogDetailInfo> userlogFilter = new List<UserLogDetailInfo>();
            // The log order is kept because the logs form the outer loop. Each matching attribute
            // entry adds the log once more.
            foreach (UserLogDetailInfo userlog in userLogInfoList)
            {
                foreach (UserLogDetailInfo attribDisplayName in entityInfo)
                {
                    if (userlog.IdAttrib == attribDisplayName.IdAttrib)
                    {
                        userlogFilter.Add(userlog);
                    }
                }
            }

            return userlogFilter;
        }

        /// <summary>
        /// Filters the entity log surrogate key.
        /// </summary>
        /// <param name="entityLogList">The entity log list.</param>
        /// <param name="idSurrogateKey">The identifier surrogate key.</param>
        /// <returns></returns>
        public static List<UserLogDetailInfo> FilterEntityLogSurrogateKey(List<UserLogDetailInfo> entityLogList, long idSurrogateKey)
        {
            // Keeps only the log records with the given surrogate key, in their original order; an
            // empty input, or no match, gives an empty list.
            List<UserLogDetailInfo> entityLogFilter = new List<UserLogDetailInfo>();

            foreach (UserLogDetailInfo log in entityLogList)
            {
                if (idSurrogateKey == log.IdSurrogateKey)
                {
                    entityLogFilter.Add(log);
                }
            }

            return entityLogFilter;
        }
    }

}
