/*
 * Reads the process properties attached to a process version through the catalog services
 * inherited from ServiceBase.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Metadata;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ProcessPropertiesService : ServiceBase<ProcessProperties>, IProcessPropertiesService
    {
        public ProcessPropertiesService(ICatalogServices catalogServices) : base(catalogServices)
        {
        }

        /// <summary>
        /// Method <c>GetProcessProperties</c> Gets process properties given the ID of the process version.
        /// </summary>
        /// <param name="worflowVersionId">ID of the process version</param>
        public ProcessProperties GetProcessProperties(Guid worflowVersionId)
        {
            ProcessProperties processProperties = null;
            // Lists the properties stored under the version; only the first entry is used, loaded
            // again by its Id, and that loaded object is returned.
            List<ProcessProperties> processPropertiesListOfWorkflowVersion = _metadataServices.LoadByParentId<ProcessProperties>(worflowVersionId);
            // With no entries the method returns null rather than throwing.
            if (processPropertiesListOfWorkflowVersion.Count > 0)
            {
                processProperties = _metadataServices.Load<ProcessProperties>(processPropertiesListOfWorkflowVersion[0].Id);
            }
            return processProperties;
        }
    }
}
