/*
 * Joins ICrudServices and IOverrideServices for DecisionTable and declares an override check that
 * takes the whole object and an override reset that takes only its Guid.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;
using Prirenor.MD.Services;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Policies
{
    public interface IDecisionTableServices : ICrudServices<DecisionTable>, IOverrideServices<DecisionTable>
    {
        bool HasOverride(DecisionTable obj);
        bool ResetOverride(System.Guid id);
    }
}
