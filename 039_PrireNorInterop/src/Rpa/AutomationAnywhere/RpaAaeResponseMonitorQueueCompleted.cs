using Prirenor.Commons.Clients.RPA.AAE.Model;
using PrireNor.PAL;
using System;

namespace PrireNor.Interop.Rpa.AutomationAnywhere
{
    /// <summary>
    /// Delegate RpaAaeResponseMonitorQueueCompleted
    /// </summary>
    /// <param name="response">The response.</param>
    /// <param name="scope">The scope.</param>
    /// <param name="appEntityGuid">The application entity unify id.</param>
    /// <param name="idProcessInstance"></param>
    /// <param name="idWorkItem">The identifier work item.</param>
    internal delegate void RpaAaeResponseMonitorQueueCompleted(QueueWorkItem response, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, Int64 idWorkItem);
}
