/*
 * SQL Server builder for workflows. Merge passes the WorkflowRelational row to the generic SQL
 * merge helper keyed by guidWorkflow in table WORKFLOW. Delete uses the dependency-aware delete
 * helper, and any other action type yields an empty string.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
	internal class WorkflowScriptBuilderStudioSql : IScriptBuilderStudio
	{
		private readonly IGenericSqlMerge _merge;
		private readonly IGenericSqlDelete _delete;

		public WorkflowScriptBuilderStudioSql(IGenericSqlMerge merge, IGenericSqlDelete delete)
		{
			_merge = merge;
			_delete = delete;
		}

		public string GetScript(AdapterAction relationalObject)
		{
			var script = string.Empty;
			switch (relationalObject.ScriptActionType)
			{
				case ScriptActionType.Merge:
					var workflow = (WorkflowRelational) relationalObject.RelationalObject;
					// The row's guidWorkflow is the key value that the merge matches on.
					script = _merge.GetMergeScript(workflow, workflow.guidWorkflow, "WORKFLOW", "guidWorkflow");
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					// Alongside the WORKFLOW table, its key column and the Id, the helper receives
					// one dependent table, BAOFFACCESS, and the column idWorkflow. Adding entries
					// to the list extends the dependent tables passed to the helper.
					script = _delete.GetDeleteWithDependencesScript("WORKFLOW", new System.Collections.Generic.List<string>() {"BAOFFACCESS"}, "idWorkflow", "guidWorkflow", relationalObjectForDelete.Id);
					break;
			}
			return script;
		}
	}
}
