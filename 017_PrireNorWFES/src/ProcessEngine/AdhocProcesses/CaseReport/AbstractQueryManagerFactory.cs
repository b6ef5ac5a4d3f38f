using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    /// <summary>
    /// Resolves the AbstractQueryManager of a database provider.
    /// </summary>
    public interface AbstractQueryManagerFactory : IFactory<EProviderType, AbstractQueryManager>
    {
    }
}
