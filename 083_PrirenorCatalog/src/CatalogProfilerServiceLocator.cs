using Prirenor.Injection.ServiceLocator;
namespace Prirenor.Catalog
{
    /// <summary>
    /// Defines the CatalogProfilerServiceLocator
    /// </summary>
    public class CatalogProfilerServiceLocator : GlobalLazyComponentForLegacyCode<ICatalogProfiler>
    {
    }
}
