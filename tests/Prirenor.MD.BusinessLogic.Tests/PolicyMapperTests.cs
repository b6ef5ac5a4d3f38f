using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers;
using Prirenor.Metadata.BusinessRules.Policies;
using Xunit;

namespace Prirenor.MD.BusinessLogic.Tests
{
    /// <summary>The policy editor's mappers between stored policy items and the editor's objects.</summary>
    public class PolicyMapperTests
    {
        [Fact]
        public void LoadArgumentVOLoadsAnArgumentSavedWithoutAValue()
        {
            // The editor saves an argument left empty with a null value, and it is stored as given.
            var argument = new Argument { DataType = EDataType.T_INTEGER, Element = new Element() };

            ArgumentVO argumentVO = new ArgumentsMapper(null, null, null).LoadArgumentVO(argument);

            Assert.Equal(string.Empty, argumentVO.Value);
        }
    }
}
