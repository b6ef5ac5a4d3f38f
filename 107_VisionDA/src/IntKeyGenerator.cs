/*
 * Both GetKey overloads forward to CKeyGenerator.GetKey, with or without the generator name, and
 * return its result as object.
 */
namespace Vision.DA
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
