using Prirenor.Injection.Registration;
using System.Reflection;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Injection module for the query engine
    /// </summary>
    public class QueryEngineModule : IModule
    {
        /// <summary>
        /// Registers the default interface implementations found in this module's namespace
        /// </summary>
        /// <param name="binder"></param>
        public void Configure(IBinder binder)
        {
            var currentType = typeof(QueryEngineModule);
            // Any type in this assembly and namespace marked as a default implementation,
            // QueryEngineAdapter for example, is registered without being listed here.
            binder.RegisterDefaultInterfaceImplementations(currentType.Assembly, currentType.Namespace);
            // The query facade is registered above by its most derived contract (IWorkItemQueryFacade);
            // its callers (072's facades, 031) take it as IQueryFacade.
            binder.RegisterType<IQueryFacade, QueryFacade>(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton);
        }
    }
}
