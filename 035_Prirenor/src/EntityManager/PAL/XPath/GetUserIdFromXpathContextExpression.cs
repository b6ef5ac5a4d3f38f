using System;
using PrireNor.PAL;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// The id of the user the xpath context points at, read from the context the way
    /// UserAuthExpression reads it (context + ".id"); an empty xpath context means a new user, id 0.
    /// </summary>
    public class GetUserIdFromXpathContextExpression : AbstractXPathExpression
    {
        private readonly IXPathable _context;
        private readonly string _xpathContext;

        public GetUserIdFromXpathContextExpression(object context, string xpathContext)
        {
            _context = context as IXPathable;
            _xpathContext = xpathContext;
        }

        public override object eval()
        {
            return string.IsNullOrEmpty(_xpathContext) ? 0 : Convert.ToInt32(_context.getXPath(_xpathContext + ".id"));
        }
    }
}
