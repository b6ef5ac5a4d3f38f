/*
 * Produces the Oracle script for one functional area position change, with ScriptActionType
 * choosing the path. Merge goes through the generic Oracle merge helper on FUNCTIONALAREAPOSITION,
 * keyed by guidFunctionalAreaPosition. Delete does not use a generic delete helper. Instead it
 * calls a dedicated generator that receives the position table and key column, the related
 * FUNCTIONALAREA table, the idFunctionalArea column, and the Id to remove.
 */
using System.Collections.Generic;

using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders
{
    internal class FunctionalAreaPositionScriptBuilderStudioOracle : IScriptBuilderStudio
    {
        private readonly IGenericOracleMerge _merge;
        private readonly IOracleDeleteScriptGenerator _oracleDeleteScriptGenerator;

        public FunctionalAreaPositionScriptBuilderStudioOracle(
            IGenericOracleMerge merge, 
            IOracleDeleteScriptGenerator oracleDeleteScriptGenerator
        )
        {
            _merge = merge;
            _oracleDeleteScriptGenerator = oracleDeleteScriptGenerator;
        }

        public string GetScript(AdapterAction relationalObject)
        {
            // Action types other than Merge and Delete return this empty string.
            string scriptMerge = string.Empty;
            switch (relationalObject.ScriptActionType)
            {
                case ScriptActionType.Merge:
                    // The payload must match the action type; otherwise this cast throws
                    // InvalidCastException.
                    var functionalAreaPositionRelational = (FunctionalAreaPositionRelational) relationalObject.RelationalObject;
                    scriptMerge = _merge.GetMergeScript(functionalAreaPositionRelational,
                                                      functionalAreaPositionRelational.guidFunctionalAreaPosition, "FUNCTIONALAREAPOSITION", "guidFunctionalAreaPosition");
                    break;
                case ScriptActionType.Delete:
                    var RelationalObjectForDelete = (RelationalObjectForDelete) relationalObject.RelationalObject;
                    // The related tables are passed as a list, which here holds one entry,
                    // FUNCTIONALAREA. They are passed together with the idFunctionalArea column
                    // and the position's key column and Id.
                    scriptMerge = _oracleDeleteScriptGenerator.GetFunctionalAreaPositionDeleteScript(
                        "FUNCTIONALAREAPOSITION", new List<string> { "FUNCTIONALAREA" }, "idFunctionalArea",
                        "guidFunctionalAreaPosition", RelationalObjectForDelete.Id);
                    break;
            }
            return scriptMerge;
        }
    }
}
