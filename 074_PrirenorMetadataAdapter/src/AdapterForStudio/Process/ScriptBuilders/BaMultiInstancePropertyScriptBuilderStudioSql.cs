/*
 * Produces the SQL script for one multi-instance property change, with ScriptActionType deciding
 * between merge and delete. Merge hands the BaMultiInstancePropertyRelational payload and its
 * guidMultiInstanceProperty value to the generic SQL merge helper for table
 * BAMULTIINSTANCEPROPERTY. Delete takes the Id of a RelationalObjectForDelete payload and has the
 * generic SQL delete helper target that table and key column.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    class BaMultiInstancePropertyScriptBuilderStudioSql : IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge _merge;
        private readonly IGenericSqlDelete _delete;

        public BaMultiInstancePropertyScriptBuilderStudioSql(IGenericSqlMerge merge, IGenericSqlDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        public string GetScript(AdapterAction relationalObject)
        {
            // Any action type other than Merge or Delete returns this empty string.
            string scriptMerge = string.Empty;
            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    // The payload must match the action type; otherwise this cast throws
                    // InvalidCastException.
                    var baMultiInstancePropertyRelational = (BaMultiInstancePropertyRelational)relationalObject.RelationalObject;
                    scriptMerge = _merge.GetMergeScript(baMultiInstancePropertyRelational, baMultiInstancePropertyRelational.guidMultiInstanceProperty, "BAMULTIINSTANCEPROPERTY", "guidMultiInstanceProperty");
                    break;
                case ScriptActionType.Delete:
                    var RelationalObjectForDelete = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    scriptMerge = _delete.GetDeleteScript("BAMULTIINSTANCEPROPERTY", "guidMultiInstanceProperty", RelationalObjectForDelete.Id);
                    break;
            }
            return scriptMerge;
        }
    }
}
