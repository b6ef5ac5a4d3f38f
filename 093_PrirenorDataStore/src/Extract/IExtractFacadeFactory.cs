using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;

namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// Gives the extraction facade of a database provider.
    /// </summary>
    public interface IExtractFacadeFactory : IFactory<EProviderType, IExtractFacade>
    {
    }
}
