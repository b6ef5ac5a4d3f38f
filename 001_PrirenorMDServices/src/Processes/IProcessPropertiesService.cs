/*
 * Adds to the inherited CRUD contract a lookup of process properties by workflow-version GUID.
 */
#region

using System;

#endregion

namespace Prirenor.MD.Services.Processes
{
    public interface IProcessPropertiesService : ICrudServices<BusinessEntities.Processes.ProcessProperties>
    {
        Prirenor.MD.BusinessEntities.Processes.ProcessProperties GetProcessProperties(Guid worflowVersionId);
    }
}
