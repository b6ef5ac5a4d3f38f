/*
 * Produces Oracle script text for one action on a TRANSITIONDIAGRAM row, keyed by the
 * guidTransitionDiagram column. GetScript switches on the action type. A merge sends the
 * TransitionDiagramRelational object and its guid to the Oracle merge generator. A delete sends
 * the Id of a RelationalObjectForDelete to the Oracle delete generator.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TransitionDiagramScriptBuilderStudioOracle : IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge    _merge;
        private readonly IGenericOracleDelete   _delete;

        public TransitionDiagramScriptBuilderStudioOracle(IGenericOracleMerge merge
                                                , IGenericOracleDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Returns the empty string when the action is neither Merge nor Delete. A mismatched
        /// carried object throws InvalidCastException at the cast.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var transitionDiagram = (TransitionDiagramRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(transitionDiagram, transitionDiagram.guidTransitionDiagram, "TRANSITIONDIAGRAM", "guidTransitionDiagram");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    script = _delete.GetDeleteScript("TRANSITIONDIAGRAM", "guidTransitionDiagram", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
