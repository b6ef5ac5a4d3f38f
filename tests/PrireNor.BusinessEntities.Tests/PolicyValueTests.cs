using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using Prirenor.DA.Defs;
using Xunit;

namespace PrireNor.BusinessEntities.Tests
{
    /// <summary>
    /// The business-policy values both namespaces keep: a policy error that crosses a
    /// serialization boundary, and a vocabulary definition read for display.
    /// </summary>
    public class PolicyValueTests
    {
        private static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        // A missing policy version (e120) keeps its error code and ids when serialized.
        [Fact]
        public void PolicyVersionError_KeepsItsCodeThroughSerialization()
        {
            var copy = RoundTrip(new BusinessPolicyVersionDoesNotExistException(3, 7));
            Assert.Equal(120, copy.codError);
            Assert.Equal(7, copy.IdPolicyVersion);

            var copy2 = RoundTrip(new global::PrireNor.BusinessEntities.Rules.Policies.Exceptions.BusinessPolicyVersionDoesNotExistException(3, 7));
            Assert.Equal(120, copy2.codError);
        }

        // An XPath definition made at run time has no constant; its display value is empty
        // whatever its type.
        [Theory]
        [InlineData(EDataType.DateTime)]
        [InlineData(EDataType.Boolean)]
        [InlineData(EDataType.Int)]
        public void XPathDefinition_ShowsAnEmptyConstant(EDataType type)
        {
            Assert.Equal("", new VocabularyDefinition("Customer.Name", type).FormattedConstantValue);
            Assert.Equal("", new global::PrireNor.BusinessEntities.Rules.Policies.VocabularyDefinition("Customer.Name", (global::Vision.Defs.EDataType)(int)type).FormattedConstantValue);
        }
    }
}
