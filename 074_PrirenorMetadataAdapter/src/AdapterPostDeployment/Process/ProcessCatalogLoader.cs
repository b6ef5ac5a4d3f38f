/*
 * Selects, in their original order, the catalog entries whose type is one of eleven
 * process-related object types, giving an empty list when none match.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Process
{
    /// <summary>
    /// Registered as the default implementation of its interface with an instance-per-dependency
    /// lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class ProcessCatalogLoader : IProcessCatalogLoader
    {
        /// <summary>
        /// Load the process catalog objects.
        /// </summary>
        /// <param name="catalog">catalog</param>
        /// <returns>Catalog Object List.</returns>
        public List<CatalogObject> LoadCatalogObjects(MD.Deployment.Catalog catalog)
        {
            var processObjectsTypes = new List<Objects>()
            {
                Objects.WfClass,
                Objects.Process,
                Objects.FunctionalAreaPosition,
                Objects.FunctionalArea,
                Objects.Transition,
                Objects.Role,
                Objects.TASK_GATEWAY,
                Objects.Activity,
                Objects.Position,
                Objects.DELIVERABLE,
                Objects.CASE_DESKTOP
            };

            // The result is a new list, so callers may change it without changing catalog.Objects.
            return catalog.Objects.Where(c => processObjectsTypes.Contains(c.Type)).ToList();
        }
    }
}
