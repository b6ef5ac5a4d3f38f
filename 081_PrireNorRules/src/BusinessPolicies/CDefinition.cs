/*
 * Resolves a definition to a typed value by looking up the vocabulary entry keyed by the
 * definition's Guid string, timing that lookup in the logger, then converting the entry with
 * CBusinessPoliciesUtil.getTypedValue.
 */
namespace PrireNor.Rules.BusinessPolicies
{
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.DataServices.Rules.Policies;
    using System;

    public class CDefinition
    {
        private DefinitionVO definition;

        public CDefinition(DefinitionVO definition)
        {
            this.definition = definition;
        }

        public object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            logger.startChrono("Retrieving definition");
            VocabularyData vocabularyData = vocabulary.getValue(definition.Guid.ToString());
            logger.endChrono("Retrieving definition");
            return CBusinessPoliciesUtil.getTypedValue(vocabularyData);
        }
    }
}
