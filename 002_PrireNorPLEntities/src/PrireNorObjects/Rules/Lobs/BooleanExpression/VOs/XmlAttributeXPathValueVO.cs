/*
 * Attribute of a boolean-expression element whose value is an xpath item. AttributeValue and XPath
 * both return the same item given to the constructor.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class XmlAttributeXPathValueVO : XmlAttributeVO
    {
        IXPathItem _xpath;
        public IXPathItem AttributeValue { get { return _xpath; } }
        public IXPathItem XPath { get { return _xpath; } }

        public XmlAttributeXPathValueVO(IXPathItem xpath)
        {
            _xpath = xpath;
        }
    }
}
