/*
 * Joins ICrudServices and IOverrideServices for PolicyVersion; its reset takes the Guid named
 * idPolicyVersion, while the check takes the whole PolicyVersion.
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
    public interface IPolicyVersionServices : ICrudServices<PolicyVersion>, IOverrideServices<PolicyVersion>
    {
        bool HasOverride(PolicyVersion version);
        bool ResetOverride(Guid idPolicyVersion);
    }
}
