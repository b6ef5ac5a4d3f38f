using System.Globalization;
using System.Threading;
using Prirenor.MD.Services.Policies;
using Xunit;

namespace Prirenor.MD.Services.Tests
{
    /// <summary>
    /// A numeric constant of a policy definition is stored as "int:&lt;n&gt;,dec:&lt;digits&gt;" (Policies/DefinitionServices).
    /// </summary>
    public class DefinitionServicesTests
    {
        // A small fraction keeps its digits (no exponent), and a value between -1 and 0 keeps its sign.
        [Fact]
        public void ADecimalConstantIsStoredWithItsDigitsAndSign()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("int:0,dec:00001", DefinitionServices.serializeDecimalValue("0.00001"));
                Assert.Equal("int:-0,dec:5", DefinitionServices.serializeDecimalValue("-0.5"));
                Assert.Equal("int:-3,dec:25", DefinitionServices.serializeDecimalValue("-3.25"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
