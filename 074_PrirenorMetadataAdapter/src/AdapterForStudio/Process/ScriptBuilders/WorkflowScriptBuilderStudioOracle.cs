/*
 * Oracle builder for workflows. Merge hands the WorkflowRelational row to the injected merge
 * helper with table WORKFLOW and key guidWorkflow, and Delete asks the delete helper for a script
 * on that key. Other action types return an empty string.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
	internal class WorkflowScriptBuilderStudioOracle : IScriptBuilderStudio
	{
		private readonly IGenericOracleMerge _merge;
		private readonly IGenericOracleDelete _delete;

		public WorkflowScriptBuilderStudioOracle(IGenericOracleMerge merge, IGenericOracleDelete delete)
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
					// The key value is the row's own guidWorkflow, so the merge matches existing
					// rows on that column.
					script = _merge.GetMergeScript(workflow, workflow.guidWorkflow, "WORKFLOW", "guidWorkflow");
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					// This Oracle delete names only the WORKFLOW table, unlike the SQL Server
					// builder, which also passes a dependent table.
					script = _delete.GetDeleteScript("WORKFLOW", "guidWorkflow", relationalObjectForDelete.Id);
					break;
			}
			return script;
		}
	}
}
