/*
 * Common shape of push payloads, with type, work item and target user; StringEnumConverter writes
 * the type by name, and CloneFor returns a payload for another user.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IPayload
    {
        [JsonConverter(typeof(StringEnumConverter))]
        ENotificationType Type { get; }

        long WorkItemId { get; }

        Guid User { get; }

        IPayload CloneFor(Guid user);
    }
}
