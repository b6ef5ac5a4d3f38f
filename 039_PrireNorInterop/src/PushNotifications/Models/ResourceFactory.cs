/*
 * Builds a display-name resource value by fetching all localized texts stored under the key
 * "{guid}:DisplayName". The fallback passed in is kept as the default text.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using System;
    using PrireNor.Defs.AppDomains.Interfaces;
    using Prirenor.Injection;
    using Contracts;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    public static class ResourceFactory
    {
        public static IResourceValue Create(Guid resourceGuid, string defaultValue)
        {
            var localized = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                .GetAllResources($"{resourceGuid}:DisplayName", defaultValue);

            return new ResourceValue(defaultValue, localized);
        }
    }
}
