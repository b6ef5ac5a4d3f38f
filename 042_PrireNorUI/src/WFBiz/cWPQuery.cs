/*
 * Builds the work portal tree of query forms for the current user as a flat list of WPQueryFormsTO
 * records, each holding its own node id and its parent's id. GetQueryNodes walks three filtered
 * views of all query forms: all-apps searches, case entities, and master or abstract entities. For
 * each it adds a header, entity group nodes and the permitted query forms, and under each form the
 * user's stored queries, the queries shared with them and their cubes. CreateNode and GetWPHRef
 * turn these records into tree nodes whose menu ids match GetNodeContextMenu. GetStoredQueryForms
 * separately lists the stored query forms a user owns or has been shared.
 */
namespace PrireNor.UI.WFBiz
{
    using System;
    using System.Data;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using PrireNor.Cache;
    using PrireNor.Defs;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.Render.Util;
    using PrireNor.Rules;
    using PrireNor.UI.WFBase;
    using PrireNor.UI.WFBiz.WorkPortal;
    using PrireNor.WorkPortal.ValueObject;

    using Prirenor.BusinessEntities.Forms;
    using Prirenor.DataServices;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    using Prirenor.Metadata;
    using Prirenor.Organization;
    using PrireNor.WFES.Query;
    using PrireNor.WFES.Query.GraphicAnalysis;
    using Prirenor.MD.BusinessEntities.Security;
    using CResourceManager = PrireNor.UI.WFBase.CResourceManager;
    using EEntityType = PrireNor.BusinessEntities.Entities.EEntityType;

    /// <summary>
    /// The prefix constants below and m_treeIndex together give each tree node an id that its
    /// children reference as their parent.
    /// </summary>
    public class CWPQuery : CWPTreePage
    {
        #region Constants

        /// <summary>
        /// Prefix for all apps queries nodes on treeview
        /// </summary>
        private const int prefix_AllApps = 10000;

        /// <summary>
        /// Prefix for apps query nodes on treeview
        /// </summary>
        private const int prefix_App = 20000;

        /// <summary>
        /// Prefix for query form children nodes on treeview
        /// </summary>
        private const int prefix_QueryForm = 30000;

        /// <summary>
        /// Prefix for my stored queries nodes on treeview
        /// </summary>
        private const int prefix_MyStoredQuery = 40000;

        /// <summary>
        /// Prefix for shared queries nodes on treeview
        /// </summary>
        private const int prefix_SharedQuery = 50000;

        /// <summary>
        /// Prefix for stored queries nodes on treeview
        /// </summary>
        private const int prefix_StoredQuery = 60000;

        /// <summary>
        /// Prefix for cube query nodes on treeview
        /// </summary>
        private const int prefix_Cube = 70000;

        /// <summary>
        /// Prefix for shared cube nodes on treeview
        /// </summary>
        private const int prefix_SharedCube = 80000;

        #endregion

        /// <summary>
        /// Counts the ids of header and entity group nodes and is advanced only by
        /// GetNextTreeIndex. It is never reset, so repeated builds on one page instance keep
        /// counting upward. Other nodes use a prefix plus their own id: query form 12 becomes
        /// 30012, its stored query 5 becomes 40005 with parent 30012, and that query's cube 3
        /// becomes 70003 with parent 40005.
        /// </summary>
        private int m_treeIndex;
        
        /// <summary>
        /// Passes an empty string to the base tree page and clears the page's ContextMenuId; menu
        /// ids are set per node in CreateNode.
        /// </summary>
        public CWPQuery()
            : base("")
        {
            // Override context menu ID
            ContextMenuId = "";
        }

        /// <summary>
        /// Returns a list of query forms
        /// </summary>
        /// <returns></returns>
        protected override ArrayList GetQueryData()
        {
            // Builds the tree afresh on every call, without the cache used by GetQueryNodesByUser.
            return GetQueryNodes(oUser.idUser);
        }

