/*
 * Picks the IEntityScript implementation to use for a given database provider type.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    internal interface IEntityScriptFactory
    {
        IEntityScript GetScript(Prirenor.DA.Defs.EProviderType providerType); 
    }
}
