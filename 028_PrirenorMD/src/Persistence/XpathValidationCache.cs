/*
 * Three Guid-keyed dictionaries created with the instance and exposed get-only, so callers fill
 * and clear them but can't replace them.
 */
using Prirenor.RulesAnalysis;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Persistence
{
    public class XpathValidationCache
    {
        public Dictionary<Guid, object> Entities { get; } = new Dictionary<Guid, object>();
        public Dictionary<Guid, object> ScopeDefinitions { get; } = new Dictionary<Guid, object>();
        public Dictionary<Guid, Guid?> ChildToParentEntities { get; } = new Dictionary<Guid, Guid?>();
    }
}
