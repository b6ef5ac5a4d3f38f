/*
 * SQL Server builder for workflow configurations. Merge passes the WfConfigRelational row to the
 * generic SQL merge helper with table WFCONFIG and key guidWfConfig, and Delete passes only the Id
 * to the delete helper. Any other action type yields an empty string.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
	internal class WfConfigScriptBuilderStudioSql : IScriptBuilderStudio
	{
		private readonly IGenericSqlMerge _merge;
		private readonly IGenericSqlDelete _delete;

		public WfConfigScriptBuilderStudioSql(IGenericSqlMerge merge, IGenericSqlDelete delete)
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
					var wfConfig = (WfConfigRelational) relationalObject.RelationalObject;
					// The row's own guidWfConfig supplies the key value that the merge matches on.
					script = _merge.GetMergeScript(wfConfig, wfConfig.guidWfConfig, "WFCONFIG", "guidWfConfig");
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					// Delete uses the same table and key column as the merge, with just the Id
					// from the delete object.
					script = _delete.GetDeleteScript("WFCONFIG", "guidWfConfig", relationalObjectForDelete.Id);
					break;
			}
			return script;
		}
	}
}
