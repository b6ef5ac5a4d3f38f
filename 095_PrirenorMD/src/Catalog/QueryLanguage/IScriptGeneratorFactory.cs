using Prirenor.Injection.Factories;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    /// <summary>
    /// Gives the script generator bound to each persister type.
    /// </summary>
    public interface IScriptGeneratorFactory : IFactory<CatalogPersisterType, IScriptGenerator>
    {
    }
}
