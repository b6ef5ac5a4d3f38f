// Stand-in for the ANTLR-generated lexer and parser of the complex xpath grammar
// (PrirenorComplexXPath.g). Neither the grammar nor the generated classes are in the tree.
// The stand-in recognises nothing: main() marks the parse as failed and returns no tree,
// so XPathComplexHelper.TryParsing reports the grammar error for every complex xpath.
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Lexer of the complex xpath grammar (stand-in: produces no tokens).
    /// </summary>
    public class PrirenorComplexXPathLexer : Lexer
    {
        public PrirenorComplexXPathLexer(ICharStream input)
            : base(input)
        {
        }

        public override void mTokens()
        {
            state.failed = true;
        }
    }

    /// <summary>
    /// Parser of the complex xpath grammar (stand-in: builds no tree).
    /// </summary>
    public class PrirenorComplexXPathParser : Parser
    {
        public PrirenorComplexXPathParser(ITokenStream input)
            : base(input)
        {
        }

        /// <summary>
        /// Start rule. The stand-in marks the parse as failed and returns no tree.
        /// </summary>
        public AstParserRuleReturnScope<CommonTree, IToken> main()
        {
            state.failed = true;
            return new AstParserRuleReturnScope<CommonTree, IToken>();
        }
    }
}
