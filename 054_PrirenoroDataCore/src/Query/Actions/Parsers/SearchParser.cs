/*
 * Parses search expressions like FilterParser does, but with the search grammar and the base
 * tree-building rules; its single engine is shared and loaded once.
 */
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using GOLD;

namespace Prirenor.oData.Core.Query.Actions.Parsers
{
    internal class SearchParser : BaseParser<Search>
    {
        protected static Parser parser;

        static SearchParser()
        {
            parser = new Parser();
            LoadTableFile(parser, Grammars.SearchGrammar);
        }

        public override Element<Search> Parse(string expression)
        {
            return Parse(parser, expression);
        }
    }
}
