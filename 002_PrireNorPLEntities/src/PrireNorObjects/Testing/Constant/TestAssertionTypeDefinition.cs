/*
 * Two test assertion kinds, coded explicitly as 1 and 2.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Testing.Constant
{
    public enum TestAssertionTypeDefinition
    {
        EntityAssertion = 1,
        ProcessAssertion = 2
    }
}
