/*
 * Produces script text through the Sql generators for one action on a TRANSITION row keyed by
 * guidTransition. A merge hands the TransitionRelational object and its guid to the merge
 * generator. A delete makes two delete-generator calls and concatenates them. The first call names
 * the TRANSITIONCONDITION and TRANSITIONDIAGRAM tables and the idTransition link column. The
 * second call targets TRANSITION by guid only.
 */
using System.Collections.Generic;

using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TransitionScriptBuilderStudioSql: IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge   _merge;
        private readonly IGenericSqlDelete  _delete;
        
        public TransitionScriptBuilderStudioSql(IGenericSqlMerge merge
                                                , IGenericSqlDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Returns the empty string for action types other than Merge and Delete. A mismatched
        /// carried object throws InvalidCastException at the cast.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var transition = (TransitionRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(transition, transition.guidTransition, "TRANSITION", "guidTransition");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;

                    var childTables = new List<string>
                                      {
                                          "TRANSITIONCONDITION",
                                          "TRANSITIONDIAGRAM"
                                      };
                    // Assigning the child-table script here and appending the TRANSITION delete
                    // next fixes the order, with the row's own delete placed last. No separator is
                    // added between the two generated strings.
                    script = _delete.GetDeleteScript("TRANSITION", childTables, "idTransition", "guidTransition", deleteObject.Id);
                    script += _delete.GetDeleteScript("TRANSITION", "guidTransition", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
