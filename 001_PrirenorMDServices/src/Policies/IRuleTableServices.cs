/*
 * Joins ICrudServices and IOverrideServices for RuleTable with the shared check and reset; it is
 * written as BusinessEntities.Policies.RuleTable because no using here imports that namespace.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;
using Prirenor.MD.Services;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Policies
{
    public interface IRuleTableServices : ICrudServices<BusinessEntities.Policies.RuleTable>, IOverrideServices<BusinessEntities.Policies.RuleTable>
    {
        bool HasOverride(BusinessEntities.Policies.RuleTable obj);
        bool ResetOverride(Guid id);
    }
}
