using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace Prirenor.Expression.Tests
{
    public class ExpressionCultureTests
    {
        // A Spanish rule on a server in an English culture: a date text is read as the rule's culture
        // writes it (3/4 is 3 April), not as the server's (4 March).
        [Fact]
        public void DateTextIsReadInTheExpressionCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var parser = new ExpressionParser();
                parser.Context.Culture = new CultureInfo("es-ES");
                parser.ParseExpression("Due = '3/4/2021'");
                parser.GetVariableLiteral("Due").InternalValue = new DateTime(2021, 4, 3);

                Assert.Equal(true, parser.EvalExpression());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
