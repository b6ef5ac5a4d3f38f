/*
 * Produces script text through the Sql generators for one action on a PHASE row, keyed by
 * guidPhase. A merge passes the PhaseRelational object and its guid to the merge generator. A
 * delete passes the RelationalObjectForDelete Id to the delete generator, which deletes by that
 * key alone.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class PhaseScriptBuilderStudioSql: IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge    _merge;
        private readonly IGenericSqlDelete   _delete;

        public PhaseScriptBuilderStudioSql(IGenericSqlMerge merge
                                                , IGenericSqlDelete delete
)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Returns the empty string unless the action is Merge or Delete. A mismatched carried
        /// object throws InvalidCastException at the cast.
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
