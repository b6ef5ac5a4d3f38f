/*
 * Joins ICrudServices and IOverrideServices for PolicyRule, adding HasOverride on a PolicyRule
 * object and ResetOverride on a Guid id, both returning bool.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;
using Prirenor.MD.Services;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Policies
{
    public interface IPolicyRuleServices : ICrudServices<PolicyRule>, IOverrideServices<PolicyRule>
    {
        bool HasOverride(PolicyRule obj);
        bool ResetOverride(Guid id);
    }
}
