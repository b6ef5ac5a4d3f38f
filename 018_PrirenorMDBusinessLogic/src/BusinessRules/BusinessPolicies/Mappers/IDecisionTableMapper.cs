/*
 * Converts decision tables in both directions between DecisionTableVO from the business-entities
 * namespace and DecisionTable from the metadata namespace, with one method for each direction.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IDecisionTableMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.DecisionTableVO GetDecisionTableVO(Prirenor.Metadata.BusinessRules.Policies.DecisionTable decisionTable);

        Prirenor.Metadata.BusinessRules.Policies.DecisionTable GetDecisionTableBE(DecisionTableVO legacyDecisionTable);
    }
}
