/*
 * Contract that returns a delete script for a relational object. Entity values use a separate
 * method that also takes a configuration.
 */
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    interface IDeleteScriptsGenerator
    {
        string GetGenericScript(IRelationalObject relationalObject);
        string GetScriptForEntityValue(IRelationalObject relationalObject, DA.CConfiguration configuration);
    }
}
