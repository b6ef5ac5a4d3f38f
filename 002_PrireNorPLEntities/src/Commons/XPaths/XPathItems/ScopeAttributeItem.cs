using System;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    /// <summary>
    /// Item of the xpath that represent a scope attribute definition
    /// </summary>
    public class ScopeAttributeItem : ISimpleXPathWithScopeItem, ISOASimpleXPathItem, ISOASimpleXPathWithScopesItem, IXPathItem
    {
        #region Internal attributes

        /// <summary>
        /// The Name of this definition is what is written back as the path step text.
        /// </summary>
        private ScopeItemDefinition _scopeAttribute;
        /// <summary>
        /// Zero-based index of the item within its path, set once at construction.
        /// </summary>
        private Int32 _position;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the scope attribute defintion
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(true)]
        public ScopeItemDefinition ScopeAttribute
        {
            get { return _scopeAttribute; }
            set { _scopeAttribute = value; }
        }

        /// <summary>
        /// Gets the position of the item  in the xpath
        /// </summary>
        public Int32 Position
        {
            get { return _position; }
        }

        /// <summary>
        /// Gets the type of xpath
        /// </summary>
        public XPathItemType Type
        {
            get { return XPathItemType.ScopeAttribute; }
        }

        /// <summary>
        /// Gets the text of the item
        /// </summary>
        public String ValueItem
        {
            // Throws if the scope attribute was set to null, since Name is read directly.
            get { return _scopeAttribute.Name; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Scope Attribute Item constructor
        /// </summary>
        public ScopeAttributeItem(ScopeItemDefinition scopeAttribute, Int32 position)
        {
            _scopeAttribute = scopeAttribute;
            _position = position;
        }

        #endregion
    }
}
