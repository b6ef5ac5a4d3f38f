/*
 * Defines the kinds of cancel notification and their interval setting in seconds.
 */
namespace Prirenor.Archiving.Notifications
{
    public enum CancelNotificationType
    {
        Manual = 1,
        Timer = 2,
        /// <summary>
        /// The value 3 equals Manual (1) OR Timer (2), although the enum carries no Flags
        /// attribute.
        /// </summary>
        Mixed = 3
    }

    public struct CancelNotificationConfiguration
    {
        public int IntervalInSecs;
    }
}
