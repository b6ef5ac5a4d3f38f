/*
 * Stores one automation server connection: a display name, the server, a user name or email
 * address with its password, and Development, Test and Production sub-settings of one shared
 * internal connection type. Type is fixed to the matching Objects value, and no property is
 * checked or filled in here.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.RPA.BluePrism
{
    /// <summary>
    /// A Blue Prism server connection.
    /// </summary>
    public class BluePrismConnection : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceBluePrismConnection; }
        }

        public string DisplayName { get; set; }

        public string Server { get; set; }

        public string UserNameOrEmailAddress { get; set; }

        public string Password { get; set; }

        public InternalBluePrismConnection Development { get; set; }

        public InternalBluePrismConnection Test { get; set; }

        public InternalBluePrismConnection Production { get; set; }
    }
}
