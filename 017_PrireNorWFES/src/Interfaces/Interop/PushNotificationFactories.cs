using System;
using System.Collections.Generic;
using PrireNor.Interop.PushNotifications.Contracts;

namespace PrireNor.Web.Interfaces.Interop.PushNotifications
{
    // The injectable forms of 039's static MessageFactory/PayloadFactory/ResourceFactory
    // (PrireNor.Interop.PushNotifications.Models), as AssignationManager takes them. Declared in 017
    // because 094, whose namespace this is, cannot name 039's contracts (039 references 094).

    /// <summary>Builds the task name resource of a push message.</summary>
    public interface IResourceFactory
    {
        IResourceValue Create(Guid resourceGuid, string defaultValue);
    }

    /// <summary>Builds the payload of a push message.</summary>
    public interface IPayloadFactory
    {
        IAllocationPayload CreateAllocation(long workItemId, int caseId, string caseNumber, IResourceValue taskName);
    }

    /// <summary>Builds the push message of a task assigned to users.</summary>
    public interface IMessageFactory
    {
        ITaskMessage CreateAllocation(long workItemId, IAllocationPayload payload, List<Guid> users);
    }
}
