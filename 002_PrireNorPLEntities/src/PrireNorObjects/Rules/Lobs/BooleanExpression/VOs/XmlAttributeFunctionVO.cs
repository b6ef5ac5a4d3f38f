/*
 * Turns an XML attribute into one whose value is a Rule. The new AttributeValue hides the base
 * string property, so code typed as XmlAttributeVO still sees the base string.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class XmlAttributeFunctionVO : XmlAttributeVO
    {
        private Rule _rule;

        [ReferencingMethod(ReferencingMethodType.ById), ReferenceRelationUsed(false)]
        public new Rule AttributeValue
        {
            get { return _rule; }
        }

        public XmlAttributeFunctionVO(Rule rule)
        {
            _rule = rule;
        }
    }
}
