using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.MaintenanceWindow
{
    /// <summary>
    /// A maintenance window of the environment.
    /// </summary>
    public class MaintenanceWindow : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.MaintenanceWindow; }
        }

        // The message shown while the environment is down, and the warning of an upcoming window (075).
        public DownMessageMaintenanceWindow DownMessage { get; set; }

        public AlertMessageMaintenanceWindow AlertMessage { get; set; }
    }
}
