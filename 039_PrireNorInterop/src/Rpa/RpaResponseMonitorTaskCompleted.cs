using PrireNor.Interop.Rpa.UiPath.Models;
using Prirenor.Commons.Clients.RPA.UiPath;
using PrireNor.PAL;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// Delegate RpaResponseMonitorTaskCompleted
    /// </summary>
    /// <param name="response">The response.</param>
    /// <param name="scope">The scope.</param>
    /// <param name="appEntityGuid">The application entity unify id.</param>
    /// <param name="idProcessInstance"></param>
    /// <param name="idWorkItem">The identifier work item.</param>
    /// <param name="queueItemId">The identifier queueItem task</param>
    internal delegate void RpaResponseMonitorTaskCompleted(QueueItemResponse<Dictionary<string, object>> response, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, Int64 idWorkItem, string queueItemId, UiPathServiceInstance uipathService);
}
