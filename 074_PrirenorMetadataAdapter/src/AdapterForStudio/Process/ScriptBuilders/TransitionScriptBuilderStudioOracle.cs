/*
 * Produces Oracle script text for one action on a TRANSITION row keyed by guidTransition. A merge
 * passes the TransitionRelational object and its guid to the Oracle merge generator. A delete
 * calls the delete generator twice and joins the two results. The first call passes the
 * TRANSITIONCONDITION and TRANSITIONDIAGRAM tables linked through idTransition. The second call
 * covers the TRANSITION row alone.
 */
using System.Collections.Generic;

using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TransitionScriptBuilderStudioOracle: IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge    _merge;
        private readonly IGenericOracleDelete   _delete;
        
        public TransitionScriptBuilderStudioOracle(IGenericOracleMerge merge
                                                , IGenericOracleDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Any action type besides Merge and Delete yields the empty string. A carried object of
        /// the wrong type throws InvalidCastException.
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
                    // The child-table script is assigned first and the plain TRANSITION delete is
                    // appended after it, so the row's own delete comes last in the returned text.
                    // Swapping these two lines would reverse that order.
                    script = _delete.GetDeleteScript("TRANSITION", childTables, "idTransition", "guidTransition", deleteObject.Id);
                    script += _delete.GetDeleteScript("TRANSITION", "guidTransition", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
