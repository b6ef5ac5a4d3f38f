using System;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Type of the contextualization node
    /// </summary>
    public enum ContextTypes
    {
        /// <summary>
        /// Using entities: EntityContext[filter] 
        /// </summary>
        EntityContext,
        /// <summary>
        /// Using classifiers: ScopeDefinitionContext[filter]
        /// </summary>
        ScopeDefinitionContext,
        /// <summary>
        /// Using **
        /// </summary>
        GlobalContext
    }
}
