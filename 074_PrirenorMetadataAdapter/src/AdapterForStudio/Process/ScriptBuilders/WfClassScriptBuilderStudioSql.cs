/*
 * SQL Server builder for workflow classes. Merge sends the WfClassRelational row to the generic
 * SQL merge helper with table WFCLASS and key column guidWFClass, and Delete sends only the Id to
 * the delete helper. Any other action type yields an empty string.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
	internal class WfClassScriptBuilderStudioSql : IScriptBuilderStudio
	{
		private readonly IGenericSqlMerge _merge;
		private readonly IGenericSqlDelete _delete;

		public WfClassScriptBuilderStudioSql(IGenericSqlMerge merge, IGenericSqlDelete delete)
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
					// The row's own guidWFClass is the key value that the merge matches on.
					script = _merge.GetMergeScript(wfClass, wfClass.guidWFClass, "WFCLASS", "guidWFClass");
					break;
				case ScriptActionType.Delete:
					var relationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
					// Only the Id from the delete object is used, together with the same table and
					// key column as the merge.
					script = _delete.GetDeleteScript("WFCLASS", "guidWFClass", relationalObjectForDelete.Id);
					break;
			}
			return script;
		}
	}
}