        /// <summary>
        /// Creates a tree node from a given IWPFolder implementation
        /// </summary>
        /// <param name="oWPQuery"></param>
        /// <returns></returns>
        protected override WPFolderTreeNode CreateNode(IWPFolder oWPQuery, string sFolderLocation)
        {
            // The node text is the folder's name, and the record's image name is appended to the
            // work portal tree image folder.
            string sQFName = string.Format("{0}", oWPQuery.getName());
            // oWPQuery must be a WPQueryFormsTO, since the cast throws InvalidCastException
            // otherwise.
            string sImage = ((WPQueryFormsTO)oWPQuery).getImage();

            // The node's link is the query string held in the record, obtained through GetWPHRef.
            WPSmartFolderTreeNode WPNode = new WPSmartFolderTreeNode(sQFName, GetWPHRef(oWPQuery), "../../img/WorkPortal/Tree/" + sImage, sFolderLocation);

            // Set context menu ID
            switch (((WPQueryFormsTO)oWPQuery).getNodeType())
            {
                // My stored queries, shared queries and cubes get a menu id equal to their node
                // type name, which is the id GetNodeContextMenu gives its menus. Every other type,
                // shared cubes included, gets an empty id.
                case EWPQueryFormsNodeType.MyStoredQuery:
                    WPNode.setContextMenuId(EWPQueryFormsNodeType.MyStoredQuery.ToString());
                    break;
                case EWPQueryFormsNodeType.SharedQuery:
                    WPNode.setContextMenuId(EWPQueryFormsNodeType.SharedQuery.ToString());
                    break;
                case EWPQueryFormsNodeType.Cube:
                    WPNode.setContextMenuId(EWPQueryFormsNodeType.Cube.ToString());
                    break;
                default:
                    WPNode.setContextMenuId("");
                    break;
            }

            return WPNode;
        }

        /// <summary>
        /// Called to get node reference
        /// </summary>
        /// <param name="WPQuery"></param>
        /// <returns></returns>
        protected override string GetWPHRef(IWPFolder WPQuery)
        {
            // The record's stored URL, such as a QueryForm.aspx link carrying idQueryForm, becomes
            // the node's href.
            return ((WPQueryFormsTO)WPQuery).getQueryString();
        }

        #region Context Menu

