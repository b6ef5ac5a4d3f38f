using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// A business rules vocabulary Context as stored in the metadata catalog in JSON.
    /// </summary>
    public class ContextVocabularyJson : MetadataObjectAdapter
    {
        public override Objects Type => Objects.ContextJson;

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public Guid? RelatedEntity { get; set; }

        public BaXpath XPath { get; set; }
    }
}
