/*
 * Answers home-page requests about the current user's favourite cases. Both methods build a
 * CaseQueryDefinition filtered on the user's favourites and on state Running, then run it through
 * IQueryFacade against the CASES class in the current culture. FavoritesCount returns only the
 * result count. MyFavorites pages the resulting DataSet with ProcessUtil and shapes it into a
 * DataResponse through HandlerVOAssembler, which shares the same ProcessUtil instance.
 */
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.HomeHandler.Utils;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.HomeHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class HomeHandlerFacade : IHomeHandlerFacade
    {
        // Attributes
        private readonly IProcessesHandlerFacade _processesHandler;
        private readonly IQueryFacade _queryFacade;
        private readonly ProcessUtil _util;

        public HomeHandlerFacade(IProcessesHandlerFacade processesHandlerFacade, IQueryFacade queryFacade)
        {
            _processesHandler = processesHandlerFacade;
            _queryFacade = queryFacade;
            _util = new ProcessUtil();
        }

        /// <summary>
        /// Request results in json format
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <returns>int.</returns>
        public int FavoritesCount(ICredential credential)
        {
            CaseQueryDefinition queryDefinition = new CaseQueryDefinition();

            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_UserFavorites, credential.UserId);
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "Running");

            var queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, credential, CultureInformation.CurrentCulture());

            return queryResults.Count;
        }

        public DataResponse MyFavorites(ICredential credential, int page, int pageSize)
        {
            CaseQueryDefinition queryDefinition = new CaseQueryDefinition();

            // Page and size also go into the query configuration, and the Count and MaxPages
            // returned by the query are copied to the response below.
            queryDefinition.Configuration.PageSize = pageSize;
            queryDefinition.Configuration.Page = page;

            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_UserFavorites, credential.UserId);
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "Running");

            var queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, credential, CultureInformation.CurrentCulture());

            // A page size of zero or less skips in-memory paging and keeps every returned row;
            // page 2 with size 10 keeps case rows 10 to 19.
            if (pageSize > 0)
            {
                queryResults.Data = _util.GetPage(queryResults.Data, pageSize, page);
            }

            var vHA = new HandlerVOAssembler(_util);
            var response = vHA.ProcessResult(queryResults.Data);

            //Set globals fecth
            response.CurrentPage = page;
            // Totals come from the query result rather than the paged DataSet, so they describe
            // the whole favourites list while Rows hold one page.
            response.TotalPages = queryResults.MaxPages;
            response.TotalRecords = queryResults.Count;

            return response;
        }
    }
}
