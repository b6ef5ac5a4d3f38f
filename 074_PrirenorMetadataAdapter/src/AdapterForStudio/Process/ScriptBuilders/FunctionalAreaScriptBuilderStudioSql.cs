/*
 * Builds script text through the Sql merge and delete generators for one action on a
 * FUNCTIONALAREA row, keyed by guidFunctionalArea. A merge hands over the whole
 * FunctionalAreaRelational object and its guid. A delete hands over only the Id taken from a
 * RelationalObjectForDelete, so no other column of the row is needed.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class FunctionalAreaScriptBuilderStudioSql: IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge _merge;
        private readonly IGenericSqlDelete _delete;

        public FunctionalAreaScriptBuilderStudioSql(IGenericSqlMerge merge
                                                       , IGenericSqlDelete delete)
        {
            _merge = merge;
            _delete = delete;
        }

        /// <summary>
        /// Any action type besides Merge and Delete yields the empty string. A carried object of
        /// the wrong runtime type throws InvalidCastException at the cast.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var functionalArea = (FunctionalAreaRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(functionalArea, functionalArea.guidFunctionalArea, "FUNCTIONALAREA", "guidFunctionalArea");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    script = _delete.GetDeleteScript("FUNCTIONALAREA", "guidFunctionalArea", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
