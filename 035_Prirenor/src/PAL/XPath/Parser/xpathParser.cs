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

        /// <summary>The catalog references met while parsing (085's ReferenceTranslator hands in the list it exposes)</summary>
        public System.Collections.Generic.List<Prirenor.BusinessEntities.Catalog.CatalogReference> AllDetectedReferences { get; set; }

        /// <summary>Parses over a context that is not an IXPathable (085's XPathReferenceContext)</summary>
        public object eval(object objBase, string xpathContext, IExpressionFactory factory, object credential)
        {
            return eval(objBase as IXPathable, xpathContext, factory, credential);
        }

        public object eval(IXPathable objBase, string xpathContext, IExpressionFactory factory, object credential)
        {
            throw new NotSupportedException("The old xpath parser is not available: its grammar (xpath.g) is not in the tree.");
        }
    }
}
