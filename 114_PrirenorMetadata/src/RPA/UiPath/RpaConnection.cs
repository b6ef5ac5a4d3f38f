/*
 * Stores a connection as three sub-settings, Development, Test and Production, each of one shared
 * internal connection type and null until assigned. Type is fixed to the matching Objects value.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.RPA.UiPath
{
    /// <summary>
    /// A UiPath Orchestrator connection.
    /// </summary>
    public class RpaConnection : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaConnection; }
        }

        public InternalRpaConnection Development { get; set; }

        public InternalRpaConnection Test { get; set; }

        public InternalRpaConnection Production { get; set; }
    }
}
