/*
 * Declares a factory that builds a cancel notification service from a type and a configuration.
 */
namespace Prirenor.Archiving.Notifications
{
    public interface ICancelNotificationFactory
    {
        ICancelNotificationService GetNotificationService(
            CancelNotificationType type,
            CancelNotificationConfiguration configuration);
    }
}
