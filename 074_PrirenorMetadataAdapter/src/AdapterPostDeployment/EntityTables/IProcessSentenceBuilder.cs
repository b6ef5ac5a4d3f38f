/*
 * Sentence builder that can also be given an entities catalog context through ProcessScript,
 * besides producing GetScript text.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    internal interface IProcessSentenceBuilder : ISentenceBuilder
    {
        void ProcessScript(EntitiesCatalogContext entitiesCatalogContext);
    }
}
