using Prirenor.Injection.Factories;

namespace Prirenor.WarmUp.Loaders.Factory
{
    /// <summary>
    /// Factory that returns the ILoader bound to a LoaderType name.
    /// </summary>
    public interface ILoadersFactory : IFactory<string, ILoader>
    {
    }
}
