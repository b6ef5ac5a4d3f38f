/*
 * Allocation payload that adds the case id, case number and a localizable task name.
 */
namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IAllocationPayload : IPayload
    {
        int CaseId { get; }

        string CaseNumber { get; }

        IResourceValue TaskName { get; }
    }
}
