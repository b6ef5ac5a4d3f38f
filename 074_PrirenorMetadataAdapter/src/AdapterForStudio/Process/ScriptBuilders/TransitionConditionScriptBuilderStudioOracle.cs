/*
 * Builds Oracle script text for one action on a TRANSITIONCONDITION row, keyed by the
 * guidTransitionCondition column. GetScript chooses by action type. A merge passes the
 * TransitionConditionRelational object and its guid to the Oracle merge generator. A delete passes
 * only the Id of a RelationalObjectForDelete to the Oracle delete generator.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TransitionConditionScriptBuilderStudioOracle : IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge    _merge;
        private readonly IGenericOracleDelete   _delete;

        public TransitionConditionScriptBuilderStudioOracle(IGenericOracleMerge merge
                                                , IGenericOracleDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Any action type besides Merge and Delete leaves the result as the empty string. A
        /// carried object of the wrong runtime type throws InvalidCastException at the cast.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var transitionCondition = (TransitionConditionRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(transitionCondition, transitionCondition.guidTransitionCondition, "TRANSITIONCONDITION", "guidTransitionCondition");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    script = _delete.GetDeleteScript("TRANSITIONCONDITION", "guidTransitionCondition", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
