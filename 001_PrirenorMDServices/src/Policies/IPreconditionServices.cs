/*
 * Joins ICrudServices and IOverrideServices for Precondition with the shared override check and
 * reset; the type is written as BusinessEntities.Policies.Precondition because no using here
 * imports that namespace.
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
    public interface IPreconditionServices : ICrudServices<BusinessEntities.Policies.Precondition>, IOverrideServices<BusinessEntities.Policies.Precondition>
    {
        bool HasOverride(BusinessEntities.Policies.Precondition obj);
        bool ResetOverride(Guid id);
    }
}
