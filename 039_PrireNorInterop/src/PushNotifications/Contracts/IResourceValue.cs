/*
 * Localizable text, a default value plus read-only values keyed by string.
 */
using System.Collections.Generic;

namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IResourceValue
    {
        string DefaultValue { get; }

        IReadOnlyDictionary<string, string> LocalizedValues { get; }
    }
}
