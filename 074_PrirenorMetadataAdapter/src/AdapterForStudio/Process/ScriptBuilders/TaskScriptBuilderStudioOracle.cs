/*
 * Produces Oracle script text for one action on a TASK row identified by guidTask. A merge sends
 * the TaskRelational object and its guidTask to the generic merge generator. A delete concatenates
 * two generated scripts. The first is the task-associated-data script from the dedicated Oracle
 * generator. The second is the generic delete-with-dependences script for TASK over the
 * BAMULTIINSTANCEGROUP and BAMULTIINSTANCEPROPERTY tables, linked through idMultiInstanceProperty.
 */
using System.Collections.Generic;

using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TaskScriptBuilderStudioOracle : IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge _merge;
        private readonly IGenericOracleDelete _delete;
        private readonly IOracleDeleteScriptGenerator _oracleDeleteScriptGenerator;

        public TaskScriptBuilderStudioOracle(IGenericOracleMerge merge
                                                , IGenericOracleDelete delete
                                                , IOracleDeleteScriptGenerator oracleDeleteScriptGenerator)
        {
            _merge = merge;
            _delete = delete;
            _oracleDeleteScriptGenerator = oracleDeleteScriptGenerator;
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
                    var task = (TaskRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(task, task.guidTask, "TASK", "guidTask");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    var tables = new List<string>()
                    {
                        "BAMULTIINSTANCEGROUP",
                        "BAMULTIINSTANCEPROPERTY"
                    };
                    // This script is assigned first so the associated-data text comes before the
                    // TASK delete in the returned string. The next line appends with no separator,
                    // so statement separation depends on what each generator returns.
                    script = _oracleDeleteScriptGenerator.GetTaskAssociatedDataDeleteScript(deleteObject.Id);
                    script += _delete.GetDeleteWithDependencesScript("TASK", tables, "idMultiInstanceProperty", "guidTask", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
