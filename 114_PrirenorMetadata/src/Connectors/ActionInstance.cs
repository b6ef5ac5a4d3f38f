using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// A connector action placed in a process: the action, its system and the input/output mappings.
    /// </summary>
    public class ActionInstance : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceActionInstance; }
        }

        public Guid ActionGuid { get; set; }

        public Guid ConnectorSystem { get; set; }

        public Guid InputMappingGuid { get; set; }

        public Guid OutputMappingGuid { get; set; }

        public bool AllowErrorMapping { get; set; }

        public Guid? TransitionErrorGuid { get; set; }
    }
}
