/*
 * Push notification feature settings: derived flags, the client setting and a read-only map of
 * values.
 */
using System.Collections.Generic;

namespace PrireNor.Configuration.Features
{
    public interface IPushNotifications
    {
        bool IsEnabled { get; }
        string Client { get; }
        bool IsTracingEnabled { get; }
        IReadOnlyDictionary<string, object> Properties { get; }
    }
}
