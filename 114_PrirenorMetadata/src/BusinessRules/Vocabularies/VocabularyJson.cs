using Prirenor.Catalog;

namespace Prirenor.Metadata.BusinessRules.Vocabularies
{
    /// <summary>
    /// A business rules vocabulary as sent to the rules editor in JSON.
    /// </summary>
    public class VocabularyJson : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter
    {
        public override Objects Type => Objects.VocabularyJson;
    }
}
