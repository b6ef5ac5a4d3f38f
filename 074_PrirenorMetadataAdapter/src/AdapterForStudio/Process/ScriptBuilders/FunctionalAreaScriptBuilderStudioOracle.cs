/*
 * Builds Oracle script text for one action on a row of the FUNCTIONALAREA table, keyed by the
 * guidFunctionalArea column. GetScript chooses by action type. A merge passes the
 * FunctionalAreaRelational object and its guid to the Oracle merge generator. A delete passes only
 * the Id of a RelationalObjectForDelete to the Oracle delete generator.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class FunctionalAreaScriptBuilderStudioOracle: IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge _merge;
        private readonly IGenericOracleDelete _delete;

        public FunctionalAreaScriptBuilderStudioOracle(IGenericOracleMerge merge
                                                       , IGenericOracleDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Returns the empty string for any action type other than Merge and Delete. If the carried
        /// object is not the type its case expects, the cast throws InvalidCastException.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var functionalArea = (FunctionalAreaRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(functionalArea, functionalArea.guidFunctionalArea, "FUNCTIONALAREA", "guidFunctionalArea");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    script = _delete.GetDeleteScript("FUNCTIONALAREA", "guidFunctionalArea", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
