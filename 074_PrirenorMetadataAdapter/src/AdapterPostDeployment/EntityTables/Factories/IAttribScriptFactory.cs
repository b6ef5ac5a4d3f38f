/*
 * Picks the IAttribScript implementation to use for a given database provider type.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    internal interface IAttribScriptFactory
    {
        IAttribScript GetScript(Prirenor.DA.Defs.EProviderType providerType); 
    }
}
