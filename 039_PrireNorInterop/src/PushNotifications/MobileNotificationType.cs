/*
 * Kinds of mobile notification: allocation, favorite and case folder.
 */
namespace PrireNor.Interop.PushNotifications
{
    public enum MobileNotificationType
    {
        ALLOCATION,
        FAVORITE,
        CASEFOLDER
    }
}
