using Prirenor.Metadata.RPA.UiPath;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.Rpa.UiPath.Cache
{
    /// <summary>
    /// Cache lookups for RPA process instances, processes and connections. Instances can be fetched
    /// one at a time by instance Guid or as a list for a task Guid.
    /// </summary>
    public interface IUiPathCacheManager
    {
        /// <summary>
        /// Gets UiPathProcessInstance instance if exist.
        /// </summary>
        /// <param name="taskGuid">The task global unique key.</param>
        /// <returns></returns>
        List<RpaUiPathProcessInstance> GetUIPathProcessInstancesByTask(Guid taskGuid);

        /// <summary>
        /// Gets UiPathProcessInstance instance if exist.
        /// </summary>
        /// <param name="rpaInstanceId">The RPA Instance global unique key.</param>
        /// <returns></returns>
        RpaUiPathProcessInstance GetUiPathProcessInstance(Guid rpaInstanceId);

        /// <summary>
        /// Gets UiPathProcess instance if exist.
        /// </summary>
        /// <param name="rpaProcessId">The RPA Process global unique key.</param>
        /// <returns></returns>
        RpaUiPathProcess GetUiPathProcess(Guid rpaProcessId);

        /// <summary>
        /// Gets UiPathConnection instance if exist.
        /// </summary>
        /// <param name="rpaConnectionId">The RPA connection global unique key.</param>
        /// <returns></returns>
        RpaConnection GetUiPathConnection(Guid rpaConnectionId);
    }
}
