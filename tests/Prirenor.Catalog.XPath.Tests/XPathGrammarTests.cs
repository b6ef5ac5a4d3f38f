/*
 * Parses catalog xpath text with the ANTLR lexer and parser and compares the resulting tree,
 * printed in LISP-like form by ToStringTree, with the expected text. Covers paths with filters,
 * functions, absolute paths in angle brackets, rule references, empty filters, null tests, in
 * lists, parameters and parentheses, plus input the grammar rejects.
 */
using System;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Prirenor.Catalog.XPath.Parsing.XPath;
using Xunit;

namespace Prirenor.Catalog.XPath.Tests
{
    /// <summary>
    /// The catalog xpath grammar (PrirenorXPathEvalLexer + PrirenorXPathEvalParser) as
    /// XPathExpressionEvaluator.eval runs it.
    /// </summary>
    public class XPathGrammarTests
    {
        private static string Parse(string xpath)
        {
            var lexer = new PrirenorXPathEvalLexer(new ANTLRStringStream(xpath));
            // The token source is set after the stream is built, and the stream pulls its tokens
            // from the lexer.
            var tokens = new CommonTokenStream();
            tokens.TokenSource = lexer;
            var parser = new PrirenorXPathEvalParser(tokens);
            // main() returns a tree whose first child is the expression's own node. Only that
            // child is printed.
            return ((CommonTree)((CommonTree)parser.main().Tree).Children[0]).ToStringTree();
        }

        [Fact]
        public void PathWithFilterParsesIntoCatalogTree()
        {
            // The filter hangs under the XPATHITEM it follows. Each operand path is wrapped in
            // RELATIVEXPATH, and "and" joins the two comparisons.
            Assert.Equal(
                "(COMPLEXXPATH (XPATHITEM Orders (FILTERXPATH (and (> (RELATIVEXPATH (XPATHITEM Amount)) 10) (= (RELATIVEXPATH (XPATHITEM Status)) 'Open')))) (XPATHITEM Total))",
                Parse("Orders[Amount > 10 and Status = 'Open'].Total"));
        }

        [Theory]
        // main: a bare path, an xpath function, distinct-values, a filter on an absolute path
        [InlineData("Customer.Name", "(COMPLEXXPATH (XPATHITEM Customer) (XPATHITEM Name))")]
        [InlineData("count(Orders.Items)", "(FUNCTIONXPATH count (COMPLEXXPATH (XPATHITEM Orders) (XPATHITEM Items)))")]
        [InlineData("distinct-values(Orders.Status)", "(FUNCTIONXPATH distinct-values (COMPLEXXPATH (XPATHITEM Orders) (XPATHITEM Status)))")]
        [InlineData("<Customer.Name> = 5", "(FILTERXPATH (= (ABSOLUTEXPATH (XPATHITEM Customer) (XPATHITEM Name)) 5))")]
        // rule references, empty filters, null tests and in lists (multi-word keywords in any case)
        [InlineData("Orders[<rule:IsVip/>]", "(COMPLEXXPATH (XPATHITEM Orders (FILTERXPATH (RULEEXPR IsVip))))")]
        [InlineData("Items[]", "(COMPLEXXPATH (XPATHITEM Items (FILTERXPATH EMPTYFILTER)))")]
        [InlineData("Items[Price IS NOT NULL]", "(COMPLEXXPATH (XPATHITEM Items (FILTERXPATH (IS NOT NULL (RELATIVEXPATH (XPATHITEM Price))))))")]
        [InlineData("Items[<A.B> not in (1, 2.5, \"x\")]", "(COMPLEXXPATH (XPATHITEM Items (FILTERXPATH (not in (ABSOLUTEXPATH (XPATHITEM A) (XPATHITEM B)) 1 2.5 \"x\"))))")]
        // parentheses: a grouped condition versus a parenthesised operand
        [InlineData("Items[(A = @p) || B like 'x%']", "(COMPLEXXPATH (XPATHITEM Items (FILTERXPATH (|| (PARENTHESES (= (RELATIVEXPATH (XPATHITEM A)) (PARAMETER @ p))) (like (RELATIVEXPATH (XPATHITEM B)) 'x%')))))")]
        [InlineData("Items[(5) <> X]", "(COMPLEXXPATH (XPATHITEM Items (FILTERXPATH (<> (PARENTHESES 5) (RELATIVEXPATH (XPATHITEM X))))))")]
        public void EachFormOfTheGrammarParses(string xpath, string tree)
        {
            Assert.Equal(tree, Parse(xpath));
        }

        [Theory]
        [InlineData("Orders[Amount > ")]
        [InlineData("Orders[Amount 5]")]
        [InlineData("<Customer.Name>")]
        public void MalformedExpressionsAreRejected(string xpath)
        {
            // Any exception type counts, because the failure may come from the lexer or from the
            // parser.
            Assert.ThrowsAny<Exception>(() => Parse(xpath));
        }
    }
}
