/*
 * Exposes save, read-by-activity and delete of assignation preconditions by forwarding each call
 * to one AssignationRuleCatalog built over the injected catalog client; because the facade is
 * registered as a singleton, that single catalog instance serves every caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Catalog.Interfaces;
using Prirenor.MD.BusinessEntities.Assignations;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Assignations
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    [ExcludeFromCodeCoverage]
    internal class AssignationsFacade : IAssignationsFacade
    {
        /// <summary>
        /// Created once in the constructor and never replaced; all three operations go through it.
        /// </summary>
        private AssignationRuleCatalog _assignationRuleCatalog;

        public AssignationsFacade(ICatalogQLClientServices catalogService)
        {
            _assignationRuleCatalog = new AssignationRuleCatalog(catalogService);
        }

        public void Save(AssignationPrecondition assignationPrecondition)
        {
            _assignationRuleCatalog.Save(assignationPrecondition);
        }

        public List<AssignationPrecondition> Get(Guid guidActivity)
        {
            return _assignationRuleCatalog.ReadAssignmentsCatalog(guidActivity);
        }

        public void Delete(Guid guidAssignment)
        {
            _assignationRuleCatalog.Delete(guidAssignment);
        }
    }
}
