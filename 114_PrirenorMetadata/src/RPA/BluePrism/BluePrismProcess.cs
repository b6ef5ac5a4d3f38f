/*
 * Stores one process offered by a connection: its endpoint, its input structure held as a string,
 * and whether it is fire-and-forget. Type is fixed to the matching Objects value.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.RPA.BluePrism
{
    /// <summary>
    /// A Blue Prism process of a connection.
    /// </summary>
    public class BluePrismProcess : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceBluePrismProcess; }
        }

        public string EndPoint { get; set; }

        public string InputStructure { get; set; }

        public bool IsFireAndForget { get; set; }
    }
}
