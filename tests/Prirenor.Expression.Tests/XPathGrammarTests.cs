/*
 * Parses XPath-like expressions and checks the element trees the parser builds: path steps,
 * filters, functions with their arguments, with-expressions, embedded paths, typed constants and
 * syntax errors. Each test calls Parse, then walks the result through EvaluableChildren and
 * CombineTokens or casts it to a concrete element type. A grammar change that reshapes the tree
 * therefore fails as a bad cast or a different token list.
 */
using System.Linq;
using Prirenor.Expression.XPath;
using Prirenor.Expression.XPath.Elements;
using Prirenor.Expression.XPath.Exceptions;
using Xunit;

namespace Prirenor.Expression.Tests
{
    /// <summary>
    /// XPathParser with its grammar table (xpath.grm), on the forms its callers evaluate: the
    /// trees hold what 035's and 085's evaluators read (path steps, filters they recombine into text,
    /// functions with their arguments, embedded absolute paths, with-expressions).
    /// </summary>
    public class XPathGrammarTests
    {
        /// <summary>
        /// Each call uses a new parser with its cache switched off, so every tree is built from
        /// that test's own text and is not shared with another test.
        /// </summary>
        private static XPathElement Parse(string xpath) => new XPathParser { CacheDisabled = true }.Parse(xpath);

        [Fact]
        public void PathWithFilterAndFunction_GivesTheStepsTheEvaluatorsWalk()
        {
            var root = Parse("Customer.Orders[Amount > 10 and Status = 'Open'].Sum(Amount)");

            Assert.True(root.IsXPathExpression());
            // The evaluable children come in the order of the text: two plain steps, then the
            // filter, then the function.
            var steps = root.EvaluableChildren().ToList();
            Assert.Equal(new[] { "Customer", "Orders" }, steps.Take(2).Select(s => s.Token));
            Assert.True(steps.Take(2).All(s => s.IsXPathPart()));
            Assert.True(steps[2].IsXPathFilter());
            // CombineTokens("") joins the filter's tokens back into text, keeping the brackets and
            // the spaces around the operators.
            Assert.Equal("[Amount > 10 and Status = 'Open']", steps[2].CombineTokens(""));
            var sum = (XPathFunctionElement)steps[3];
            Assert.Equal(XPathFunctionType.SUM, sum.FunctionType);
            // Sum is written after the path (".Sum(Amount)"), so the element is marked PostOrder
            // and its only argument is Amount.
            Assert.True(sum.PostOrder);
            Assert.Equal("Amount", sum.GetArguments().Single().Token);
        }

        [Fact]
        public void WithExpressionAndEmbeddedPath_AreBuiltAsTheirElements()
        {
            var with = (XPathWithElement)Parse("with Customer { name: .Name, total: Count(<Case.Orders>), 'a b': 5 }");
            var embedded = Parse("<Case.Customer>.Name");

            Assert.Equal("Customer", with.WithArgument.Token);
            // Keys keep the form they were written in, so the quoted key keeps its quotes.
            Assert.Equal(new[] { "name", "total", "'a b'" }, with.WithElements.Select(e => e.Key));
            Assert.Equal("Name", with.WithElements[0].Value.Token);
            Assert.True(((XPathFunctionElement)with.WithElements[1].Value).GetArguments().Single().IsEmbeddedXPathExpression());
            // The integer constant is stored as a long; comparing it as objects against an int 5
            // would not be equal, hence 5L.
            Assert.Equal(5L, ((XPathConstantElement)with.WithElements[2].Value).Value);
            Assert.True(embedded.IsEmbeddedXPathExpression());
            Assert.Equal("<Case.Customer>.Name", embedded.CombineTokens(""));
        }

        [Fact]
        public void FunctionNamesServeAsPathStepsAndKeywordsIgnoreCase()
        {
            // "Count" is also a function name, but here it stands as the last path step, and "NOT
            // IN" in upper case is still taken as the keyword.
            var root = Parse("Invoice.Page.Count NOT IN (1, 2)");

            Assert.Equal("InArgument", root.Type);
            Assert.Equal(new[] { "Invoice", "Page", "Count" }, root.Children[0].EvaluableChildren().Select(s => s.Token));
            // The rebuilt text shows how the tokens are spaced: two spaces on each side of NOT IN,
            // and the list written as "( 1,2 )".
            Assert.Equal("Invoice.Page.Count  NOT IN  ( 1,2 )", root.CombineTokens(""));
        }

        // Constants keep their value: a decimal number whatever the thread culture, and an escaped
        // backslash as one backslash.
        [Fact]
        public void ConstantsKeepTheirValue()
        {
            // In C# source this is the expression text 'a\\b', an escaped backslash inside a
            // quoted constant.
            var with = (XPathWithElement)Parse("with Customer { rate: 1.5, path: 'a\\\\b' }");
            // Saved so the finally block can put the thread's culture back; otherwise later tests
            // running on the same thread would inherit de-DE.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, so reading Value under it shows
                // that 1.5 does not depend on the thread culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.Equal(1.5, ((XPathConstantElement)with.WithElements[0].Value).Value);
                Assert.Equal("a\\b", ((XPathConstantElement)with.WithElements[1].Value).Value);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SyntaxErrorsAreReported()
        {
            // The filter ends right after ">" with no right operand.
            var ex = Assert.Throws<XPathParserException>(() => Parse("Orders[Amount > ]"));

            Assert.Contains("Syntax Error", ex.Message);
            // The message names the token that was read where parsing stopped, here the closing
            // bracket.
            Assert.Contains("Read: ]", ex.Message);
        }
    }
}
