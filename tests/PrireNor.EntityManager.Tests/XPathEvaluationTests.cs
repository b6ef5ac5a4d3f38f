using System.Collections;
using System.Collections.Generic;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using Xunit;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// An XPath with functions, as rules evaluate it (XPathUtil.evaluateXPath): parsed on 032's
    /// grammar and walked by the entity manager's evaluator over the case data (answered here by
    /// IXPathable objects, as the entity layer's objects answer it).
    /// </summary>
    public class XPathEvaluationTests
    {
        private static IXPathable Entity(Dictionary<string, object> values) =>
            new Fake<IXPathable>().On("GetPropertyValue", args => values.TryGetValue((string)args[0], out var v) ? v : null).Object;

        [Fact]
        public void FunctionOverAPath_IsEvaluatedOnTheCaseData()
        {
            var orders = new ArrayList
            {
                Entity(new Dictionary<string, object> { ["Amount"] = 10.5 }),
                Entity(new Dictionary<string, object> { ["Amount"] = 4 })
            };
            var customer = Entity(new Dictionary<string, object> { ["Orders"] = orders });
            var root = Entity(new Dictionary<string, object> { ["Customer"] = customer });

            Assert.Equal(14.5, System.Convert.ToDouble(XPathUtil.evaluateXPath(root, "Sum(Customer.Orders.Amount)", "")));
            Assert.Equal(2, System.Convert.ToInt32(XPathUtil.evaluateXPath(root, "Count(Customer.Orders)", "")));
        }
    }
}
