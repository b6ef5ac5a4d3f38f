/*
 * Represents an XPath step naming a fact, built like the entity attribute item from a persisted
 * Fact and a position, with the fact's name as its text. When ToPrireNorXpathString meets one, it
 * writes the fact and drops the following step.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    public class FactItem : ISimpleXPathItem, ISimpleXPathWithScopeItem, ISOASimpleXPathItem, ISOASimpleXPathWithScopesItem
    {
        private Fact _fact;
        private int _position;

        [ReferenceRelationUsed(true),]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Fact Fact
        {
            get { return _fact; }
            set { _fact = value; }
        }

        public int Position
        {
            get { return _position; }
        }

        public XPathItemType Type
        {
            get { return XPathItemType.Fact; }
        }

        public string ValueItem
        {
            // Requires a non-null Fact; the name is read on every access.
            get { return _fact.Name; }
        }

        public FactItem(Fact fact, int position)
        {
            _fact = fact;
            _position = position;
        }
    }
}
