/*
 * Builds an EntityQueryDefinition for a search form whose metadata is held in the page cache under
 * SearchForm. Request values use p_-prefixed names. The form's default filter is resolved against
 * a scope. That scope comes either from the work item named by the metadata's case and work-item
 * ids, or from the parent page's context. The resolved filter becomes the definition's extra WHERE
 * clause, and the form's output columns and p_sort order are added after paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.WFES;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Facade;
using PrireNor.UI.Analysis;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.BL.User;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.Web.Services.Rest.Base.Util;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    class SearchFormEntityQueryDefinitionBuilder : QueryDefinitionBuilder
    {
        #region Properties

        /// <summary>
        /// Source of the SearchForm metadata, which each step reads again, and of the parent page
        /// context used for the scope.
        /// </summary>
        private PageCache _pageCache;
        /// <summary>
        /// Stays null when p_maxRowsAllowed is absent, and is copied to the definition unchanged.
        /// </summary>
        private int? _maxRowsAllowed;
        private CUser _user;
        private bool _cachedSearch;
        public bool CachedSearch
        {
            get { return _cachedSearch; }
            set { _cachedSearch = value; }
        }

        #endregion

        /// <summary>
        /// The base gets a null credential; the supplied user's credential is used to load the work
        /// item instead.
        /// </summary>
        internal SearchFormEntityQueryDefinitionBuilder(HttpContext context, PageCache pageCache, CUser user)
            : base(context, null)
        {
            _pageCache = pageCache;
            _user = user;
        }

        /// <summary>
        /// The base is not called, so the filter comes from p_searchCriteria and _outputxpath is
        /// never set, which leaves FillDynamicOutputColumns with nothing to add.
        /// </summary>
        internal override void ExtractDefinitionData()
        {
            _page = _builderHelper.GetHttpValue("p_page", false, 1).Value;
            _pageSize = _builderHelper.GetHttpValue("p_pageSize", false, 10).Value; 
            _cachedSearch = _builderHelper.GetHttpValue("p_cachedSearch", false, false).Value;
            // Nullable value expected, but anyway, if there is any extra parameter, it is ignored
            if (_builderHelper.GetHttpValue("p_maxRowsAllowed", false) != null)
            {
                _maxRowsAllowed = (int?)Convert.ToInt32(_builderHelper.GetHttpValue("p_maxRowsAllowed", false));
            }
            _dynamicFilter = _builderHelper.GetHttpValue("p_searchCriteria", false, string.Empty);
        }


        /// <summary>
        /// Builds the standard parameters list
        /// </summary>
        internal override void BuildStandardParameters()
        {
            _standardParameters = new List<string>();
            _standardParameters.Add("h_action".ToUpper());
            _standardParameters.Add("page".ToUpper());
            _standardParameters.Add("pag".ToUpper());
            _standardParameters.Add("pageSize".ToUpper());
            _standardParameters.Add("h_PageSize".ToUpper());
        }

        /// <summary>
        /// Building this objects
        /// </summary>
        internal override void BuildQueryDefinition()
        {
            // No definition is created when the page cache has no SearchForm metadata; otherwise
            // the entity guid from the metadata is resolved to its numeric id.
            var searchFormMetadata = _pageCache.GetContextValue("SearchForm") as SearchFormMetadata;
            if (searchFormMetadata != null)
            {
                var idEntity = CEntityManager.GetEntityIdFromGuid(new Guid(searchFormMetadata.IdEntity));
                _queryDefinition = new EntityQueryDefinition(idEntity);
            }
        }

        /// <summary>
        /// Sets Search Form data
        /// </summary>
        internal override void FillQueryDefinitionModel()
        {
            base.FillQueryDefinitionModel();

            // Read straight from the request; when present it is used instead of the container
            // xpath below.
            string xpathContext = _context.Request["h_xpathContext"];

            IScopeable objScopeable = null;
            string defaultFilter = null, XPathContainer = null;

            var searchFormMetadata = _pageCache.GetContextValue("SearchForm") as SearchFormMetadata;

            // The work-item path needs all three: metadata, a case id and a work-item id.
            if (searchFormMetadata != null && searchFormMetadata.IdCase.HasValue && searchFormMetadata.IdWorkItem.HasValue)
            {
                CWorkItem workItem = WFEFacade.GetInstance().GetWorkItem(_user.Credential, searchFormMetadata.IdCase.Value, searchFormMetadata.IdWorkItem.Value);

                // The credential, if any, plus the work item and its process are pushed onto the
                // operation cache before the scope is built from them.
                if (_user.Credential != null)
                    CCacheManager.OperationCache.PushState("CURRENT_CREDENTIAL", _user.Credential);

                CCacheManager.OperationCache.PushState("CURRENT_WORKITEM", workItem);
                CCacheManager.OperationCache.PushState("CURRENT_PROCESS", workItem.Process);

                objScopeable = WFES.ProcessEngine.PlanBoard.ScopeableFactory.GetScopeable(workItem.Process, workItem);
                defaultFilter = searchFormMetadata.DefaultFilter;
                XPathContainer = searchFormMetadata.XPathContainer;
            }
            else
            {
                //RelationEntities
                var parentPageCache = _pageCache.ParentPageCache;
                // With no parent page the scope stays null. Otherwise it is the entity scope of an
                // EntityResponseContext, or else the context's current scope.
                if (parentPageCache != null)
                {
                    var context = parentPageCache.Context;
                    var entityResponseContext = context as EntityResponseContext;
                    if (entityResponseContext != null)
                    {
                        objScopeable = entityResponseContext.Scope;
                    }
                    else
                    {
                        objScopeable = context.ScopeContext.CurrentScope;
                    }
                }

                //Apply filter, and xpath
                if (searchFormMetadata != null)
                {
                    // Both paths take the default filter and container from the metadata when it
                    // exists.
                    defaultFilter = searchFormMetadata.DefaultFilter;
                    XPathContainer = searchFormMetadata.XPathContainer;
                }
            }

            // A null default filter leaves AdditionalWhereClause unset.
            if (defaultFilter != null)
            {
                string xpathContainer = string.Empty;
                // If xpathContext is not present use the container xpath
                if (string.IsNullOrEmpty(xpathContext))
                {
                    // Example: with no h_xpathContext and container c, c is joined to an empty
                    // context; with h_xpathContext x, x is joined to an empty container.
                    xpathContainer = XPathContainer;
                }

                // Concat xpaths removing duplicated segments
                string xpath = XPathUtil.ConcatXPath(xpathContext, xpathContainer);

                // CEMUtil.replaceFilter rewrites the filter with the scope and joined xpath.
                // Double quotes are then turned into single quotes before the result is stored.
                // The cast holds because BuildQueryDefinition only creates EntityQueryDefinition.
                defaultFilter = CEMUtil.replaceFilter(defaultFilter, objScopeable, xpath);
                if (defaultFilter.Contains("\""))
                {
                    defaultFilter = defaultFilter.Replace("\"", "\'");
                }
                ((EntityQueryDefinition)_queryDefinition).AdditionalWhereClause = defaultFilter;
            }

            _queryDefinition.MaxRowsAllowed = _maxRowsAllowed;

            // The director's SetSortColumns runs after this method, so a p_sort column is added
            // before any order-parameter column.
            AddSearchFormResultColumns();

            AddSearchFormOrder();
        }

        /// <summary>
        /// Sets the Search Form result columns
        /// </summary>
        private void AddSearchFormResultColumns()
        {
            // id is always added first, followed by the metadata's output xpaths in their stored
            // order.
            _queryDefinition.AddOutputXPaths("id");

            // Other columns from Search Form
            var searchFormMetadata = _pageCache.GetContextValue("SearchForm") as SearchFormMetadata;
            if (searchFormMetadata != null)
            {
                foreach (var outputXpath in searchFormMetadata.OutputXPaths)
                {
                    _queryDefinition.AddOutputXPaths(outputXpath);
                }
            }
        }

        /// <summary>
        /// Add the Search Form Order columns
        /// </summary>
        private void AddSearchFormOrder()
        {
            string sort = _builderHelper.GetHttpValue("p_sort", false, string.Empty);
            if (!string.IsNullOrEmpty(sort.Trim()))
            {
                var parameters = sort.Split(' ');
                // p_sort is split on single spaces into a column and an optional direction. "name
                // desc" passes false, while "name" or "name ASC" passes true, because the
                // comparison ignores case.
                _queryDefinition.AddSortByColumn(parameters[0], parameters.Length < 2 ? true : parameters[1].Equals("asc", StringComparison.CurrentCultureIgnoreCase));
            }
        }
    }
}
