using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Scopes
{
    /// <summary>
    /// A scope item definition (the items of a process scope). The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class ScopeItemDefinition : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ScopeItemDefinition; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string HelpText { get; set; }

        public Guid? RelatedEntity { get; set; }

        public ItemType ItemType { get; set; }

        /// <summary>
        /// Stored in sidDataType, which the runtime reads back as a Prirenor.DA.Defs.EDataType.
        /// </summary>
        public Prirenor.DA.Defs.EDataType DataType { get; set; }
    }
}
