using Prirenor.Injection.Factories;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Gives the loader of each set of cryptography parameters (attributes, passwords).
    /// </summary>
    public interface ICryptographyParametersFactory : IFactory<ECryptographyParameters, ICryptographyParametersLoader>
    {
    }
}
