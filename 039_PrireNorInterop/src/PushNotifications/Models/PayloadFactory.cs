/*
 * Lets other assemblies create the internal allocation and de-allocation payloads through their
 * public interfaces. User is left as Guid.Empty.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using Contracts;

    public static class PayloadFactory
    {
        public static IAllocationPayload CreateAllocation(long workItemId, int caseId, string caseNumber, IResourceValue taskName)
        {
            return new AllocationPayload(workItemId, caseId, caseNumber, taskName);
        }

        public static IDeAllocationPayload CreateDeAllocation(long workItemId)
        {
            return new DeAllocationPayload(workItemId);
        }
    }
}
