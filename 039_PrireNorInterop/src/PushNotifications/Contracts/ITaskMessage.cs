using System;
using System.Collections.Generic;

namespace PrireNor.Interop.PushNotifications.Contracts
{
    /// <summary>
    /// Represents a task message sent through prirenor notifications service
    /// </summary>
    public interface ITaskMessage
    {
        /// <summary>
        /// Gets the task wwork item identifier.
        /// </summary>
        /// <value>The task wwork item identifier.</value>
        long WorkItemId { get; }

        /// <summary>
        /// Gets the task name.
        /// </summary>
        /// <value>The task name.</value>
        string Message { get; }

        /// <summary>
        /// Gets the recipients.
        /// </summary>
        /// <value>The recipients.</value>
        IReadOnlyList<Guid> Users { get; }

        /// <summary>
        /// Payload sent with the message. Because IPayload has CloneFor, it can be copied for each
        /// entry in Users.
        /// </summary>
        IPayload Payload { get; }
    }
}
