/*
 * Checks CEMUtil.CheckEntityKeyType. It converts a key value to the entity's key type, and it
 * turns a failed numeric parse into a CEntityManagerException that carries the invalid-key code
 * and keeps the FormatException as its inner exception.
 */
using PrireNor.Defs;
using Xunit;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// The surrogate key rule CEntity's key setter and CEntityManager apply before any database access.
    /// </summary>
    public class EntityKeyConversionTests
    {
        [Theory]
        [InlineData(EntityKeyType.Integer, "42", 42)]
        [InlineData(EntityKeyType.BigInt, "42", 42L)]
        [InlineData(EntityKeyType.String, 42, "42")]
        public void CheckEntityKeyType_ConvertsToTheKeyType(EntityKeyType keyType, object value, object expected)
        {
            // Assert.Equal on objects also compares the boxed type. Integer must therefore yield
            // an int and BigInt a long, not just an equal number.
            Assert.Equal(expected, CEMUtil.CheckEntityKeyType(keyType, value, 7));
        }

        [Fact]
        public void CheckEntityKeyType_RejectsNonNumericKeyAsInvalidKey()
        {
            var ex = Assert.Throws<CEntityManagerException>(() => CEMUtil.CheckEntityKeyType(EntityKeyType.Integer, "abc", 7));

            Assert.Equal((int)BaseApplicationException.ENumberError.BAInvalidKey, ex.codError);
            Assert.IsType<System.FormatException>(ex.InnerException);
        }
    }
}
