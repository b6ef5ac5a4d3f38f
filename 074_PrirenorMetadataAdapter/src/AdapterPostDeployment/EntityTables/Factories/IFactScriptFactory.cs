/*
 * Picks the IFactScript implementation to use for a given database provider type.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    internal interface IFactScriptFactory
    {
        IFactScript GetScript(Prirenor.DA.Defs.EProviderType providerType); 
    }
}
