/*
 * Turns one adapter action on a functional area position into SQL script text for the
 * FUNCTIONALAREAPOSITION table, keyed by guidFunctionalAreaPosition. GetScript picks the generator
 * from the action type. A merge casts the carried object to FunctionalAreaPositionRelational and
 * passes it with its guid to the generic merge generator. A delete casts it to
 * RelationalObjectForDelete and passes its Id to the delete-script generator.
 */
using System.Collections.Generic;

using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class FunctionalAreaPositionScriptBuilderStudioSql: IScriptBuilderStudio
    {
        private readonly IGenericSqlMerge               _merge;
        private readonly ISqlDeleteScriptGenerator      _sqlDeleteScriptGenerator;

        public FunctionalAreaPositionScriptBuilderStudioSql(IGenericSqlMerge merge
                                                            , ISqlDeleteScriptGenerator sqlDeleteScriptGenerator)
        {
            _merge = merge;
            _sqlDeleteScriptGenerator = sqlDeleteScriptGenerator;
        }

        /// <summary>
        /// Action types other than Merge or Delete leave the result as the empty string. A carried
        /// object whose runtime type does not match its case throws InvalidCastException at the
        /// cast.
        /// </summary>
        public string GetScript(AdapterAction relationalObject)
        {
            string script = string.Empty;

            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    var functionalAreaPosition = (FunctionalAreaPositionRelational)relationalObject.RelationalObject;
                    script = _merge.GetMergeScript(functionalAreaPosition, functionalAreaPosition.guidFunctionalAreaPosition, "FUNCTIONALAREAPOSITION", "guidFunctionalAreaPosition");
                    break;
                case ScriptActionType.Delete:
                    var deleteObject = (RelationalObjectForDelete)relationalObject.RelationalObject;
                    // The delete uses a dedicated position generator rather than a generic delete.
                    // Besides the guid key and Id, it receives a one-item table list holding
                    // FUNCTIONALAREA and the idFunctionalArea column.
                    script = _sqlDeleteScriptGenerator.GetFunctionalAreaPositionDeleteScript("FUNCTIONALAREAPOSITION", new List<string>() { 
                                                                                             "FUNCTIONALAREA"
                                                                                             },"idFunctionalArea", "guidFunctionalAreaPosition", deleteObject.Id);
                    break;
            }

            return script;
        }
    }
}
