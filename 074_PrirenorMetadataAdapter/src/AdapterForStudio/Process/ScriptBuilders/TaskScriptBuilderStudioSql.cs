/*
 * Produces script text through the Sql generators for one action on a TASK row keyed by guidTask.
 * A merge passes the TaskRelational object and its guid to the merge generator. A delete joins two
 * pieces of script. The first is the task-associated-data script from the dedicated Sql generator.
 * The second is the generic delete-with-dependences script for TASK, given the
 * BAMULTIINSTANCEGROUP and BAMULTIINSTANCEPROPERTY tables and the idMultiInstanceProperty column.
 */
using System.Collections.Generic;

using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class TaskScriptBuilderStudioSql: IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge               _merge;
        private readonly IGenericSqlDelete              _delete;
        private readonly ISqlDeleteScriptGenerator      _sqlDeleteScriptGenerator;

        public TaskScriptBuilderStudioSql(IGenericSqlMerge merge
                                                , IGenericSqlDelete delete
                                                , ISqlDeleteScriptGenerator sqlDeleteScriptGenerator)
        {
            _merge = merge;
            _delete = delete;
            _sqlDeleteScriptGenerator = sqlDeleteScriptGenerator;
        }

        /// <summary>
        /// Returns the empty string for action types other than Merge and Delete. A carried object
        /// that does not match its case throws InvalidCastException.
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
                    // The order is fixed by assigning here and appending on the next line, so the
                    // associated-data script always precedes the TASK delete. Nothing is inserted
                    // between the two strings.
                    script = _sqlDeleteScriptGenerator.GetTaskAssociatedDataDeleteScript(deleteObject.Id);
                    script += _delete.GetDeleteWithDependencesScript("TASK", tables, "idMultiInstanceProperty", "guidTask", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
