/*
 * Converts preconditions between the business-entity PreconditionVO and the metadata Precondition,
 * one method each way. The metadata form is the one LoadPreconditionByParent returns.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public interface IPreconditionMapper
    {
        Prirenor.BusinessEntities.Rules.Policies.PreconditionVO GetPreconditionVO(Prirenor.Metadata.BusinessRules.Policies.Precondition precondition);

        Prirenor.Metadata.BusinessRules.Policies.Precondition GetPreconditionBE(PreconditionVO legacyPrecondition);
    }
}
