using Prirenor.Injection.Factories;

namespace PrireNor.Commons.Encrypt
{
    /// <summary>
    /// Gives the encryption algorithm bound to each crypt type (EncryptFactory).
    /// </summary>
    public interface IEncryptFactory : IFactory<ECryptType, IEncryptBase>
    {
    }
}
