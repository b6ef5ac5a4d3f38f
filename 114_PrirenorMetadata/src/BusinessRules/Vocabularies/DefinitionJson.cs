using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// A business rules vocabulary Definition as stored in the metadata catalog in JSON.
    /// </summary>
    public class DefinitionJson : MetadataObjectAdapter
    {
        public override Objects Type => Objects.DefinitionJson;

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public EDefinitionType? DefinitionType { get; set; }

        public EDestinationUse? Use { get; set; }

        public Prirenor.DA.Defs.EDataType? DataType { get; set; }

        /// <summary>
        /// The value of a constant definition.
        /// </summary>
        public object Constant { get; set; }

        /// <summary>
        /// The entity the definition points to, when it has one.
        /// </summary>
        public Guid? RelatedEntity { get; set; }

        public BaXpath XPath { get; set; }

        /// <summary>Whether the definition is one of the system's own; null when not stated.</summary>
        public bool? IsSystem { get; set; }
    }
}
