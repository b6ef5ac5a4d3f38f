/*
 * Supplies keys as new GUIDs returned as object; both overloads behave the same, and the generator
 * name is ignored.
 */
namespace Prirenor.Persistence.KeyGenerator
{
    using System;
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
