/*
 * Hands out one ISentenceBuilder per stored-procedure script, chosen by database provider type.
 * The scripts cover table removal, column removal, dropping the removal procedures, creation and
 * deletion. GetScript on the returned builder yields the script text.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    internal interface IScriptFactory
    {
        ISentenceBuilder GetScriptRemoveTableStoreProcedure(Prirenor.DA.Defs.EProviderType providerType);
        ISentenceBuilder GetScriptRemoveColumnStoreProcedure(Prirenor.DA.Defs.EProviderType providerType);
        ISentenceBuilder GetScriptDropRemoveStoredProcedures(Prirenor.DA.Defs.EProviderType providerType);
        ISentenceBuilder GetScriptCreateStoreProcedure(Prirenor.DA.Defs.EProviderType providerType);        
        ISentenceBuilder GetScriptDeleteStoreProcedure(Prirenor.DA.Defs.EProviderType providerType);
    }
}
