namespace Prirenor.Metadata.MaintenanceWindow
{
    /// <summary>
    /// The message that warns of an upcoming maintenance window.
    /// </summary>
    public class AlertMessageMaintenanceWindow
    {
    }
}
