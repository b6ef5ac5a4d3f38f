using System;
using System.Collections.Generic;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Process metadata read through a cache.
    /// </summary>
    public interface IProcessCache
    {
        /// <summary>
        /// The scope item definitions whose parent is the given object (a process starting point),
        /// by catalog name; empty when it has none.
        /// </summary>
        IReadOnlyDictionary<string, ScopeItemDefinition> GetScopeItemDefinitionsByParentIdGroupedByName(Guid parentId);
    }
}
