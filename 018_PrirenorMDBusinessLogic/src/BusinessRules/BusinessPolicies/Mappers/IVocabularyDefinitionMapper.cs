/*
 * Declares a two-way conversion between DefinitionJson and VocabularyDefinition; the two methods
 * map in opposite directions.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IVocabularyDefinitionMapper
    {
        VocabularyDefinition GetDefinitionVO(DefinitionJson definition);
        DefinitionJson GetDefinitionBE(VocabularyDefinition legacyDefinition);
    }
}
