/*
 * De-allocation payload that carries nothing beyond the base type and work item id; CloneFor only
 * rebinds it to another user.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using System;
    using Contracts;

    internal class DeAllocationPayload : Payload, IDeAllocationPayload
    {
        public override IPayload CloneFor(Guid user)
        {
            return new DeAllocationPayload(this, user);
        }

        public DeAllocationPayload(long workItemId) : base(ENotificationType.DeAllocation, workItemId)
        {
        }

        private DeAllocationPayload(IDeAllocationPayload payload, Guid user) : base(payload, user)
        {
        }
    }
}
