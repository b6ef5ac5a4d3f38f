/*
 * Reads the notification settings once, in the constructor, and keeps the derived values in
 * get-only properties, so the singleton never reads them again.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using ISettingsFactory = Prirenor.Settings.ISettingsReader;

namespace PrireNor.Configuration.Features
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class PushNotifications : IPushNotifications
    {
        private const string URI = "NotificationServicesUri";
        private const string CLIENT = "NotificationServiceClient";
        private const string SECRET = "NotificationServiceSecret";
        private const string TRACE = "NotificationServiceTrace";

        public PushNotifications(ISettingsFactory prirenorSettings)
        {
            // Enabled only when the URI, client and secret settings are all non-blank; the secret
            // is checked but never stored.
            IsEnabled = (!string.IsNullOrWhiteSpace(prirenorSettings.GetSetting(URI))
                         && !string.IsNullOrWhiteSpace(prirenorSettings.GetSetting(CLIENT))
                         && !string.IsNullOrWhiteSpace(prirenorSettings.GetSetting(SECRET)));
            Client =  prirenorSettings.GetSetting(CLIENT);
            bool isParsed;
            // bool.TryParse accepts "true" in any case, so "True" enables tracing when IsEnabled
            // is set. A missing value, "yes" or "1" leaves it false.
            IsTracingEnabled = IsEnabled
                               && bool.TryParse(prirenorSettings.GetSetting(TRACE), out isParsed)
                               && isParsed;
            // Only the enabled flag is published in Properties.
            Properties = new Dictionary<string, object>
            {
                { "enabled", IsEnabled }
            };
        }
        public bool IsEnabled { get; }
        public string Client { get; }
        public bool IsTracingEnabled { get; }

        public IReadOnlyDictionary<string, object> Properties { get; }
    }
}
