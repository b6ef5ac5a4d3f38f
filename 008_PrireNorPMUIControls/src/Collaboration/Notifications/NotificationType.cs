namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    /// <summary>
    /// What happened to a shared diagram; selects the notification's text and icon.
    /// </summary>
    public enum NotificationType
    {
        DiagramCreated,
        DiagramUpdated,
        DiagramRemoved,
        DiagramLocked,
        DiagramUnlocked
    }
}
