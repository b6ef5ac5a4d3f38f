/*
 * Parses filter expressions with one engine shared by all instances, loaded from the filter
 * grammar in the static constructor. It refines tree building in two places. Function identifier
 * leaves get a normalised Token from the grammar production plus the text as written. Value nodes
 * are flattened so their children hang directly on the parent.
 */
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using GOLD;

namespace Prirenor.oData.Core.Query.Actions.Parsers
{
    public class FilterParser : BaseParser<Filter>
    {
        /// <summary>
        /// Shared by every FilterParser; BaseParser's lock prevents concurrent calls from
        /// interleaving on it.
        /// </summary>
        protected static Parser parser;

        static FilterParser()
        {
            parser = new Parser();
            LoadTableFile(parser, Grammars.FilterGrammar);
        }

        public override Element<Filter> Parse(string expression)
        {
            return Parse(parser, expression);
        }

        protected override void AddReductions(Element<Filter> element, Reduction currentReduction)
        {
            // If this is a lexical element then it will have one and only one token child data
            if (currentReduction.Count() == 1)
            {
                // For an identifier, the production handle becomes Token, which FunctionTypes must
                // recognise, and the matched text is kept in OriginalToken.
                if (element is FunctionIdentifierElement<Filter> IdentifierFunction)
                {
                    IdentifierFunction.Token = currentReduction.Parent.Handle().ToString();
                    IdentifierFunction.OriginalToken = currentReduction.GetData(0).ToString();
                }
                else
                {
                    var tokenData = currentReduction.GetData(0);
                    element.Token = tokenData.ToString();
                }
               
            }
            else
            {
                bool onlyLexicalElements = true;

                for (var i = 0; i < currentReduction.Count(); i++)
                {
                    var reduction = currentReduction[i];

                    EvaluateChildReduction(element, reduction, ref onlyLexicalElements);
                }
            }
        }

        protected override void EvaluateChildReduction(Element<Filter> element, GOLD.Token reduction, ref bool onlyLexicalElements)
        {
            if (reduction.Data is Element<Filter> elementReduction)
            {
                // A Value wrapper never appears in the tree: its children are moved up, and a
                // childless Value adds nothing.
                if (elementReduction.IsArgumentValue())
                {
                    if (elementReduction.HasChildren)
                    {
                        // All children belonging to the value reduction will be joined together.
                        element.AddChildren(elementReduction.Children);
                    }
                    
                    onlyLexicalElements = false;
                }
                else
                {
                    element.AddChild(elementReduction);
                    onlyLexicalElements = false;
                }
            }
            else
            {
                // Terminals are wrapped as LexicalElement, just as in the base class.
                element.AddChild(ElementFactory<Filter>.CreateLexicalElement(reduction.Parent.Name(), reduction.Data.ToString()));
            }
        }
    }
}
