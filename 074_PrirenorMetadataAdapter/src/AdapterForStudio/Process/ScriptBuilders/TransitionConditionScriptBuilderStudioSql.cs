/*
 * Builds script text through the Sql merge and delete generators for one action on a
 * TRANSITIONCONDITION row, keyed by guidTransitionCondition. A merge hands over the
 * TransitionConditionRelational object and its guid. A delete hands over only the Id carried by a
 * RelationalObjectForDelete.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TransitionConditionScriptBuilderStudioSql: IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge   _merge;
        private readonly IGenericSqlDelete  _delete;

        public TransitionConditionScriptBuilderStudioSql(IGenericSqlMerge merge
                                                , IGenericSqlDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Action types other than Merge or Delete yield the empty string. A carried object that is
        /// not the type its case casts to throws InvalidCastException.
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
