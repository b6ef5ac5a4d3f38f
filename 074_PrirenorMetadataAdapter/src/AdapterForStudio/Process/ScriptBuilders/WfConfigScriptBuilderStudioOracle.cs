/*
 * Oracle builder for workflow configurations. Merge gives the injected merge helper the whole
 * WfConfigRelational row, keyed by guidWfConfig in table WFCONFIG. Delete gives the delete helper
 * that table, that key column and the Id. Other action types return an empty string.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
	internal class WfConfigScriptBuilderStudioOracle : IScriptBuilderStudio
	{
		private readonly IGenericOracleMerge _merge;
		private readonly IGenericOracleDelete _delete;

		public WfConfigScriptBuilderStudioOracle(IGenericOracleMerge merge, IGenericOracleDelete delete)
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
					// The key value comes from the row's guidWfConfig, so existing rows are
					// matched on that column.
					script = _merge.GetMergeScript(wfConfig, wfConfig.guidWfConfig, "WFCONFIG", "guidWfConfig");
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					// Delete carries only the Id, so no row data is needed to build the script.
					script = _delete.GetDeleteScript("WFCONFIG", "guidWfConfig", relationalObjectForDelete.Id);
					break;
			}
			return script;
		}
	}
}
