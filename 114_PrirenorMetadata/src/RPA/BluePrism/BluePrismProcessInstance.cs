/*
 * Stores a process as placed in a workflow. It holds the Guid? values BluePrismProcess,
 * InputMapping and OutputMapping, an error-mapping flag, and TransitionErrorGuid. Every Guid?
 * stays null until set, and Type is fixed to the matching Objects value.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.RPA.BluePrism
{
    /// <summary>
    /// A Blue Prism process placed in a workflow, with its mappings.
    /// </summary>
    public class BluePrismProcessInstance : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceBluePrismProcessInstance; }
        }

        public string DisplayName { get; set; }

        public Guid? BluePrismProcess { get; set; }

        public Guid? InputMapping { get; set; }

        public Guid? OutputMapping { get; set; }

        public bool AllowErrorMapping { get; set; }

        public Guid? TransitionErrorGuid { get; set; }
    }
}
