/*
 * Builds and runs the SQL for a cases monitor against the process-analytics ODS. One query counts
 * a user's current assignments by application, workflow class and due-date bucket. Another counts
 * current work items per user, narrowed by role, skill, position, area, location and boss filters.
 * List filters become numbered parameters through WFEODSDataExtensions.AddListParameters. Position
 * and location filters also take in descendants through the ancestorPath subqueries that
 * GetAncestorPathQuery assembles from GetSingleAncestorPathQuery. Each query method opens its own
 * provider in a using block, adds parameters to it and runs one query.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using System;
using Prirenor.DA;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA
{
    public class CCasesMonitorQueryDA
    {      
        /// <summary>
        /// Returns one row per application, workflow class and due-date bucket, holding the number
        /// of current assignments of iUserId in that bucket, read into the DETAILDATA table.
        /// </summary>
        public DataTable GetDetailedData(int iUserId)
        {
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.ProcessAnalytics, CConfiguration.DefaultConfiguration))
            {
                var sbSQL = new StringBuilder();

                // The inner query labels each work item and the outer query groups on those
                // labels. CASE branches are tested in order, so an item whose extended date is
                // already past counts as EXT EXPIRED even if its estimated date falls later today.
                sbSQL.Append(" SELECT idApplication,appDisplayName,idWfClass,wfClsDisplayName,CasesState,Count(*) Cases FROM ( SELECT APPLICATION.idApplication,appDisplayName,WFCLASS.idWfClass,wfClsDisplayName, ");
                sbSQL.Append(" CASE  WHEN WORKITEM.wiExtEstimatedSolutionDate < @P1 \tTHEN 'EXT EXPIRED'");
                sbSQL.Append("\t\tWHEN WORKITEM.wiEstimatedSolutionDate < @P1 THEN 'EXPIRED' ");
                sbSQL.Append("\t\tWHEN WORKITEM.wiEstimatedSolutionDate BETWEEN @P1 AND @P2 THEN 'TODAY' ");
                sbSQL.Append("\t\tWHEN WORKITEM .wiEstimatedSolutionDate > @P2 THEN 'WEEK' ");
                // An item whose estimated date is null fails every comparison and lands in OTHERS.
                sbSQL.Append("\t\tELSE 'OTHERS' END AS CasesState ");
                sbSQL.Append(" FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WORKITEM.IDWORKITEM = CURRENTASSIGNEE.IDWORKITEM ");
                sbSQL.Append(" INNER JOIN TASK ON WORKITEM.idTask = TASK.idTask INNER JOIN VWBA_WFE_WFCASE WFCASE ON WFCASE.IDCASE = WORKITEM.IDCASE ");
                sbSQL.Append(" INNER JOIN WORKFLOW ON WORKFLOW.IDWORKFLOW = WFCASE.IDWORKFLOW INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                sbSQL.Append(" INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory INNER JOIN APPLICATION ON APPLICATION.idApplication =  CATEGORY.idApplication ");
                sbSQL.AppendFormat(" WHERE IDUSER = @userId AND TASK.idTaskType <> @idTaskType AND WFCASE.hasCaseNumber = 1  ) A ");
                sbSQL.Append(" GROUP BY idApplication,appDisplayName,idWfClass,wfClsDisplayName, CasesState ");

                // @P1 is the current moment and @P2 the last second of today, computed as Today
                // plus one day minus one second. With now at 10:00, an estimated date of 15:00
                // today is TODAY and one tomorrow morning is WEEK.
                DateTime now = DateTime.Now;
                DateTime todayDay;
                todayDay = DateTime.Today.AddDays(1);
                todayDay = todayDay.AddSeconds(-1);                            

                dataProvider.AddParameter("@userId", EDataType.Int, 0, iUserId);
                // Work items of task type 12 are excluded; GetCasesMonitorData writes the same
                // value literally.
                dataProvider.AddParameter("@idTaskType", EDataType.Int, 0, 12);
                dataProvider.AddParameter("@P1", EDataType.DateTime, 0, now);
                dataProvider.AddParameter("@P2", EDataType.DateTime, 0, todayDay);

                DataSet ds = dataProvider.RunQuery(sbSQL.ToString(), "DETAILDATA");

                return ds.Tables["DETAILDATA"];
            }
        }


        /// <summary>
        /// Returns an sql to search <paramref name="sKeyValue"/>'s descendant organizational structure 
        /// from <paramref name="sTable"/>, using a mask containing key's ancestor path.
        /// </summary>
        /// <param name="sTable">From table</param>
        /// <param name="sKeyName">Key name</param>
        /// <param name="sKeyValue">key value</param>
        /// <returns>A string builder containing the sql</returns>
        public string GetSingleAncestorPathQuery(string sTable, string sKeyName, string sKeyValue)
        {
            StringBuilder sbQuery = new StringBuilder();
            // The result has the shape SELECT key FROM table WHERE ancestorPath LIKE (subquery),
            // where the subquery builds a mask from the row whose key equals sKeyValue.
            sbQuery.AppendFormat("SELECT {0} ", sKeyName);
            sbQuery.AppendFormat("FROM {0} ", sTable);

            // Override mask to search direct position children
            sbQuery.Append("WHERE ancestorPath LIKE (");
            // The mask joins, with the provider's concatenation symbol, the key row's
            // ancestorPath, its key cast to VARCHAR(150) and '.%'. Only rows whose path begins
            // with that prefix match.
            sbQuery.AppendFormat("SELECT ancestorPath{0}CAST({1} AS VARCHAR(150)){0}'.%' FROM {2}", CDAUtil.DatabaseProperties.ConcatSymbol, sKeyName, sTable);
            // sKeyValue is inserted as text. GetCasesMonitorData passes parameter names such as
            // @pos0 here, so the actual value is bound by the provider.
            sbQuery.AppendFormat(" WHERE {0} = {1} )", sKeyName, sKeyValue);

            return sbQuery.ToString();
        }

        /// <summary>
        /// Returns an sql to search to the user's descendant organizational structure 
        /// from <paramref name="sTable"/>, using a mask containing key's ancestor path.
        /// </summary>
        /// <param name="sTable">From table</param>
        /// <param name="sKeyName">Key name</param>
        /// <param name="sValues">key values</param>
        /// <returns>A string builder containing the sql</returns>
        public string GetAncestorPathQuery(string sTable, string sKeyName, string sValues)
        {
            var sbQuery = new StringBuilder();
            // sValues is split on commas and each piece yields one single-key query. Every piece
            // after the first is prefixed with UNION, so "@loc0,@loc1" gives two SELECTs joined by
            // one UNION.
            foreach (string key in sValues.Split(','))
            {
                if (sbQuery.Length != 0)
                {
                    sbQuery.Append("UNION ");
                }

                sbQuery.Append(GetSingleAncestorPathQuery(sTable, sKeyName, key));
            }

            return sbQuery.ToString();
        }

        /// <summary>
        /// Gets the cases monitor data.
        /// </summary>
        /// <param name="areas">The area ids to filter.</param>
        /// <param name="locations">The location ids to filter.</param>
        /// <param name="roles">The role ids to filter.</param>
        /// <param name="skills">The skill ids to filter.</param>
        /// <param name="positions">The position ids to filter.</param>
        /// <param name="idBossUser">The identifier boss user.</param>
        public DataTable GetCasesMonitorData(
            List<int> areas,
            List<int> locations,
            List<int> roles,
            List<int> skills,
            List<int> positions,
            int idBossUser)
        {
            // Returns one row per user with the count of current work items, in the
            // USERASSIGNCOUNT table; every empty list and an idBossUser of -1 skip their filter.
            using (var dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.ProcessAnalytics, CConfiguration.DefaultConfiguration))
            {
                // Records whether a WHERE has been written, so the first row filter opens with
                // WHERE and each later one with AND.
                var filtered = false;

                var sb = new StringBuilder();
                sb.Append(" SELECT CURRENTASSIGNEE.idUser, WFUSER.fullName, count(CURRENTASSIGNEE.idWorkitem) UserAssignCount FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE ");
                sb.Append(" INNER JOIN WFUSER ON WFUSER.idUser = CURRENTASSIGNEE.idUser INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WORKITEM.idWorkitem = CURRENTASSIGNEE.idWorkitem ");
                sb.Append(" INNER JOIN TASK ON TASK.idTask = WORKITEM.idTask INNER JOIN WFCASE ON WFCASE.idCase = WORKITEM.idCase ");

                // Role, skill and position filters are INNER JOIN conditions, so they must be
                // appended before any WHERE text. That is why these blocks come before the area,
                // location and boss filters.
                if (roles.Count > 0)
                {
                    //Add role list parameters
                    var lstRoles = WFEODSDataExtensions.AddListParameters(dataProvider, EDataType.Int, "@role", 10, roles);

                    // AddListParameters pads the list to the next multiple of 10 above its count
                    // by repeating the last value. So 3 roles become @role0..@role9, a list of 10
                    // becomes 20 parameters, and the IN list names all of them.
                    sb.Append(" INNER JOIN USERROLE ");
                    sb.Append(" ON USERROLE.idUser = WFUSER.idUser ");
                    sb.AppendFormat(" AND USERROLE.idRole IN (" + String.Join(",", lstRoles) + ") ");
                }

                if (skills.Count > 0)
                {
                    //Add skills list parameters
                    var lstSkills = WFEODSDataExtensions.AddListParameters(dataProvider, EDataType.Int, "@skill", 10, skills);

                     // Skills follow the same padding and join pattern through USERSKILL.
                     sb.Append(" INNER JOIN USERSKILL ");
                     sb.Append(" ON USERSKILL.idUser = WFUSER.idUser ");
                     sb.AppendFormat(" AND USERSKILL.idSkILL IN (" + String.Join(",", lstSkills) + ") ");
                }

                if (positions.Count > 0)
                {
                    //Add positions list parameters
                    var lstPositions = WFEODSDataExtensions.AddListParameters(dataProvider, EDataType.Int, "@pos", 10, positions);
                    // The joined parameter names feed both the direct IN list and
                    // GetAncestorPathQuery, which splits them back on commas.
                    var sPositions = String.Join(",", lstPositions);

                    sb.Append(" INNER JOIN USERPOSITION ");
                    sb.Append(" ON USERPOSITION.idUser = WFUSER.idUser ");
                    sb.AppendFormat(" AND(  USERPOSITION.idPosition IN ({0}) ", sPositions);
                    // A user whose position matches the ancestorPath mask of a selected position
                    // also passes the filter.
                    sb.AppendFormat(" OR USERPOSITION.idPosition IN ({0}) ", GetAncestorPathQuery("ORGPOSITION", "idPosition", sPositions));
                    sb.Append(" )");
                }

                // Filter cases by area
                if (areas.Count > 0)
                {
                    //Add areas list parameters
                    var listAreas = WFEODSDataExtensions.AddListParameters(dataProvider, EDataType.Int, "@area", 10, areas);

                    // Area and location filters are plain WHERE conditions, written after all
                    // joins.
                    if (!filtered) sb.Append(" WHERE "); else sb.Append(" AND ");
                    filtered = true;

                    sb.AppendFormat("idArea IN ({0}) ", String.Join(",", listAreas));
                }

                // Filter cases by locations
                if (locations.Count > 0)
                {
                    // Add locations list parameters
                    var lstLocations = WFEODSDataExtensions.AddListParameters(dataProvider, EDataType.Int, "@loc", 10, locations);
                    var sLocations = String.Join(",", lstLocations);

                    if (!filtered) sb.Append(" WHERE "); else sb.Append(" AND ");
                    filtered = true;

                    sb.AppendFormat("( idLocation IN ({0}) ", sLocations);
                    // As with positions, locations matching a selected location's ancestorPath
                    // mask are included.
                    sb.AppendFormat(" OR idLocation IN ({0}) )", GetAncestorPathQuery("LOCATION", "idLocation", sLocations));
                }

                // Filter cases by  bosses
                if (idBossUser != -1)
                {
                    // Keeps the boss user and users whose idBossUser is that boss.
                    if (!filtered) sb.Append(" WHERE "); else sb.Append(" AND ");
                    filtered = true;

                    sb.Append("( WFUSER.idUser = @idBossUser OR WFUSER.idBossUser= @idBossUser )");

                    // Add parameters
                    dataProvider.AddParameter("@idBossUser", EDataType.Int, 0, idBossUser);
                }
               
                // executing query
                if (!filtered) sb.Append(" WHERE "); else sb.Append(" AND ");

                // This clause is always added, so the query always has a WHERE. It drops task type
                // 12 and cases with no radNumber, then groups per user and orders by full name.
                sb.Append("TASK.idTaskType <> 12 AND WFCASE.radNumber IS NOT NULL GROUP BY CURRENTASSIGNEE.idUser, WFUSER.fullName ORDER BY WFUSER.fullName ");
                return dataProvider.RunQuery(sb.ToString(), "USERASSIGNCOUNT").Tables["USERASSIGNCOUNT"];
            }
        }

        /// <summary>
        /// Uses a provider for the default configuration from CDataServiceFactory, not the ODS
        /// provider used by the queries above.
        /// </summary>
        public void UpdateOrganizationAncestorPaths()
        {
            using(IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Runs the position procedure before the location one; if the first throws,
                    // the second is not run.
                    dataProvider.RunProc("spBA_ORG_UpdPositionPath");
                    dataProvider.RunProc("spBA_ORG_UpdLocationPath");
                }
                catch(Exception ex)
                {
                    // Any failure from either procedure is rethrown with the original exception
                    // kept as the inner exception.
                    throw new Exception("An error ocurred trying to update the position and localization records.", ex);
                }
            }
        }
    }
}
