/*
 * Contract for key sources that return boxed keys, with or without a generator name.
 */
namespace Prirenor.Persistence.KeyGenerator
{
    public interface IKeyGenerator
    {
        #region Methods/Functions
        object GetKey();
        object GetKey(string generatorName);
        #endregion
    }
}
