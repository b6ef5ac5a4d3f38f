/*
 * Maps a cancellation type to a new service built from the given configuration, covering Manual,
 * Timer and Mixed; any other value throws, with the enum name in the message.
 */
using System;

namespace Prirenor.Archiving.Notifications
{

    public class CancelNotificationFactory : ICancelNotificationFactory
    {
        #region ICancelNotificationFactory

        public ICancelNotificationService GetNotificationService(CancelNotificationType type, CancelNotificationConfiguration configuration)
        {
            switch (type)
            {
                case CancelNotificationType.Manual:
                    return new ManualNotificationService(configuration);
                case CancelNotificationType.Timer:
                    return new TimerNotificationService(configuration);
                case CancelNotificationType.Mixed:
                    return new MixedNotificationService(configuration);

                default:
                    // Enum.GetName returns null for a value that has no name, which leaves the
                    // message ending right after "Type not supported".
                    throw new System.Exception(String.Format("Type not supported {0}", System.Enum.GetName(typeof(CancelNotificationType), type)));
            }
        }
        #endregion
    }
}
