namespace Prirenor.Metadata.MaintenanceWindow
{
    /// <summary>
    /// The message that warns of an upcoming maintenance window.
    /// </summary>
    public class AlertMessageMaintenanceWindow
    {
        // 075's MaintenanceWindowManager shows the alert only while it is active.
        public bool Enabled { get; set; }

        public bool IsActive()
        {
            return Enabled;
        }
    }
}
