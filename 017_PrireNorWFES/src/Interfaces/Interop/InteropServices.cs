using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Trace;
using PrireNor.Interop.PushNotifications.Contracts;
using PrireNor.Interop.PushNotifications.Models;
using PrireNor.Web.Interfaces.Interop;
using PrireNor.Web.Interfaces.Interop.Interfaces;
using PrireNor.Web.Interfaces.Interop.PushNotifications;

namespace PrireNor.WFES.Interop
{
    /// <summary>
    /// The tracers of an interface call: the connectors' interface traces of 038.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class InteropSoapTraceFacade : IInteropSoapTraceFacade
    {
        public Tracer Request => TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Request);

        public Tracer Response => TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Response);

        public Tracer RequestTransformed => TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_RequestTransformed);

        public Tracer ResponseTransformed => TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_ResponseTransformed);

        public Tracer RequestMapping => TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_requestMapping);

        public Tracer ResponseMapping => TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_responseMapping);
    }

    /// <summary>
    /// The record of an interface call's failures: 039's InterfaceErrorLogger, which keeps one
    /// record per thread in the trace folder's log.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class InterfaceErrorLoggerService : IInterfaceErrorLogger
    {
        public void InitTrace(int idCase, string taskName, string url, string method) => PrireNor.Interop.InterfaceErrorLogger.InitTrace(idCase, taskName, url, method);

        public void TraceError(Exception ex) => PrireNor.Interop.InterfaceErrorLogger.TraceError(ex);

        public void TraceError(string url, Exception ex) => PrireNor.Interop.InterfaceErrorLogger.TraceError(url, ex);

        public void EndTrace() => PrireNor.Interop.InterfaceErrorLogger.EndTrace();
    }

    /// <summary>The task name resource of a push message: 039's ResourceFactory.</summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PushResourceFactory : IResourceFactory
    {
        public IResourceValue Create(Guid resourceGuid, string defaultValue) => ResourceFactory.Create(resourceGuid, defaultValue);
    }

    /// <summary>The payload of a push message: 039's PayloadFactory.</summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PushPayloadFactory : IPayloadFactory
    {
        public IAllocationPayload CreateAllocation(long workItemId, int caseId, string caseNumber, IResourceValue taskName) => PayloadFactory.CreateAllocation(workItemId, caseId, caseNumber, taskName);
    }

    /// <summary>The push message of a task assigned to users (their guids): 039's MessageFactory.</summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PushMessageFactory : IMessageFactory
    {
        public ITaskMessage CreateAllocation(long workItemId, IAllocationPayload payload, List<Guid> users) => MessageFactory.CreateAllocation(workItemId, payload, users.AsReadOnly());
    }
}
