/*
 * Fills a case scope with its process entity. The service locator class gives legacy code access
 * to IProcessEntityInitializer. The singleton implementation asks the injected entity-manager
 * service for the process entity and writes it to the scope at the given xpath.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.PAL;

namespace PrireNor.WFES.Util.WFE
{
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Lazy component to help the legacy code resolving the IProcessEntityInitializer interface
    /// through DI resource
    /// </summary>
    public class ProcessEntityInitializerServiceLocator : GlobalLazyComponentForLegacyCode<IProcessEntityInitializer>
    {
    }

    /// <summary>
    /// Implementation of the IProcessEntityInitializer interface.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ProcessEntityInitializer : IProcessEntityInitializer
    {
        readonly IBACEntityManagerUtilServices _entityManagerUtil;

        public ProcessEntityInitializer(IBACEntityManagerUtilServices entityManagerUtil)
        {
            _entityManagerUtil = entityManagerUtil;
        }

        /// <summary>
        /// Nothing is written when the xpath is null or empty, or when the service returns null for
        /// the id, so the scope keeps any value it already had.
        /// </summary>
        public void CreateProcessEntityInstance(string processEntityXPath, int? processEnttiyId, PrireNor.PAL.IXPathable caseScope)
        {
            if (string.IsNullOrEmpty(processEntityXPath) == false)
            {
                object value = _entityManagerUtil.GetProcessEntity(processEnttiyId);
                if (value != null)
                {
                    caseScope.setXPath(processEntityXPath, value);
                }
            }
        }
    }
}
