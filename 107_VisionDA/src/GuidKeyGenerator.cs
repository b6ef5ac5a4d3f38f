/*
 * Returns a new random Guid, boxed as object, on every call; the generator name is ignored.
 */
using System;

namespace Vision.DA
{
    public class GuidKeyGenerator : IKeyGenerator
    {
        #region IKeyGenerator Members

        public object GetKey()
        {
            return Guid.NewGuid();
        }

        public object GetKey(string generatorName)
        {
            return Guid.NewGuid();
        }

        #endregion
    }
}
