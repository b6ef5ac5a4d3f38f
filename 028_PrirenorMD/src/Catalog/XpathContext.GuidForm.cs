/*
 * Guid-based counterpart of XPathContext, with each of the three ids nullable. The two names
 * differ only by letter case, which C# treats as separate types.
 */
using System;

namespace Prirenor.MD.Catalog
{
    public class XpathContext
    {
        /// <summary>
        /// The two-argument constructor leaves GlobalContext null.
        /// </summary>
        public XpathContext(Guid? contextEntity, Guid? scopeDefinition)
        {
            ContextEntity = contextEntity;
            ScopeDefinition = scopeDefinition;
        }

        public XpathContext(Guid? contextEntity, Guid? scopeDefinition, Guid? globalContext)
        {
            ContextEntity = contextEntity;
            ScopeDefinition = scopeDefinition;
            GlobalContext = globalContext;
        }

        public Guid? ContextEntity { get; set; }

        public Guid? ScopeDefinition { get; set; }

        public Guid? GlobalContext { get; set; }
    }
}
