namespace Prirenor.Metadata.MaintenanceWindow
{
    /// <summary>
    /// The message shown while the environment is down for maintenance.
    /// </summary>
    public class DownMessageMaintenanceWindow
    {
        public string Title { get; set; }

        public string Description { get; set; }
    }
}
