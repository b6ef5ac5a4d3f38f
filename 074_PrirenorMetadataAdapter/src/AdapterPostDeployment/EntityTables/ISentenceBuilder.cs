/*
 * Common contract for anything that produces a script as one string.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    internal interface ISentenceBuilder
    {
        string GetScript(); 
    }
}
