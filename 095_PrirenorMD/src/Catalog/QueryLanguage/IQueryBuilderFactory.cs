using Prirenor.Injection.Factories;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    /// <summary>
    /// Gives the query builder bound to each persister type.
    /// </summary>
    public interface IQueryBuilderFactory : IFactory<CatalogPersisterType, IQueryBuilder>
    {
    }
}
