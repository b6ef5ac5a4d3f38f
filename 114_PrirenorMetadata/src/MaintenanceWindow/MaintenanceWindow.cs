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
    }
}
