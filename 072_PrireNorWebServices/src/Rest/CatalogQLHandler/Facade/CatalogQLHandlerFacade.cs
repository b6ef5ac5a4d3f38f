using Prirenor.Catalog.Interfaces;
using Newtonsoft.Json;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.CatalogQLHandler.Facade
{
    /// <summary>
    /// One facade per request, sharing that request's catalog client services.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class CatalogQLHandlerFacade : ICatalogQLHandlerFacade
    {
        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        private ICatalogQLClientServices _catalogQlServices;

        public CatalogQLHandlerFacade(ICatalogQLClientServices catalogQlServices)
        {
            _catalogQlServices = catalogQlServices;
        }

        /// <summary>
        /// Exeutes the query.
        /// </summary>
        /// <returns>Query result</returns>
        public string Query(string jsonQuery)
        {
            // The query JSON goes through unchanged, and the result comes back as JSON text from
            // the client services.
            return _catalogQlServices.QueryJson(jsonQuery);
        }
        /// <summary>
        /// Executes an Change set
        /// </summary>
        /// <param name="jsonChangeSet">changest to execute</param>
        /// <returns>If the execution was correct</returns>
        public bool ExecuteChangeSet(string jsonChangeSet)
        {
            // The two flags passed here are fixed for every change set sent through this handler,
            // so callers cannot choose them. The result says whether execution succeeded.
            return _catalogQlServices.ExecuteChangeSet(jsonChangeSet, false, true);
        }
    }
}
