using PrireNor.Interop.Rpa.UiPath.Models;
using Prirenor.Commons.Clients.RPA.UiPath;
using PrireNor.PAL;
using System;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// Delegate RpaResponseMonitorJobCompleted
    /// </summary>
    /// <param name="response">The response.</param>
    /// <param name="scope">The scope.</param>
    /// <param name="appEntityGuid">The application entity unify id.</param>
    /// <param name="idProcessInstance"></param>
    /// <param name="idWorkItem">The identifier work item.</param>
    internal delegate void RpaResponseMonitorJobCompleted(Job response, IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, Int64 idWorkItem, UiPathServiceInstance uipathService);
}
