using System;
using Antlr.Runtime;
using PrireNor.PAL;

namespace PrireNor.PAL.XPath.Parser
{
    /// <summary>
    /// The old ANTLR xpath parser that XPathParserUtil builds over xpathLexer's tokens. The grammar it
    /// is generated from (xpath.g) is not in the tree, and neither is the generated parser: only its
    /// entry point is here, and it reports that it cannot parse until the parser is regenerated from
    /// the grammar. The new parser (XPathParserUtil with useNewParser) does not use it.
    /// </summary>
    public partial class xpathParser : Antlr.Runtime.Parser
    {
        public xpathParser(ITokenStream input)
            : base(input)
        {
        }

        public object eval(IXPathable objBase, string xpathContext, IExpressionFactory factory, object credential)
        {
            throw new NotSupportedException("The old xpath parser is not available: its grammar (xpath.g) is not in the tree.");
        }
    }
}
