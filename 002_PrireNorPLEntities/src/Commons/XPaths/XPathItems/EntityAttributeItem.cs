/*
 * Represents an XPath step naming an entity attribute: it wraps a persisted Attribute and the
 * step's position, and its text value is the attribute's name. It implements all four XPath item
 * interfaces, so it can appear in both simple and SOA scoped paths.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    public class EntityAttributeItem : ISimpleXPathItem, ISimpleXPathWithScopeItem, ISOASimpleXPathItem, ISOASimpleXPathWithScopesItem
    {
        private Attribute _attribute;
        private int _position;

        [ReferenceRelationUsed(true),]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Attribute Attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public int Position
        {
            get { return _position; }
        }

        public XPathItemType Type
        {
            get { return XPathItemType.EntityAttribute; }
        }

        public string ValueItem
        {
            // Reads the name from the wrapped Attribute on every access, so Attribute must be
            // non-null whenever this is read.
            get { return _attribute.Name; }
        }

        public EntityAttributeItem(Attribute entityAttribute, int position)
        {
            _attribute = entityAttribute;
            _position = position;
        }
    }
}
