/*
 * Immutable pair of a default text and a read-only map of localized texts; the map is kept by
 * reference as passed.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using System.Collections.Generic;
    using Contracts;

    internal class ResourceValue : IResourceValue
    {
        public string DefaultValue { get; }
        public IReadOnlyDictionary<string, string> LocalizedValues { get; }

        public ResourceValue(string defaultValue, IReadOnlyDictionary<string, string> localizedValues)
        {
            DefaultValue = defaultValue;
            LocalizedValues = localizedValues;
        }
    }
}