        /// <summary>
        /// Builds the node context menu
        /// </summary>
        /// <returns></returns>
        protected override string GetNodeContextMenu()
        {
            // Two menus are emitted together. The one identified by the MyStoredQuery type name
            // offers Edit and Delete, calling editStoredQuery and deleteStoredQuery; the one
            // identified by the Cube type name offers Delete, calling deleteCube. Nodes are bound
            // to them through the ids set in CreateNode.
            StringBuilder sContextMenuHTML = new StringBuilder();

            WPContextMenu cMenu = new WPContextMenu(EWPQueryFormsNodeType.MyStoredQuery.ToString());
            cMenu.AddItem(new WPContextMenuItem("Edit", "../../img/WorkPortal/ContextMenu/CMEdit.png", "editStoredQuery();"));

            cMenu.AddItem(new WPContextMenuItem("Delete", "../../img/WorkPortal/ContextMenu/CMEdit.png", "deleteStoredQuery();"));
            sContextMenuHTML.Append(cMenu.GetHTML());

            cMenu = new WPContextMenu(EWPQueryFormsNodeType.Cube.ToString());
            cMenu.AddItem(new WPContextMenuItem("Delete", "../../img/WorkPortal/ContextMenu/CMEdit.png", "deleteCube();"));
            sContextMenuHTML.Append(cMenu.GetHTML());

            return sContextMenuHTML.ToString();
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the query nodes, including the apps, query forms, stored queries, shared queries and cubes
        /// </summary>
        /// <param name="idUser">user id</param>
        /// <param name="unMigrated">if true, returns all the query forms which could not be migrated (wrong/corrupt/deprecated data)</param>
        /// <returns></returns>
        public ArrayList GetQueryNodesByUser(int idUser, bool unMigrated = false)
        {
            // The cache area depends on the flag: "QFU" when unMigrated is true and "QFUN"
            // otherwise. The key inside it joins the logged-in user's id with the UI culture name,
            // e.g. "15_en-US", so each user and culture pair has its own entry.
            string cacheKey = unMigrated ? "QFU" : "QFUN";
            string internalKey = string.Format("{0}_{1}", oUser.idUser, Thread.CurrentThread.CurrentUICulture.Name);
            ArrayList queryNodes = (ArrayList)CCacheManager.GlobalCache.GetData(cacheKey, internalKey);

            // On a miss the list is built by GetQueryNodes and stored, so later calls with the
            // same key find it in the cache.
            if (queryNodes == null)
            {
                queryNodes = GetQueryNodes(idUser, unMigrated);
                CCacheManager.GlobalCache.Add(cacheKey, internalKey, queryNodes);
            }

            return queryNodes;
        }

        /// <summary>
        /// Returns a grouped stored queries list
        /// </summary>
        /// <param name="userId">Context user's id</param>
        /// <param name="queryFormsSharedWithMe">Query forms shared with the user</param>
        /// <returns></returns>
        public List<StoredQueryForm> GetStoredQueryForms(int userId, out Lazy<List<int>> queryFormsSharedWithMe)
        {
            // List Of queries that are shared with the user
            queryFormsSharedWithMe = new Lazy<List<int>>(() => new List<int>());

            // List of compiled stored  queries (both logged in user and user groups)
            var allQueryForms = new List<StoredQueryForm>();

            // List of all stored queries
            var sqs = DataContext.QueryForms.GetAllStoredQueryForms();

            // Verify if some groups are not in catalog, if so, remove them
            sqs = ValidateIfUserGroupWasRemovedFromCatalog(sqs);

            // Forms owned by the user are editable. Forms shared with them, directly or through a
            // group they belong to, are read-only and have their id recorded in
            // queryFormsSharedWithMe. A form that matches the user directly and through groups is
            // added once for each match.
            foreach (var storedQueryForm in sqs)
            {
                // Evaluate stored queries
                //// if query belongs to me
                if (storedQueryForm.IdUser == userId)
                {
                    storedQueryForm.Editable = true;
                    allQueryForms.Add(storedQueryForm);
                }
                else
                {
                    // Evaluate Users
                    if (storedQueryForm.UsersToShareWith.Count > 0)
                    {
                        // Exists matches the user id against the form's user shares.
                        if (storedQueryForm.UsersToShareWith.Exists(i => i.IdUser == userId))
                        {
                            queryFormsSharedWithMe.Value.Add(storedQueryForm.Id);
                            storedQueryForm.Editable = false;
                            allQueryForms.Add(storedQueryForm);
                        }
                    }

                    // Evaluate Groups
                    if (storedQueryForm.GroupsToShareWith.Count > 0)
                    {
                        foreach (var group in storedQueryForm.GroupsToShareWith)
                        {
                            // Each group share is checked for membership of the user through the
                            // user group manager service.
                            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service.UserGroupContainsUser(group.IdGroup, userId))
                            {
                                queryFormsSharedWithMe.Value.Add(storedQueryForm.Id);
                                storedQueryForm.Editable = false;
                                allQueryForms.Add(storedQueryForm);
                            }
                        }
                    }
                }
            }

            // The view-permission filter runs last, so ids already recorded in
            // queryFormsSharedWithMe stay there even if their form is removed here. An empty list
            // skips the check.
            if (allQueryForms.Count > 0)
            {
                allQueryForms = CheckQueryPermissions(allQueryForms);
            }

            return allQueryForms;
        }

