/*
 * Produces the SQL script for one multi-instance group change, choosing merge or delete from the
 * action's ScriptActionType. Merge passes the BaMultiInstanceGroupRelational payload and its
 * guidMultiInstanceGroup value to the generic SQL merge helper for table BAMULTIINSTANCEGROUP.
 * Delete reads the Id from a RelationalObjectForDelete payload and asks the generic SQL delete
 * helper for a delete on that table and key column.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    class BaMultiInstanceGroupScriptBuilderStudioSql : IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge _merge;
        private readonly IGenericSqlDelete _delete;

        public BaMultiInstanceGroupScriptBuilderStudioSql(IGenericSqlMerge merge, IGenericSqlDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        public string GetScript(AdapterAction relationalObject)
        {
            // Any action type other than Merge or Delete leaves this empty string as the result.
            string scriptMerge = string.Empty;
            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    // The payload type must agree with ScriptActionType, or this cast throws
                    // InvalidCastException.
                    var baMultiInstanceGroupRelational = (BaMultiInstanceGroupRelational)relationalObject.RelationalObject;
                    scriptMerge = _merge.GetMergeScript(baMultiInstanceGroupRelational, baMultiInstanceGroupRelational.guidMultiInstanceGroup, "BAMULTIINSTANCEGROUP", "guidMultiInstanceGroup");
                    break;
                case ScriptActionType.Delete:
                    var RelationalObjectForDelete = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    scriptMerge = _delete.GetDeleteScript("BAMULTIINSTANCEGROUP", "guidMultiInstanceGroup", RelationalObjectForDelete.Id);
                    break;
            }
            return scriptMerge;
        }
    }
}
