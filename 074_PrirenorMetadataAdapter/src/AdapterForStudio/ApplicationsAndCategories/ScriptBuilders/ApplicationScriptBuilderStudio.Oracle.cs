/*
 * Builds the Oracle script that deletes an application by formatting the relational object's Id
 * into the DeleteApplicationOracle resource template. The result is one line with a trailing line
 * break.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using System.Text;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.ScriptBuilders
{
    class ApplicationScriptBuilderStudioOracle : IScriptBuilderStudio
    {
        public string GetScript(Interfaces.Model.Base.AdapterAction relationalObject)
        {
            StringBuilder sb = new StringBuilder();
            // The cast throws InvalidCastException unless the action carries a
            // RelationalObjectForDelete.
            RelationalObjectForDelete relationalApplication = (RelationalObjectForDelete)relationalObject.RelationalObject;
            sb.AppendLine(string.Format(ScripBuildersResource.DeleteApplicationOracle, relationalApplication.Id));
            return sb.ToString();
        }
    }
}
