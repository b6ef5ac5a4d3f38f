/*
 * Lists, saves, deletes and reassigns users' stored query forms. A listing merges the forms from
 * IStoredQueryFormsMethods with legacy queries read through IQueryHandlerFacade and converted to
 * StoredQueryForm. It then appends the sharer's name to forms shared with the caller and sorts by
 * the name inside each form's JSON definition. Writes are limited to forms the caller owns, except
 * reassignment, which needs WRITE_SHARED. Each write ends by clearing the affected users' global
 * query cache so later reads see the change.
 */
using PrireNor.Defs;
using PrireNor.Organization;
using Prirenor.BusinessEntities.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using PrireNor.EntityManager.Util;
using Prirenor.DataServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Authorization;
using Prirenor.Metadata;
using PrireNor.UI.AJAX.Action.GraphicAnalysis;
using PrireNor.Cache;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Services.Rest.QueryFormHandler.Exceptions;
using PrireNor.Web.Services.Rest.QueryFormHandler.Utils;
using PrireNor.Web.Services.Rest.QueryHandler.Facade;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Web.Services.Rest.QueryFormHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class QueryFormHandlerFacade : IQueryFormHandlerFacade
    {
        private IQueryHandlerFacade _businessFacade;
        private IUserManager _userManager;
        private IResourceCatalog _resourceCatalog;
        private IStoredQueryFormsMethods _storedQueryFormsMethods;

        public QueryFormHandlerFacade(IQueryHandlerFacade businessFacade, IUserManager userManager, IResourceCatalog resourceCatalog, IStoredQueryFormsMethods storedQueryFormsMethods)
        {
            _businessFacade = businessFacade;
            _userManager = userManager;
            _resourceCatalog = resourceCatalog;
            _storedQueryFormsMethods = storedQueryFormsMethods;
        }
        public List<StoredQueryForm> GetAndSortAllStoredQueryForms(ICredential credential)
        {

            // The store fills this with the lazy ids of forms shared with the caller. It is
            // evaluated only if the loop has forms to check, and a null list means that none are
            // shared.
            Lazy<List<int>> queryFormsSharedWithMe;

            var allStoredQueryForms = GetAllStoredQueryForms(credential, out queryFormsSharedWithMe);

            foreach (var storedQueryForm in allStoredQueryForms)
            {
                if (queryFormsSharedWithMe.Value != null
                    && queryFormsSharedWithMe.Value.Contains(storedQueryForm.Id))
                {
                    RenameStoredQueryForDisplay(storedQueryForm);
                }
            }

            return SortListByJsonName(allStoredQueryForms);
        }

        private List<StoredQueryForm> GetAllStoredQueryForms(ICredential credential, out Lazy<List<int>> queryFormsSharedWithMe)
        {
            // The store's list is extended with the legacy entries, so the caller receives one
            // combined list.
            var queries = _storedQueryFormsMethods.GetStoredQueryForms(credential.UserId, out queryFormsSharedWithMe);
            // A null result from the legacy lookup counts as no legacy queries.
            var noMigratedStoredQueries = GetNoMigratedStoredQueries(credential) ?? new List<StoredQueryForm>();

            if (noMigratedStoredQueries.Count > 0)
            {
                queries.AddRange(noMigratedStoredQueries);
            }
            return queries;
        }

        public List<StoredQueryForm> GetQueriesByUser(Guid idUser)
        {
            var idUserFromGuid = PrirenorIdUtil.GetUser(idUser);
            Lazy<List<int>> otherQueriesSharedByCurrentUserThatTheCurrentUserIsWatching;
            // An unknown user GUID yields an empty list, so the filter below never reads
            // idUserFromGuid.Value.
            var queries = idUserFromGuid.HasValue ? _storedQueryFormsMethods.GetStoredQueryForms(idUserFromGuid.Value, out otherQueriesSharedByCurrentUserThatTheCurrentUserIsWatching) : new List<StoredQueryForm>();
            return SortListByJsonName(queries.Where(query => query.IdUser == idUserFromGuid.Value).ToList());
        }

        public object TransferStoredQueriesFromOwner(Guid guidUserSource, Guid guidUserTarget, ICredential credential)
        {
            object result = new { success = true, message = "" };

            UserAuthorization userAuthorization = new UserAuthorization(credential);
            // Reassigning ownership needs the WRITE_SHARED permission; without it the result
            // reports "Not authorized".
            bool authorization = userAuthorization.HasAccess(AuthorizationPages.WRITE_SHARED);
            if (authorization)
            {
                int? idUserSource = PrirenorIdUtil.GetUser(guidUserSource);
                int? idUserTarget = PrirenorIdUtil.GetUser(guidUserTarget);
                if (guidUserSource == guidUserTarget)
                {
                    return new { success = false, message = "The users cannot be equals" };
                }
                try
                {
                    if (idUserSource != null && idUserTarget != null)
                    {
                        DataContext.QueryForms.UpdateUserFromStoredQueries(idUserSource.Value, idUserTarget.Value);
                        // Both users' caches are cleared so that each sees the new ownership on
                        // the next read.
                        _storedQueryFormsMethods.CleanGlobalQueryCache(idUserSource.Value);
                        _storedQueryFormsMethods.CleanGlobalQueryCache(idUserTarget.Value);
                        return new { success = true, message = "" };
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the update or in clearing the cache returns an unsuccessful
                    // result with the exception message instead of throwing.
                    return new { success = false, message = ex.Message };
                }
            }
            else
            {
                result = new { success = false, message = "Not authorized" };
            }
            return result;
        }

        public bool DeleteStoredQueryForm(ICredential credential, int idStoredQueryForm)
        {
            // Only the owner may delete. Anyone else, including users the form is shared with,
            // gets false and nothing is removed.
            if (!IsOwnStoredQueryForm(credential, idStoredQueryForm))
            {
                return false;
            }

            //Delete cubes related to query
            DeleteCubeAction.DeleteCubesOfStoredQueryForm(idStoredQueryForm);

            // The cubes are deleted before the form, and the owner's cache is cleared last.
            DataContext.QueryForms.DeleteStoredQueryForm(idStoredQueryForm);
            _storedQueryFormsMethods.CleanGlobalQueryCache(credential.UserId);

            return true;
        }

        public int SaveStoredQueryForm(ICredential credential, int id, Guid guid, string definition, string users, string groups)
        {
            Lazy<List<int>> dummy;
            // Name clash check over the caller's listed forms, legacy entries included, skipping
            // the form being saved (same id) and forms shared with the caller. For example, saving
            // id 5 as "Sales" while the caller owns id 8 named "Sales" throws
            // DuplicatedNameException; a shared form named "Sales" does not.
            if (GetAllStoredQueryForms(credential, out dummy)
                .FirstOrDefault(qf => qf.Id != id && new JSONObject(qf.Definition).get("name").ToString() == new JSONObject(definition).get("name").ToString() && !IsSharedQueryForm(qf.Id, dummy)) != null)
            {
                throw new DuplicatedNameException(BaseApplicationException.ENumberError.DuplicatedQueryName, "Existing query name");
            }

            // A positive id is an update and is allowed only on a form the caller owns; other ids
            // skip this check and go to the store as they are.
            if (id > 0 && !IsOwnStoredQueryForm(credential, id))
            {
                throw new UnauthorizedAccessException("Query not found");
            }

            var storedQueryForm = new StoredQueryForm();
            storedQueryForm.Id = id;
            storedQueryForm.Guid = guid;
            storedQueryForm.Definition = definition;
            storedQueryForm.IdUser = credential.UserId;

            if (!string.IsNullOrEmpty(users))
            {
                // users is a JSON array of user ids. For example, "[3,7]" gives two share rows,
                // each with the incoming id as IdStoredQueryForm.
                var usersResult = JsonConvert.DeserializeObject<List<int>>(users);
                storedQueryForm.UsersToShareWith = usersResult.Select(userid => new StoredQueryFormUser { IdStoredQueryForm = id, IdUser = userid }).ToList();
            }

            if (!string.IsNullOrEmpty(groups))
            {
                // groups is a JSON array of group GUIDs, mapped the same way.
                var groupsResult = JsonConvert.DeserializeObject<List<Guid>>(groups);
                storedQueryForm.GroupsToShareWith = groupsResult.Select(groupid => new StoredQueryFormGroup { IdStoredQueryForm = id, IdGroup = groupid }).ToList();
            }

            // On update, the form's existing cubes are deleted before it is rewritten.
            if (id > 0)
            {
                //Delete cubes related to query
                DeleteCubeAction.DeleteCubesOfStoredQueryForm(id);
            }
            // The store returns the id, and the caller's cache is cleared after the write so the
            // next listing reflects it.
            var queryId = _storedQueryFormsMethods.CreateOrUpdateStoredQueryForm(storedQueryForm);

            _storedQueryFormsMethods.CleanGlobalQueryCache(credential.UserId);

            return queryId;
        }

        private bool IsOwnStoredQueryForm(ICredential credential, int id)
        {
            Lazy<List<int>> sharedWithMe;
            // A form is owned when it is among the caller's forms and its IdUser is the caller, so
            // forms shared with the caller fail this test.
            return _storedQueryFormsMethods.GetStoredQueryForms(credential.UserId, out sharedWithMe)
                .Any(qf => qf.Id == id && qf.IdUser == credential.UserId);
        }

        private bool IsSharedQueryForm(int id, Lazy<List<int>> storedQueryFormsSharedWithMe)
        {
            if (storedQueryFormsSharedWithMe.Value == null)
            {
                return false;
            }

            return storedQueryFormsSharedWithMe.Value.Contains(id);
        }

        private List<StoredQueryForm> GetNoMigratedStoredQueries(ICredential credential)
        {
            var stored = _businessFacade.GetQuerys(credential);
            // Matches from the caller's own query tree come first, followed by the shared ones.
            var myQueries = GetNodesByPrefix(stored, "prefix_MyStoredQuery");
            myQueries.AddRange(GetNodesByPrefix(stored, "prefix_SharedQuery"));
            return myQueries;
        }

        public List<StoredQueryForm> GetNodesByPrefix(List<QueryObject> list, string prefix)
        {
            var queriesList = new List<StoredQueryForm>();
            // Depth-first: a matching node is added before the matches among its children, and the
            // children are searched whether or not their parent matched.
            foreach (var object_query in list)
            {
                if (object_query.Prefix.Equals(prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    queriesList.Add(ConvertToStoredQueryForm(object_query));
                }

                if (object_query.ChildsQuerys != null)
                    queriesList.AddRange(GetNodesByPrefix(object_query.ChildsQuerys, prefix));
            }
            return queriesList;
        }

        private StoredQueryForm ConvertToStoredQueryForm(QueryObject queryObject)
        {
            var storedQueryForm = new StoredQueryForm();
            var data = new JSONObject();
            var definition = new JSONObject();

            // A new Guid is made on every conversion, so a legacy entry gets a different Guid each
            // time it is listed.
            storedQueryForm.Guid = Guid.NewGuid();

            // The execute, delete and edit links point to the legacy QueryForm.aspx and
            // SaveQuery.aspx pages and carry the query's ids.
            data.put("execute", String.Format("ListaDetalle/QueryForm.aspx?idQueryForm={0}&idStoredQuery={1}&idCube={2}", queryObject.IdQueryForm, queryObject.IdStoredQuery, queryObject.IdCube));
            data.put("delete", String.Format("ListaDetalle/QueryForm.aspx?idStoredQueryDel={0}&idQueryForm={1}", queryObject.IdStoredQuery, queryObject.IdQueryForm));
            data.put("edit", String.Format("ListaDetalle/SaveQuery.aspx?idStoredQuery={0}&idQueryForm={1}", queryObject.IdStoredQuery, queryObject.IdQueryForm));
            storedQueryForm.DataForNoMigrated = data;

            // Only entries from the caller's own legacy queries are editable; shared ones get
            // Editable false.
            storedQueryForm.Editable = queryObject.Prefix.Equals("prefix_MyStoredQuery", StringComparison.InvariantCultureIgnoreCase);

            // The definition holds only the name, which is the value that sorting and the name
            // check read.
            definition.put("name", queryObject.Name);
            storedQueryForm.Definition = definition.ToString();

            return storedQueryForm;
        }


        /// <summary>
        /// Rename stored forms shared with the current user in order to display the name of the query and the user who it was shared by
        /// </summary>
        private void RenameStoredQueryForDisplay(StoredQueryForm stored)
        {
            var user = _userManager.getUser(stored.IdUser);

            var json = JObject.Parse(stored.Definition);

            var name = (JValue)json["name"];

            string appendSharedByStored = String.Format(_resourceCatalog.GetResourceOrDefault("workportal-general-word-shared-by-someone", "shared by {0}"), user.UserName);

            // With the default resource text, a form named "Sales" shared by user jdoe becomes
            // "Sales (shared by jdoe)".
            name.Value = String.Format("{0} ({1})", name.Value, appendSharedByStored);

            stored.Definition = json.ToString();
        }

        private List<StoredQueryForm> SortListByJsonName(List<StoredQueryForm> list)
        {
            // Each definition is parsed once to get its name value. OrderBy is stable, so forms
            // with equal names keep their input order.
            return list.Select(item => new { orderField = new JSONObject(item.Definition).get("name"), item })
                .OrderBy(i => i.orderField)
                .Select(i => i.item)
                .ToList();
        }
    }
}
