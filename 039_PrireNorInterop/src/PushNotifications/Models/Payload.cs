/*
 * Base class for push payloads. The type and work item id are fixed at construction, and User is
 * set by the copy constructor when CloneFor binds a payload to one recipient.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using System;
    using Contracts;

    internal abstract class Payload : IPayload
    {
        public ENotificationType Type { get; }
        public long WorkItemId { get; }
        public Guid User { get; set; }

        protected Payload(ENotificationType type, long workItemId)
        {
            Type = type;
            WorkItemId = workItemId;
        }

        protected Payload(IPayload payload, Guid user)
        {
            Type = payload.Type;
            WorkItemId = payload.WorkItemId;
            User = user;
        }

        public abstract IPayload CloneFor(Guid user);
    }
}
