/*
 * Base for this namespace's expression nodes; its default eval returns null, so subclasses
 * override it.
 */
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public abstract class AbstractXPathExpression : PrireNor.PAL.XPath.Parser.AbstractXPathExpression
    {
        public override object eval()
        {
            return null;
        }
    }
}
