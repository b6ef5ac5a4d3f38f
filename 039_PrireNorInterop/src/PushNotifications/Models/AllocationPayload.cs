/*
 * Allocation payload that adds a case id, a case number and a localized task name to the base type
 * and work item id.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using System;
    using Contracts;

    internal class AllocationPayload : Payload, IAllocationPayload
    {
        public int CaseId { get; }
        public string CaseNumber { get; }
        public IResourceValue TaskName { get; }

        /// <summary>
        /// Returns a new instance bound to the given user and leaves this one unchanged. The
        /// TaskName object is shared, not copied.
        /// </summary>
        public override IPayload CloneFor(Guid user)
        {
            return new AllocationPayload(this, user);
        }

        public AllocationPayload(long workItemId, int caseId, string caseNumber, IResourceValue taskName) :
            base(ENotificationType.Allocation, workItemId)
        {
            CaseId = caseId;
            CaseNumber = caseNumber;
            TaskName = taskName;
        }

        private AllocationPayload(IAllocationPayload payload, Guid user) : base(payload, user)
        {
            CaseId = payload.CaseId;
            CaseNumber = payload.CaseNumber;
            TaskName = payload.TaskName;
        }
    }
}
