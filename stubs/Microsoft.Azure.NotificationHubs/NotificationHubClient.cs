// Stand-in for the Azure Notification Hubs SDK (Microsoft.Azure.NotificationHubs), which the
// registry does not serve. The client checks its connection string and hub name like the SDK;
// it reaches no hub: a send ends in a faulted task saying that the hub is not available.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Azure.NotificationHubs
{
    public class NotificationOutcome
    {
    }

    public class NotificationHubClient
    {
        private NotificationHubClient(string connectionString, string notificationHubPath)
        {
            ConnectionString = connectionString;
            NotificationHubPath = notificationHubPath;
        }

        public string ConnectionString { get; private set; }

        public string NotificationHubPath { get; private set; }

        public static NotificationHubClient CreateClientFromConnectionString(string connectionString, string notificationHubPath)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            if (string.IsNullOrEmpty(notificationHubPath))
            {
                throw new ArgumentNullException(nameof(notificationHubPath));
            }

            return new NotificationHubClient(connectionString, notificationHubPath);
        }

        public Task<NotificationOutcome> SendTemplateNotificationAsync(IDictionary<string, string> properties, string tagExpression)
        {
            return NotAvailable();
        }

        public Task<NotificationOutcome> SendTemplateNotificationAsync(IDictionary<string, string> properties, IEnumerable<string> tags)
        {
            return NotAvailable();
        }

        private static Task<NotificationOutcome> NotAvailable()
        {
            var source = new TaskCompletionSource<NotificationOutcome>();
            source.SetException(new InvalidOperationException("Azure Notification Hubs is not available in this build."));
            return source.Task;
        }
    }
}
