/*
 * Oracle script builder for workflow classes. Merge passes the whole WfClassRelational row to the
 * injected generic merge helper, with table WFCLASS keyed by guidWFClass. Delete asks the injected
 * delete helper for a script removing the row with that key. Other action types return an empty
 * string.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
	internal class WfClassScriptBuilderStudioOracle : IScriptBuilderStudio
	{
		private readonly IGenericOracleMerge _merge;
		private readonly IGenericOracleDelete _delete;

		public WfClassScriptBuilderStudioOracle(IGenericOracleMerge merge, IGenericOracleDelete delete)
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
					var wfClass = (WfClassRelational) relationalObject.RelationalObject;
					// The key value is read from the row itself, so the merge matches existing
					// rows on guidWFClass.
					script = _merge.GetMergeScript(wfClass, wfClass.guidWFClass, "WFCLASS", "guidWFClass");
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					// Delete needs only the Id carried by RelationalObjectForDelete, not a full
					// row.
					script = _delete.GetDeleteScript("WFCLASS", "guidWFClass", relationalObjectForDelete.Id);
					break;
			}
			return script;
		}
	}
}
