/*
 * Converts vocabulary definitions between business-entity and metadata forms. Both DefinitionVO
 * and VocabularyDefinition map to DefinitionJson, while the reverse direction yields a
 * VocabularyDefinition or, through LoadDefinitionVO, a DefinitionVO.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IDefinitionMapper
    {
        Prirenor.Metadata.BusinessRules.Vocabularies.DefinitionJson GetDefinitionBE(DefinitionVO legacyDefinition);

        DefinitionJson GetVocabularyDefinitionBE(VocabularyDefinition legacyVocabularyDefinition);

        Prirenor.BusinessEntities.Rules.Policies.VocabularyDefinition GetVocabularyDefinitionVO(Metadata.BusinessRules.Vocabularies.DefinitionJson vocabularyDefinition);

        Prirenor.BusinessEntities.Rules.Policies.DefinitionVO LoadDefinitionVO(Metadata.BusinessRules.Vocabularies.DefinitionJson definitionBE);
    }
}
