/*
 * Produces Oracle script text for one action on a PHASE row, keyed by the guidPhase column.
 * GetScript switches on the action type. A merge sends the PhaseRelational object and its
 * guidPhase to the Oracle merge generator. A delete sends the Id of a RelationalObjectForDelete to
 * the Oracle delete generator.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class PhaseScriptBuilderStudioOracle: IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge    _merge;
        private readonly IGenericOracleDelete   _delete;
        
        public PhaseScriptBuilderStudioOracle(IGenericOracleMerge merge
                                                , IGenericOracleDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Action types other than Merge or Delete return the empty string. A carried object of the
        /// wrong type throws InvalidCastException.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var phase = (PhaseRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(phase, phase.guidPhase, "PHASE", "guidPhase");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    script = _delete.GetDeleteScript("PHASE", "guidPhase", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
