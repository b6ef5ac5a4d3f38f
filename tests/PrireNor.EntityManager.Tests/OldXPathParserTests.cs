using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using Xunit;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// The old xpath parser (xpathParser over xpathLexer's tokens), as the entity manager reaches it: with
    /// the setting EnableOldXpathParser for every expression, and for the callers that ask for it
    /// (XPathUtil.evaluateXPath(..., false): activity validations, document templates).
    /// </summary>
    public class OldXPathParserTests
    {
        private static IXPathable Entity(Dictionary<string, object> values) =>
            new Fake<IXPathable>().On("GetPropertyValue", args => values.TryGetValue((string)args[0], out var v) ? v : null).Object;

        private static IXPathable Case()
        {
            var orders = new ArrayList
            {
                Entity(new Dictionary<string, object> { ["Amount"] = 10.5 }),
                Entity(new Dictionary<string, object> { ["Amount"] = 4 })
            };
            var customer = Entity(new Dictionary<string, object> { ["Orders"] = orders, ["Name"] = "Ann", ["Counter"] = 3 });
            return Entity(new Dictionary<string, object> { ["Customer"] = customer });
        }

        [Fact]
        public void EnableOldXpathParser_EvaluatesRulesWithTheOldParser()
        {
            // the setting is read once, when XPathParserUtil is first used: a fresh domain reads it from its own config file
            var folder = Path.Combine(Path.GetTempPath(), "oldxpath-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var config = Path.Combine(folder, "app.config");
                File.WriteAllText(config, "<configuration><appSettings><add key=\"EnableOldXpathParser\" value=\"true\"/></appSettings></configuration>");
                var domain = AppDomain.CreateDomain("oldxpath", null, new AppDomainSetup
                {
                    ApplicationBase = Path.GetDirectoryName(typeof(OldXPathParserTests).Assembly.Location),
                    ConfigurationFile = config
                });
                try
                {
                    domain.DoCallBack(EvaluateARule);
                    Assert.Equal(true, domain.GetData("result"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static void EvaluateARule()
        {
            // hyphenated function names are the old parser's alone
            AppDomain.CurrentDomain.SetData("result", XPathUtil.evaluateXPath(Case(), "and(is-not-empty(Customer.Name), greater-than(sum(Customer.Orders.Amount), 14))", ""));
        }

        [Theory]
        // nested functions; an INT and a NUMBER compare with the case's numbers
        [InlineData("less-than(sum(Customer.Orders.Amount), 14.6)", true)]
        // a quoted text is compared without its quotes
        [InlineData("equals(Customer.Name, 'Ann')", true)]
        // an attribute name that begins with a keyword (count) stays a path
        [InlineData("equals(Customer.Counter, 3)", true)]
        // postfix forms: after a function's value, and as the last step of a path
        [InlineData("count(Customer.Orders).not-equals(2)", false)]
        [InlineData("Customer.Orders.count().equals(2)", true)]
        // logical functions over constants and a path that leads nowhere
        [InlineData("and(booleanTrue(), or(booleanFalse(), is-empty(Customer.Missing)))", true)]
        public void AnExpression_IsEvaluatedOnTheCaseData(string expression, bool expected)
        {
            Assert.Equal(expected, XPathUtil.evaluateXPath(Case(), expression, false));
        }

        [Fact]
        public void AWithExpression_ReadsItsMembersOnItsObject()
        {
            var result = XPathUtil.evaluateXPath(Case(), "with Customer { name: .Name, orders: count(.Orders) }", false);

            Assert.Equal("{\"name\":\"Ann\",\"orders\":2}", result.ToString());
        }

        [Theory]
        [InlineData("equals(Customer.Name 'Ann')")]
        [InlineData("unknown(Customer.Name)")]
        [InlineData("count(Customer.Orders) count")]
        public void ASyntaxError_IsAnXpathException(string expression)
        {
            var error = Assert.Throws<XpathException>(() => XPathUtil.evaluateXPath(Case(), expression, false));

            Assert.StartsWith("line 1:", error.Message);
        }
    }
}
