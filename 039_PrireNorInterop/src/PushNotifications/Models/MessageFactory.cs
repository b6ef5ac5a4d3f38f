/*
 * Builds push-notification task messages. Allocation messages carry the localized title text and
 * the recipients' Guids, and de-allocation messages carry "*" as their text. Overloads that take
 * user ids resolve them through a provider supplied by the caller, then keep only users with
 * NotifByMessenger set. Overloads that take Guids use the list as given.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.Defs.AppDomains.Interfaces;
    using Prirenor.Injection;
    using Contracts;
    using Organization;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    public static class MessageFactory
    {
        private const string LN = "en";
        private const string ALLOCATION_RESOURCE = "workportal-push-notification-title";
        private const string ALLOCATION_DEFAULT = "New task available";
        /// <summary>
        /// Resolved once, in English, when the class is initialized. If the catalog call throws,
        /// every use of this class then throws TypeInitializationException.
        /// </summary>
        private static readonly string ALLOCATION_VALUE = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(LN, ALLOCATION_RESOURCE, ALLOCATION_DEFAULT);
        private static readonly string DE_ALLOCATION_VALUE = "*";

        public static ITaskMessage CreateAllocation(long workItemId, IAllocationPayload payload, int userId, Func<int, CUser> userProvider)
        {
            // Wraps the single user in a one-item read-only list so the CUser overload can apply
            // the messenger filter.
            var users = new List<CUser> { userProvider(userId) }.AsReadOnly();
            return CreateAllocation(workItemId, payload, users);
        }

        public static ITaskMessage CreateAllocation(long workItemId, IAllocationPayload payload, List<int> usersById, Func<List<int>, List<CUser>> userProvider)
        {
            var users = userProvider(usersById);
            return CreateAllocation(workItemId, payload, users);
        }

        public static ITaskMessage CreateAllocation(long workItemId, IAllocationPayload payload, IReadOnlyList<CUser> users)
        {
            // For example, three users of whom only one has NotifByMessenger set give a one-Guid
            // list. If none have it set, the message is still built, with no recipients.
            var ids = users.Where(u => u.NotifByMessenger).Select(u => u.UserGuid).ToList();
            // workItemId is stored as given and is never compared with payload.WorkItemId.
            return new TaskMessage(workItemId, ALLOCATION_VALUE, payload, ids);
        }

        /// <summary>
        /// Recipients by their guids, taken as given (017's assignation manager has already kept
        /// the users notified by messenger).
        /// </summary>
        public static ITaskMessage CreateAllocation(long workItemId, IAllocationPayload payload, IReadOnlyList<Guid> users)
        {
            return new TaskMessage(workItemId, ALLOCATION_VALUE, payload, users);
        }

        public static ITaskMessage CreateDeAllocation(long workItemId, IDeAllocationPayload payload, IReadOnlyList<Guid> users)
        {
            return new TaskMessage(workItemId, DE_ALLOCATION_VALUE, payload, users);
        }
    }
}
