namespace NotificationServicesClient.Enums
{
    /// <summary>The push platform of a device.</summary>
    public enum PlatformType
    {
        GCM,
        FCM
    }
}
