/*
 * Adapts CKeyGenerator to IKeyGenerator: the unnamed overload returns a boxed int from its
 * timestamp scheme, and the named one a boxed long from its database sequence.
 */
namespace Prirenor.Persistence.KeyGenerator
{

    public class IntKeyGenerator : IKeyGenerator
    {
        #region IKeyGenerator Members

        public object GetKey()
        {
            return CKeyGenerator.GetKey();
        }

        public object GetKey(string generatorName)
        {
            return CKeyGenerator.GetKey(generatorName);
        }

        #endregion
    }
}
