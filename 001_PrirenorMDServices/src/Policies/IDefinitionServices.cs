/*
 * Joins ICrudServices and IOverrideServices for Definition, with the same override check and reset
 * as the other policy services.
 */
using System;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;
using Prirenor.MD.Services;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Policies
{
    public interface IDefinitionServices : ICrudServices<Definition>, IOverrideServices<Definition>
    {
        /// <summary>
        /// Add and Update are redeclared with new, so calls made through this interface resolve to
        /// these two declarations.
        /// </summary>
        new void Add(Definition obj);
        new void Update(Definition obj);
        bool HasOverride(Definition obj);
        bool ResetOverride(Guid id);
    }
}