        /// <summary>
        /// Verifies if each group on each query form exists in the catalog, if not, it will be deleted
        /// </summary>
        /// <param name="all">List of all stored queries</param>
        /// <returns></returns>
        private static List<StoredQueryForm> ValidateIfUserGroupWasRemovedFromCatalog(List<StoredQueryForm> all)
        {
            var userGroupService = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service;
            var somethingChanged = false;
            // Collects distinct group ids across every stored query's group shares, so each group
            // is looked up once; forms sharing with groups {7, 9} and {9} give 7 and 9.
            var idGroups = all.SelectMany(sq => sq.GroupsToShareWith).Select(sqg => sqg.IdGroup).Distinct();
            foreach (var idGroup in idGroups)
            {
                // When the catalog no longer returns a group, the stored query share rows for that
                // group are deleted.
                if (userGroupService.GetUserGroup(idGroup) == null)
                {
                    DataContext.QueryForms.DeleteStoredQueryFormGroupByGroup(idGroup);
                    somethingChanged = true;
                }
            }

            // The forms are reloaded only when a deletion happened, so the result no longer
            // references removed groups; otherwise the input list is returned unchanged.
            return somethingChanged ? DataContext.QueryForms.GetAllStoredQueryForms(): all;
        }

        /// <summary>
        /// Checks if user queries are viewable
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<StoredQueryForm> CheckQueryPermissions(List<StoredQueryForm> list)
        {
            // Keeps, in input order, only the forms whose permissions for the user's credential
            // allow viewing data, looked up by each form's Guid.
            var result = new List<StoredQueryForm>();
            foreach (var item in list)
            {
                if (oBLAuthorization.GetQueryFormPermissions((ICredential)oUser.Credential, item.Guid).bCanViewData)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the query nodes, including the apps, query forms, stored queries, shared queries and cubes
        /// </summary>
        /// <param name="idUser">user id</param>
        /// <param name="unMigrated">if true, returns all the query forms which could not be migrated (wrong/corrupt/deprecated data)</param>
        /// <returns></returns>
        protected ArrayList GetQueryNodes(int idUser, bool unMigrated = false)
        {
            ArrayList oReturn = new ArrayList();
            string sAppDisplay, sAppLastDisplay;
            // One DataView of all query forms is reused, with its RowFilter replaced for each of
            // the three sections; unMigrated is passed on to choose which forms are returned.
            DataView oQueryForms = CQueryForm.GetAllQueryForms(unMigrated);

            // === All apps queries ===
            oQueryForms.RowFilter = "qfAllAppsSearch = true";
            // -1 is the parent id used for top-level nodes.
            int idCurrentParent = -1;
            sAppDisplay = sAppLastDisplay = string.Empty;
            if (oQueryForms.Count > 0)
            {
                // The All apps header is added whenever the filter matches rows, even if the user
                // may view none of them. Its id comes from GetNextTreeIndex, and m_treeIndex then
                // holds it as the parent for the query forms below.
                oReturn.Add(new WPQueryFormsTO(GetNextTreeIndex(), -1, CResourceManager.RM.GetString("AllApps"), string.Empty, "AllApps.png", EWPQueryFormsNodeType.AllApps, -1));
                idCurrentParent = m_treeIndex;

                foreach (DataRowView oRow in oQueryForms)
                {
                    int idQueryForm = Convert.ToInt32(oRow["idQueryForm"]);
                    // guidQueryForm must hold a valid Guid string, or the Guid constructor throws
                    // FormatException.
                    Guid guidQueryForm = new Guid(oRow["guidQueryForm"].ToString());

                    //Check if user is authorized for the grouping query
                    if (oBLAuthorization.GetQueryFormPermissions(oUser.Credential, guidQueryForm).bCanViewData)
                    {
                        // The shown name is the resource catalog's DisplayName for the form's
                        // Guid, with the row's qfDisplayName as the default.
                        string sQueryFormName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(Guid.Parse(oRow["guidQueryForm"].ToString()), "DisplayName", oRow["qfDisplayName"].ToString());

                        // Add the first node
                        oReturn.Add(new WPQueryFormsTO(prefix_QueryForm + idQueryForm, idCurrentParent, sQueryFormName, "../ListaDetalle/QueryForm.aspx?idQueryForm=" + idQueryForm, "QueryForm.gif", EWPQueryFormsNodeType.QueryForm, idQueryForm));

                        //Adding Stored Queries (My Stored Queries and Shared Queries)
                        var idParentNode = prefix_QueryForm + idQueryForm;
                        // The query form entity, built for the logged-in user, supplies the stored
                        // queries placed under node prefix_QueryForm + idQueryForm.
                        var queryFormEntity = new CQueryForm(oRow.Row, oUser.idUser);
                        oReturn.AddRange(GetMyStoredQueries(queryFormEntity, idParentNode));
                        oReturn.AddRange(GetSharedQueries(queryFormEntity, idParentNode, oUser.idUser));
                    }
                }
            }

            // === Apps ===
            oQueryForms.RowFilter = "qfAllAppsSearch = false AND entType = " + (int)EEntityType.CASE;
            // This section takes the forms of case entities that are not all-apps searches; master
            // and abstract entities follow in the next section.
            if (oQueryForms.Count > 0)
            {
                sAppDisplay = sAppLastDisplay = string.Empty;
                if (oQueryForms.Count > 0)
                {
                    // A single App Entities header is the parent of the entity group nodes in this
                    // section.
                    oReturn.Add(new WPQueryFormsTO(GetNextTreeIndex(), -1, CResourceManager.RM.GetString("AppEntities"), string.Empty, "AppEntities.png", EWPQueryFormsNodeType.App, -1));
                    int iParentBusiness = m_treeIndex;
                    foreach (DataRowView oRow in oQueryForms)
                    {
                        int idQueryForm = Convert.ToInt32(oRow["idQueryForm"]);
                        Guid guidQueryForm = new Guid(oRow["guidQueryForm"].ToString());

                        //Check if user is authorized for the grouping query
                        if (oBLAuthorization.GetQueryFormPermissions(oUser.Credential, guidQueryForm).bCanViewData)
                        {
                            sAppDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(Guid.Parse(oRow["guidEnt"].ToString()), "DisplayName", oRow["entDisplayName"].ToString());
                            // A new entity group node is added only when the display name differs
                            // from that of the previous permitted row. Rows for one entity
                            // therefore share a group only when they are adjacent: entities A, A,
                            // B give two group nodes, and A, B, A give three.
                            if (sAppDisplay != sAppLastDisplay)
                            {
                                oReturn.Add(new WPQueryFormsTO(GetNextTreeIndex(), iParentBusiness, sAppDisplay, "", "App.gif", EWPQueryFormsNodeType.App, -1));
                                // The query forms that follow attach to this group until the
                                // display name changes.
                                idCurrentParent = m_treeIndex;
                            }

                            sAppLastDisplay = sAppDisplay;
                            string sQueryFormName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(Guid.Parse(oRow["guidQueryForm"].ToString()), "DisplayName", oRow["qfDisplayName"].ToString());

                            // Add the first node
                            oReturn.Add(new WPQueryFormsTO(prefix_QueryForm + idQueryForm, idCurrentParent, sQueryFormName, "../ListaDetalle/QueryForm.aspx?idQueryForm=" + idQueryForm, "QueryForm.gif", EWPQueryFormsNodeType.QueryForm, idQueryForm));

                            //Adding Stored Queries (My Stored Queries and Shared Queries)
                            var idParentNode = prefix_QueryForm + idQueryForm;
                            var queryFormEntity = new CQueryForm(oRow.Row, oUser.idUser);
                            oReturn.AddRange(GetMyStoredQueries(queryFormEntity, idParentNode));
                            oReturn.AddRange(GetSharedQueries(queryFormEntity, idParentNode, oUser.idUser));
                        }
                    }
                }
            }

            // === Other entities ===
            oQueryForms.RowFilter = "qfAllAppsSearch = false AND entType in (" + (int)EEntityType.Master + "," + (int)EEntityType.Abstract + ")";
            // Master and abstract entities get their own header and group nodes, built as in the
            // case entity section but with entity icons.
            if (oQueryForms.Count > 0)
            {
                sAppDisplay = sAppLastDisplay = string.Empty;
                if (oQueryForms.Count > 0)
                {
                    oReturn.Add(new WPQueryFormsTO(GetNextTreeIndex(), -1, CResourceManager.RM.GetString("OtherEntities"), string.Empty, "Entities.gif", EWPQueryFormsNodeType.App, -1));
                    int iParentOther = m_treeIndex;
                    foreach (DataRowView oRow in oQueryForms)
                    {
                        int idQueryForm = Convert.ToInt32(oRow["idQueryForm"]);
                        Guid guidQueryForm = new Guid(oRow["guidQueryForm"].ToString());

                        //Check if user is authorized for the grouping query
                        if (oBLAuthorization.GetQueryFormPermissions(oUser.Credential, guidQueryForm).bCanViewData)
                        {
                            sAppDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(Guid.Parse(oRow["guidEnt"].ToString()), "DisplayName", oRow["entDisplayName"].ToString());
                            if (sAppDisplay != sAppLastDisplay)
                            {
                                oReturn.Add(new WPQueryFormsTO(GetNextTreeIndex(), iParentOther, sAppDisplay, "", "Entity.gif", EWPQueryFormsNodeType.App, -1));
                                idCurrentParent = m_treeIndex;
                            }

                            sAppLastDisplay = sAppDisplay;
                            string sQueryFormName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(Guid.Parse(oRow["guidQueryForm"].ToString()), "DisplayName", oRow["qfDisplayName"].ToString());

                            // Add the first node
                            oReturn.Add(new WPQueryFormsTO(prefix_QueryForm + idQueryForm, idCurrentParent, sQueryFormName, "../ListaDetalle/QueryForm.aspx?idQueryForm=" + idQueryForm, "QueryForm.gif", EWPQueryFormsNodeType.QueryForm, idQueryForm));

                            //Adding Stored Queries (My Stored Queries and Shared Queries)
                            var idParentNode = prefix_QueryForm + idQueryForm;
                            var queryFormEntity = new CQueryForm(oRow.Row, oUser.idUser);
                            oReturn.AddRange(GetMyStoredQueries(queryFormEntity, idParentNode));
                            oReturn.AddRange(GetSharedQueries(queryFormEntity, idParentNode, oUser.idUser));
                        }
                    }
                }
            }

            // Nodes come back in insertion order, each parent before its children.
            return oReturn;
        }

        /// <summary>
        /// Gets the user's query forms
        /// </summary>
        /// <param name="queryForm"></param>
        /// <param name="idParentNode"></param>
        /// <returns></returns>
        private ArrayList GetMyStoredQueries(PrireNor.WFES.Query.CQueryForm queryForm, int idParentNode)
        {
            ArrayList locQueriesItems = new ArrayList();
            // Every stored query of the form becomes a child of the query form node, with id
            // prefix_MyStoredQuery + q.Id and a link carrying the form id, the stored query id and
            // its name as caption.
            if (queryForm.StoredQueries.Count > 0)
            {
                foreach (CStoredQuery q in queryForm.StoredQueries.Values)
                {
                    var storedQuery = new WPQueryFormsTO(
                        prefix_MyStoredQuery + q.Id,
                        idParentNode,
                        q.Name,
                        "../ListaDetalle/QueryForm.aspx?idQueryForm=" + queryForm.Id + "&idStoredQuery=" + q.Id + "&QFCaption=" + q.Name,
                        "MyStoredQuery.gif",
                        EWPQueryFormsNodeType.MyStoredQuery,
                        queryForm.Id
                    );
                    locQueriesItems.Add(storedQuery);

                    // Cubes are fetched for every own stored query, whereas for shared queries
                    // they depend on page access and the GraphicAnalysis setting.
                    var cubes = new CGraphicAnalysisManager().GetCubes(q.Id, true);

                    foreach (CCube cube in cubes)
                    {
                        // A cube without a name is shown by its id, so cube 3 becomes "3" in both
                        // the node text and the QFCaption parameter.
                        var cubeName = cube.Name ?? cube.IdCube.ToString();
                        var queryFormUrl = "../ListaDetalle/QueryForm.aspx?idQueryForm=" + queryForm.Id + "&idStoredQuery=" + q.Id + "&idCube=" + cube.IdCube + "&QFCaption=" + cubeName;
                        // Cube nodes hang under their stored query node through
                        // storedQuery.getId().
                        locQueriesItems.Add(new WPQueryFormsTO(prefix_Cube + cube.IdCube, storedQuery.getId(), cubeName, queryFormUrl, "cube.gif", EWPQueryFormsNodeType.Cube, queryForm.Id));
                    }
                }
            }

            return locQueriesItems;
        }

        /// <summary>
        /// Gets the query forms which are shared with the user
        /// </summary>
        /// <param name="queryForm"></param>
        /// <param name="idParentNode"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        private ArrayList GetSharedQueries(PrireNor.WFES.Query.CQueryForm queryForm, int idParentNode, int idUser)
        {
            ArrayList locQueriesItems = new ArrayList();
            if (queryForm.StoredQueriesForAllUsers.Count > 0)
            {
                foreach (CStoredQuery q in queryForm.StoredQueriesForAllUsers.Values)
                {
                    // A query is listed only when it is flagged as shared and the user is in its
                    // user list or in one of its groups.
                    if (q.IsShared && this.CanShareQueryWithUser(q, idUser))
                    {
                        var storedQuery = new WPQueryFormsTO(
                            prefix_SharedQuery + q.Id,
                            idParentNode,
                            q.Name,
                            "../ListaDetalle/QueryForm.aspx?idQueryForm=" + queryForm.Id + "&idStoredQuery=" + q.Id,
                            "SharedQuery.png",
                            EWPQueryFormsNodeType.SharedQuery,
                            queryForm.Id
                        );
                        locQueriesItems.Add(storedQuery);

                        // Cubes of shared queries are listed only when the user may open the
                        // graphic analysis page and the GraphicAnalysis app setting is not "0". A
                        // missing setting reads as null and so enables them.
                        if (oBLAuthorization.HasAccessToPage(oUser.Credential, AuthorizationPages.GraphicAnalysis) && ConfigurationManager.AppSettings["GraphicAnalysis"] != "0")
                        {
                            //Search cubes
                            var cubes = new CGraphicAnalysisManager().GetCubes(q.Id, true);
                            foreach (CCube cube in cubes)
                            {
                                var queryFormUrl = "../ListaDetalle/QueryForm.aspx?idQueryForm=" + queryForm.Id + "&idStoredQuery=" + q.Id + "&idCube=" + cube.IdCube;
                                var cubeName = cube.Name ?? cube.IdCube.ToString();
                                // Shared cubes use prefix_SharedCube and type SharedCube, so cube
                                // 3 gets node 80003 here but 70003 under the user's own stored
                                // queries.
                                locQueriesItems.Add(new WPQueryFormsTO(prefix_SharedCube + cube.IdCube, storedQuery.getId(), cubeName, queryFormUrl, "cube.gif", EWPQueryFormsNodeType.SharedCube, queryForm.Id));
                            }
                        }
                    }
                }
            }

            return locQueriesItems;
        }

        /// <summary>
        /// Determines if a user can have access to the given query
        /// </summary>
        /// <param name="storedQuery"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        private bool CanShareQueryWithUser(CStoredQuery storedQuery, int idUser)
        {
            // Direct user shares are checked before group membership, and the first match returns
            // true; a query with no user or group shares returns false.
            foreach (var user in storedQuery.UsersToShare)
            {
                if ((int)user == idUser)
                {
                    return true;
                }
            }

            foreach (Guid group in storedQuery.GroupsToShare)
            {
                // Each group Guid is checked through the user group manager, one call per group
                // until a match is found.
                if (ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service.UserGroupContainsUser(group, idUser))
                {
                    return true;
                }
            }

            return false;
        }

        private int GetNextTreeIndex()
        {
            // Increments before returning, so the first header gets 1; callers read m_treeIndex
            // right after to use that id as the parent of the nodes that follow.
            m_treeIndex += 1;

            return m_treeIndex;
        }

        #endregion
    }
}
