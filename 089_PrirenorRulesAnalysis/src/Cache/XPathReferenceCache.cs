using System;
using System.Collections.Generic;

namespace Prirenor.RulesAnalysis.Cache
{
    /// <summary>
    /// Represents the cache used in the rule analysis
    /// </summary>
    public class XPathReferenceCache
    {
        /// <summary>
        /// The parent associated scope.
        /// </summary>
        /// <value>
        /// The parent associated identifiers.
        /// </value>
        public List<Guid> AssociatedTaskScopeGuids { get; internal set; }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        /// <value>
        /// The entities.
        /// </value>
        public Dictionary<Guid, object> Entities { get; } = new Dictionary<Guid, object>();

        /// <summary>
        /// Gets the scope definitions.
        /// </summary>
        /// <value>
        /// The scope definitions.
        /// </value>
        public Dictionary<Guid, object> ScopeDefinitions { get; } = new Dictionary<Guid, object>();

        /// <summary>
        /// Gets the child to parent references.
        /// </summary>
        /// <value>
        /// The child to parent references.
        /// </value>
        public Dictionary<Guid, Guid?> ChildToParentEntities { get; } = new Dictionary<Guid, Guid?>();
    }
}
