/*
 * Lets older code reach the business facades without injection. The static Creator property asks
 * the global service locator for the registered IBussinesFacadeHandlersProvider. It then casts the
 * provider's Creator to the concrete BussinesFacadeHandlersCreator, which exposes the facades as
 * internal properties. Both the provider and the creator are registered as singletons, so every
 * caller shares one set of facades.
 */
using PrireNor.Web.Interfaces.Rest.BackwardCompatibility;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.Web.Services.Rest.QueryHandler.Facade;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.Base
{
    static class BussinesFacadeHandlersManager
    {
        /// <summary>
        /// The explicit cast throws InvalidCastException if the provider holds some other
        /// IBussinesFacadeHandlersCreator implementation.
        /// </summary>
        internal static BussinesFacadeHandlersCreator Creator
        {
            get
            {
                return (BussinesFacadeHandlersCreator)ServiceLocator.GlobalLazyComponentForLegacyCode<IBussinesFacadeHandlersProvider>.Service.Creator;
            }
        }
    }

    //### BUSINESS FACADE PROVIDER FOR BACKWARD COMPATIBILITY.
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class BussinesFacadeHandlersCreator : IBussinesFacadeHandlersCreator
    {
        /// <summary>
        /// Each facade property has a private setter and is assigned once, in the constructor.
        /// </summary>
        internal IProcessesHandlerFacade ProcessesHandlerFacade { get; private set; }
        /// <summary>
        /// Resolved by the constructor through the global service locator.
        /// </summary>
        internal ICaseHandlerFacade CaseHandlerFacade { get; private set; }
        internal IQueryHandlerFacade QueryHandlerFacade { get; private set; }
        internal SmartFoldersHandler.Facade.ISmartFoldersHandlerFacade SmartFoldersHandlerFacade { get; private set; }
        internal QueryHandler.Util.ICasesAssembler CasesAssembler { get; private set; }

        /// <summary>
        /// Four dependencies come in as constructor arguments from the container. The case handler
        /// facade is the one value taken from the locator instead.
        /// </summary>
        public BussinesFacadeHandlersCreator(IProcessesHandlerFacade processesHandlerFacade, IQueryHandlerFacade queryHandlerFacade, SmartFoldersHandler.Facade.ISmartFoldersHandlerFacade smartFoldersHandlerFacade, QueryHandler.Util.ICasesAssembler casesAssembler)
        {
            ProcessesHandlerFacade = processesHandlerFacade;
            CaseHandlerFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseHandlerFacade>.Service;
            QueryHandlerFacade = queryHandlerFacade;
            SmartFoldersHandlerFacade = smartFoldersHandlerFacade;
            CasesAssembler = casesAssembler;
        }
    }
}
