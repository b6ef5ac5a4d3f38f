/*
 * Sends task allocation and deallocation push notifications through the notification services
 * client, one request per user in the task message. On a background task, each public method
 * filters by feature flag, task type and, for deallocation, work item state. It then calls the
 * message factory and builds a per-user request addressed by a tag expression. Failures are always
 * logged; successes are logged only with tracing on.
 */
using PrireNor.Defs;
using PrireNor.Interop.PushNotifications.Contracts;
using Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;
using NotificationServicesClient.Enums;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CSharpFunctionalExtensions;
using PrireNor.Configuration.Features;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.PushNotifications.Implementations
{
    internal class NotificationManager : INotificationManager
    {
        /// <summary>
        /// Any task type outside this list is ignored by both send methods.
        /// </summary>
        static readonly IReadOnlyList<ETaskType> NOTIFIABLE_TASK_TYPES = new List<ETaskType>
            {
                ETaskType.UserInteraction,
                ETaskType.ManualTask
            }.AsReadOnly();

        /// <summary>
        /// Deallocation is notified only while the work item is in one of these states.
        /// </summary>
        static readonly IReadOnlyList<EWorkItemState> NOTIFIABLE_WORKITEM_STATES = new List<EWorkItemState>
            {
                EWorkItemState.Assigned,
                EWorkItemState.Active
            }.AsReadOnly();

        readonly INotificationServicesClientProvider _notificationServicesClientProvider;
        readonly IPushNotifications _feature;

        // Using lazy loading to avoid problems with the DI Container
        readonly Lazy<IEventLogService> _eventLog;

        internal NotificationManager(IPushNotifications feature,
            INotificationServicesClientProvider notificationServicesClientProvider)
        {
            _feature = feature;
            _notificationServicesClientProvider = notificationServicesClientProvider;
            _eventLog = new Lazy<IEventLogService>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service);
            
        }

        public void SendTaskAllocation(ETaskType t, Func<ITaskMessage> ms)
        {
            Task.Run(() =>
            {
                // The check runs inside the task, so the flag is read at execution time. The
                // message factory is called only when the check passes, and exceptions here never
                // reach the caller.
                if (_feature.IsEnabled && NOTIFIABLE_TASK_TYPES.Contains(t))
                {
                    var message = ms();
                    foreach (var user in message.Users)
                        SendMessage(CreateMessage(message, user));
                }
            });
        }

        public void SendTaskDeAllocation(ETaskType t, EWorkItemState s, Func<ITaskMessage> ms)
        {
            Task.Run(() =>
            {
                if (_feature.IsEnabled && NOTIFIABLE_TASK_TYPES.Contains(t) && NOTIFIABLE_WORKITEM_STATES.Contains(s))
                {
                    var message = ms();
                    foreach (var user in message.Users)
                        SendMessage(CreateMessage(message, user));
                }
            });
        }

        Result<RequestNotification> CreateMessage(ITaskMessage am, Guid u)
        {
            // The payload's CloneFor result for this user is serialized to JSON as the request
            // payload, and each request gets a new GUID.
            var payloadData = JsonConvert.SerializeObject(am.Payload.CloneFor(u));
            return RequestNotification.Define(am.Message, payloadData, Guid.NewGuid(),
                CreateTagExpression(u));
        }

        void SendMessage(Result<RequestNotification> message)
        {
            // A failed Define result is logged with its error and nothing is sent; reading Value
            // on it would throw.
            if (message.IsSuccess)
            {
                var result = _notificationServicesClientProvider.Notifications.Create(message.Value);

                // Request details go into the log text only when tracing is on; otherwise a
                // failure log carries just the response error.
                string messageToLog = _feature.IsTracingEnabled
                    ? "\n\nRequest:\n" +
                      $"Message: {message.Value.AlertMessage}\n" +
                      $"Payload: {message.Value.Payload}"
                    : string.Empty;

                if (result.IsSuccess)
                {
                    if (_feature.IsTracingEnabled)
                        _eventLog.Value.WriteInformationInEventLog("PrireNor", $"Notification sent:{messageToLog}\n\n" +
                            $"Response:\n{JsonConvert.SerializeObject(result.Value)}");
                }
                else
                {
                    _eventLog.Value.WriteErrorInEventLog($"Notification sent:{messageToLog}\n" +
                            $"\nResponse:\n{result.Error}");
                }
            }
            else
            {
                _eventLog.Value.WriteErrorInEventLog($"Error trying to create notification message:\n{message.Error}");
            }
        }

        private string CreateTagExpression(Guid user)
        {
            // Targets devices carrying both tags. RegistrationManager.CreateTags registers devices
            // with the same client value and the user GUID, so client C and user G give "C && G".
            return $"{_feature.Client} && {user.ToString()}";
        }
    }
}
