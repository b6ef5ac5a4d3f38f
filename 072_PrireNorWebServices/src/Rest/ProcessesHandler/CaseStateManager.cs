/*
 * Answers case and work-item questions for one signed-in user by building query-engine
 * definitions, running them through the injected query facade, and returning either paged row
 * objects or JSON arrays of column-to-value dictionaries. Definition holds the filters shared by
 * the case and work-item JSON listings, and Rows picks the result table that both the JSON output
 * and GetMyCaseData read from. Case assignees and events come from the case facade. User guids,
 * case creators and the case ids of process entities are read with parameterized SQL, each through
 * a short-lived data provider opened on the default configuration. No state is kept between calls
 * beyond the two injected facades.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.Web.Interfaces.BL;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Process.Models;
using PrireNor.Web.Interfaces.User.Model;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.ProcessesHandler
{
    /// <summary>
    /// The state of the user's cases (072's processes data facade, 031's mobile notifications): case
    /// queries through the query engine (096's IQueryFacade) answered as rows or JSON, and the
    /// assignees and events of cases through the case facade, with each user's guid and the case's
    /// creator read from WFUSER and WFCASE.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CaseStateManager : ICaseStateManager
    {
        /// <summary>
        /// Runs every case query of the instance methods; the static ActivitiesAsJson takes a
        /// facade as a parameter instead, so it can be called without an instance.
        /// </summary>
        private readonly IQueryFacade _queryFacade;
        /// <summary>
        /// Supplies case assignees and events; its methods take a CCredential, so the ICredential
        /// passed in must be that concrete type or the casts below throw InvalidCastException.
        /// </summary>
        private readonly ICaseHandlerFacade _cases;

        public CaseStateManager(IQueryFacade queryFacade, ICaseHandlerFacade cases)
        {
            _queryFacade = queryFacade;
            _cases = cases;
        }

        /// <summary>
        /// The page of the user's cases: the ones the user follows (MyActivities) or the ones waiting
        /// on the user (MyPendings), narrowed by case and task state; one row of case data each.
        /// </summary>
        public CollectionsDataFiltered GetMyCaseData(ICredential credential, CaseStateParamsVO paramsVO)
        {
            var definition = new CaseQueryDefinition();
            // Page and page size come straight from the caller and are echoed into the returned
            // PaginationInf.
            definition.Configuration.Page = paramsVO.PagInf.ActualPage;
            definition.Configuration.PageSize = paramsVO.PagInf.PageSize;
            // Favorites mode uses the favorite flag plus the user id under IDUSERS, and it
            // replaces the current-user filter rather than adding to it.
            if (paramsVO.IsFavorites)
            {
                definition.Configuration.OnlyFavorites = true;
                definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_UserFavorites, true);
                definition.AddExactSearchParameter(EQueryEngineInternalParam.IDUSERS, credential.UserId);
            }
            else
            {
                definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Id, credential.UserId);
            }

            // A case id of zero or less adds no case filter; an empty task state or order field
            // likewise adds nothing.
            if (paramsVO.IdCase > 0) definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_Id, paramsVO.IdCase);
            if (!string.IsNullOrEmpty(paramsVO.TaskState)) definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, paramsVO.TaskState);
            // Sorting is ascending unless Order is "desc" in any letter case, so a null Order
            // sorts ascending.
            if (!string.IsNullOrEmpty(paramsVO.OrderField)) definition.AddSortByColumn(paramsVO.OrderField, !"desc".Equals(paramsVO.Order, StringComparison.OrdinalIgnoreCase));

            var results = GetCases(credential, EQueryClass.CASES, definition);
            // IDCASE feeds both the int case id and the long surrogate key. Data turns every
            // column into a string, and Convert.ToString makes DBNull an empty string.
            var rows = Rows(results).Select(row => new EntityTemplateData
            {
                IdCase = Convert.ToInt32(row["IDCASE"]),
                SurrogateKey = Convert.ToInt64(row["IDCASE"]),
                Data = row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => Convert.ToString(row[c]))
            }).ToList();
            // The total handed to PaginationInf is taken from results.Count rather than from the
            // rows built above.
            return new CollectionsDataFiltered(rows, new PaginationInf(paramsVO.PagInf.ActualPage, paramsVO.PagInf.PageSize, results.Count));
        }

        /// <summary>The assignees, events and creator of each case of the comma-separated list.</summary>
        public List<AssigneesAndEventsVO> AssigneesAndEvents(ICredential credential, string idCases)
        {
            // Ids are split on commas, with empty entries dropped and each trimmed, so "12,
            // 15,,20" gives cases 12, 15 and 20. A non-numeric entry makes Convert.ToInt32 throw
            // FormatException and fails the whole call. Duplicates are not removed, so a repeated
            // id yields a repeated entry. Each case costs one facade call for assignees and one
            // for events, plus SQL lookups for the creator and for each assignee's guid.
            return idCases.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Convert.ToInt32(id.Trim())).Select(idCase =>
            {
                var result = GetUsers(credential, idCase);
                result.IdCase = idCase;
                result.Events = GetEvents(credential, idCase);
                // CreatedBy stays null when the case or its creator user is not found.
                result.CreatedBy = Creator(idCase);
                return result;
            }).ToList();
        }

        public List<EventInfo> GetEvents(ICredential credential, int idCase)
        {
            return _cases.GetCaseEvents((CCredential)credential, idCase).Events;
        }

        /// <summary>The case's assignees, each user once, with the task they are assigned.</summary>
        public AssigneesAndEventsVO GetUsers(ICredential credential, int caseId)
        {
            // Grouping by IdUser and keeping the first entry of each group drops a user's other
            // tasks. A user assigned tasks A and B appears once, with whichever of the two the
            // facade listed first. Each kept user costs one SQL lookup of the guid.
            var assignees = _cases.GetCaseAssignees((CCredential)credential, caseId)
                .GroupBy(a => a.IdUser).Select(g => g.First())
                .Select(a => new AssigneesVO { IdUser = a.IdUser, GuidUser = UserGuid(a.IdUser), FullName = a.FullName, UserName = a.UserName, IdTask = a.IdTask, TaskDisplayName = a.TaskName })
                .ToList();
            return new AssigneesAndEventsVO(assignees) { IdCase = caseId };
        }

        /// <summary>
        /// Each entity instance with the case whose process entity it is (none when it is no case's): a
        /// process entity's table holds its case's id (017's CProcessDA reads it so).
        /// </summary>
        public IList<EntityIds> GetCasesBySurrogatedKeys(IList<EntityIds> ids, ICredential credential)
        {
            // The same list is changed in place and returned: each item's CaseId is overwritten.
            foreach (var id in ids)
            {
                var entity = EntityManager.CEntityManager.GetEntity(id.EntityId);
                // Only entities with an idCase attribute are queried. The surrogate key is bound
                // as a BigInt parameter, while the table and key column names come from the entity
                // definition.
                var idCase = entity.Attributes.ContainsKey("idCase")
                    ? Scalar("SELECT idCase FROM " + entity.Source + " WHERE " + entity.SurrogateKey + " = @surrogateKey", p => p.AddParameter("@surrogateKey", EDataType.BigInt, 8, id.SurrogateKey))
                    : null;
                // A missing attribute, no matching row and a NULL idCase all give a null CaseId.
                id.CaseId = idCase == null || idCase == DBNull.Value ? (long?)null : Convert.ToInt64(idCase);
            }

            return ids;
        }

        /// <summary>The user's work items (the user's own unless all users' are asked), as JSON rows.</summary>
        public string GetActivitiesAsJson(ICredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase = null, bool allUsersWorkItems = false)
        {
            // Passing null for the order field and the order adds no sort column.
            return ActivitiesAsJson(_queryFacade, credential, radNumber, expirationDateMin, expirationDateMax, isFavorite, idWfClass, taskStateColor, page, pageSize, idCase, allUsersWorkItems, null, null);
        }

        /// <summary>The work items query (072's Processes asks it too, with its order).</summary>
        internal static string ActivitiesAsJson(IQueryFacade queryFacade, ICredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, int? idWfClass,
            string taskStateColor, int page, int pageSize, int? idCase, bool allUsersWorkItems, string orderField, string order)
        {
            var definition = Definition(radNumber, isFavorite, idWfClass, taskStateColor, page, pageSize, idCase, credential);
            // Either bound alone is enough: the missing one is passed as null in the between
            // filter, which here applies to the current task's expiry date.
            if (!string.IsNullOrEmpty(expirationDateMin) || !string.IsNullOrEmpty(expirationDateMax))
            {
                definition.AddBetweenParameter(EQueryEngineInternalParam.Case_CurrentTask_ExpiryDate, Date(expirationDateMin), Date(expirationDateMax));
            }

            // All users' work items are requested with the literal "ALL" on its own parameter
            // instead of the user id, so the two modes never combine.
            definition.AddExactSearchParameter(allUsersWorkItems ? EQueryEngineInternalParam.Case_CurrentUser_AllUsers : EQueryEngineInternalParam.Case_CurrentUser_Id,
                allUsersWorkItems ? (object)"ALL" : credential.UserId);
            if (!string.IsNullOrEmpty(orderField)) definition.AddSortByColumn(orderField, !"desc".Equals(order, StringComparison.OrdinalIgnoreCase));
            // Unlike the case listings, this runs the WORKITEMS query class.
            return Json(queryFacade.ExecuteQuery(EQueryClass.WORKITEMS, definition, credential, CultureInformation.CurrentCulture()));
        }

        public string GetCasesAsJson(ICredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase = null, bool CasesOnlyForOData = false)
        {
            var definition = Definition(radNumber, isFavorite, idWfClass, taskStateColor, page, pageSize, idCase, credential);
            if (!string.IsNullOrEmpty(expirationDateMin) || !string.IsNullOrEmpty(expirationDateMax))
            {
                // Here the same date bounds filter the case solution date, not the task expiry
                // date that the work-item listing uses.
                definition.AddBetweenParameter(EQueryEngineInternalParam.Case_SolutionDate, Date(expirationDateMin), Date(expirationDateMax));
            }

            return GetCasesAsJson(credential, definition);
        }

        public string GetCasesAsJson(ICredential credential, QueryDefinition queryDefinition)
        {
            return Json(GetCases(credential, EQueryClass.CASES, queryDefinition));
        }

        public QueryResultsHandler GetCases(ICredential credential, EQueryClass queryType, QueryDefinition def)
        {
            return _queryFacade.ExecuteQuery(queryType, def, credential, CultureInformation.CurrentCulture());
        }

        /// <summary>The open cases waiting on the user, all of them, as JSON rows (the offline forms work on them).</summary>
        public string GetOfflineCasesAsJson(ICredential credential)
        {
            // Page and page size are left unset here, unlike in the other listings.
            var definition = new CaseQueryDefinition();
            definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Id, credential.UserId);
            // Closed cases are excluded.
            definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_IsClosed, false);
            return GetCasesAsJson(credential, definition);
        }

        private static CaseQueryDefinition Definition(string radNumber, bool? isFavorite, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase, ICredential credential)
        {
            // Holds only the filters the case and work-item JSON listings share; the user filter
            // and any date range are added by the callers.
            var definition = new CaseQueryDefinition();
            definition.Configuration.Page = page;
            definition.Configuration.PageSize = pageSize;
            // The case number is matched approximately here, while the processes listing matches
            // it exactly.
            if (!string.IsNullOrEmpty(radNumber)) definition.AddApproxSearchParameter(EQueryEngineInternalParam.Case_RadNumber, radNumber, true);
            if (idWfClass.HasValue) definition.AddExactSearchParameter(EQueryEngineInternalParam.WFClass_Id, idWfClass.Value);
            if (idCase.HasValue) definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_Id, idCase.Value);
            // A color is turned into the state name the engine filters on; "all", null or empty
            // adds no state filter.
            var state = StateOfColor(taskStateColor);
            if (!string.IsNullOrEmpty(state)) definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, state);
            // Only true restricts the listing to favorites; false and null both add nothing.
            if (isFavorite == true)
            {
                definition.Configuration.OnlyFavorites = true;
                definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_UserFavorites, true);
                definition.AddExactSearchParameter(EQueryEngineInternalParam.IDUSERS, credential.UserId);
            }

            return definition;
        }

        /// <summary>The task state a color names (072's QueryHandler Util.GetStateName); "all" names none.</summary>
        private static string StateOfColor(string color)
        {
            // Null is matched as empty and the comparison ignores case, so "RED" gives "Expired".
            // Any other text, such as a state name, is returned exactly as given, and null comes
            // back null.
            switch ((color ?? string.Empty).ToLowerInvariant())
            {
                case "black": return "ExtendedExpired";
                case "red": return "Expired";
                case "yellow": return "ExpiresToday";
                case "green": return "ExpiresInTheFuture";
                case "all": return string.Empty;
                default: return color;
            }
        }

        /// <summary>
        /// Parsing with the invariant culture makes the same text give the same date on any server
        /// culture; unparsable text throws FormatException.
        /// </summary>
        private static object Date(string value) => string.IsNullOrEmpty(value) ? null : (object)DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

        private static IEnumerable<DataRow> Rows(QueryResultsHandler results)
        {
            var data = results?.Data;
            // The table named QueryConsts.CaseTable is preferred, with the first table of the set
            // as the fallback. Null results, null data or a set with no tables all yield no rows.
            var table = data == null ? null : data.Tables.Contains(QueryConsts.CaseTable) ? data.Tables[QueryConsts.CaseTable] : data.Tables.Cast<DataTable>().FirstOrDefault();
            return table == null ? Enumerable.Empty<DataRow>() : table.Rows.Cast<DataRow>();
        }

        private static string Json(QueryResultsHandler results)
        {
            // Each row becomes an object keyed by column name, with DBNull written as JSON null
            // and other values in their native types; no rows give an empty JSON array.
            return JsonConvert.SerializeObject(Rows(results).Select(row => row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c] == DBNull.Value ? null : row[c])));
        }

        private static AssigneesVO Creator(int idCase)
        {
            // The inner join returns no row when the case or its creator user does not exist, and
            // the method then returns null.
            var row = Query("SELECT WFUSER.idUser, WFUSER.fullName, WFUSER.userName FROM WFCASE INNER JOIN WFUSER ON WFUSER.idUser = WFCASE.idCreatorUser WHERE WFCASE.idCase = @idCase",
                p => p.AddParameter("@idCase", EDataType.Int, 0, idCase)).Rows.Cast<DataRow>().FirstOrDefault();
            // The creator's guid needs a second query on WFUSER with the same id.
            return row == null ? null : new AssigneesVO { IdUser = Convert.ToInt32(row["idUser"]), GuidUser = UserGuid(Convert.ToInt32(row["idUser"])), FullName = Convert.ToString(row["fullName"]), UserName = Convert.ToString(row["userName"]) };
        }

        private static string UserGuid(int idUser)
        {
            // A missing user gives a null scalar, and Convert.ToString turns that, or DBNull, into
            // an empty string.
            return Convert.ToString(Scalar("SELECT guidUser FROM WFUSER WHERE idUser = @idUser", p => p.AddParameter("@idUser", EDataType.Int, 0, idUser)));
        }

        /// <summary>
        /// Opens a fresh provider on the default configuration for each call, lets the caller bind
        /// parameters, and returns the first table. The using block disposes the provider once the
        /// table is in hand, so every lookup is its own round trip.
        /// </summary>
        private static DataTable Query(string sql, Action<IDataProvider> bind)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                bind(provider);
                return provider.RunQuery(sql, "T").Tables[0];
            }
        }

        /// <summary>
        /// Uses the same pattern as Query but returns what RunQueryScalar yields; callers treat
        /// null and DBNull as no value.
        /// </summary>
        private static object Scalar(string sql, Action<IDataProvider> bind)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                bind(provider);
                return provider.RunQueryScalar(sql);
            }
        }
    }
}
