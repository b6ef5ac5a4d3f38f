/*
 * Picks the IBusinessKeyScript implementation to use for a given database provider type.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    internal interface IBusinessKeyScriptFactory
    {
        IBusinessKeyScript GetScript(Prirenor.DA.Defs.EProviderType providerType);
    }
}
