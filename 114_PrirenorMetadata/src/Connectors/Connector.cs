/*
 * Stored definition of an interface connector package: it identifies the package, locates its API
 * and install folder, and holds its actions and system definition. Its Type is the
 * InterfaceConnector kind.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System.Collections.Generic;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// An interface connector package definition: its actions and the folder it installs to.
    /// </summary>
    public class Connector : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceConnector; }
        }

        public string Name { get; set; }

        public string Version { get; set; }

        public string FolderName { get; set; }

        public string RuntimeVersion { get; set; }

        public string BaseUri { get; set; }

        public string ApiSpecification { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until set.
        /// </summary>
        public List<Action> Actions { get; set; }

        public SystemDefinition SystemDefinition { get; set; }
    }
}
