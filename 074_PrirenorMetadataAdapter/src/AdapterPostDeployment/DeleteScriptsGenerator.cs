/*
 * Builds SQL text for removing rows after deployment and returns it without running it. Entity
 * values get a hard DELETE keyed by their GUID. Their table is found through a map from idEnt to
 * entSrc, which is read once from the entity table through the data provider factory. Every other
 * supported relational object gets a soft delete that sets DELETED = 1 by its integer id. That
 * generic path works only when three things agree: the table name derived from the object's type,
 * a key in the table-to-id-column map, and a branch in the type switch that yields the id. Either
 * method returns an empty string when it cannot build a statement.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using ApplicationRelational = Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational.ApplicationRelational;
using CategoryRelational = Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational.CategoryRelational;
using Prirenor.MD.Persistence;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    /// <summary>
    /// Registered as a singleton, so the cached id-to-table map held by this instance is shared by
    /// every caller.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DeleteScriptsGenerator : IDeleteScriptsGenerator
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        /// <summary>
        /// Maps each table name to its id column for the soft-delete WHERE clause; it is built once
        /// in the constructor.
        /// </summary>
        private Dictionary<string, string> _columnMapper;
        /// <summary>
        /// Cache mapping idEnt to entSrc; it stays null until the first entity-value call loads it.
        /// </summary>
        private Dictionary<int, string> _idTableMapper;
        public DeleteScriptsGenerator(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
            _columnMapper = GetColumnIdMapper();
            // Left null so that construction runs no database query; the map is loaded on first
            // use.
            _idTableMapper = null;
        }

        /// <summary>
        /// Entity values live in per-entity tables, so the target table comes from FinalEnt rather
        /// than from the object's type.
        /// </summary>
        public string GetScriptForEntityValue(IRelationalObject relationalObject, CConfiguration configuration)
        {
            var idTableMapper = GetIdTableMapper(configuration);
            // Direct cast: passing any other IRelationalObject type throws InvalidCastException
            // here.
            var entityValuesRelationalAdapter = (EntityValuesRelationalAdapter)relationalObject;
            // No statement is built when the entity id is missing from the map or the value has no
            // GUID, since then neither the table nor the row can be identified.
            if (!idTableMapper.ContainsKey(entityValuesRelationalAdapter.FinalEnt) || entityValuesRelationalAdapter.GuidEntityValue == Guid.Empty)
            {
                return string.Empty;
            }
            // Upper-cased before the guid column lookup and before it goes into the SQL; for
            // example, FinalEnt 10005 mapped to "Customer" gives CUSTOMER.
            var tableName = idTableMapper[entityValuesRelationalAdapter.FinalEnt].ToUpper();
            var guidColumn = AdapterPersisterCommon.GetGuidColumn(tableName);
            // The GUID is written in its default hyphenated form, lower-cased, and quoted as a
            // string literal.
            return $"DELETE FROM {tableName} WHERE {guidColumn} = '{entityValuesRelationalAdapter.GuidEntityValue.ToString().ToLower()}'";
        }

        /// <summary>
        /// Soft delete: rows are flagged with DELETED = 1, not removed.
        /// </summary>
        public string GetGenericScript(IRelationalObject relationalObject)
        {
            var tableName = AdapterPersisterCommon.GetTableName(relationalObject.GetType());
            var tableId = GetTableId(relationalObject);
            // Returns empty when the derived table name has no key in the column map (the lookup
            // is case-sensitive) or when GetTableId returned -1 for a type it does not handle.
            if (!_columnMapper.ContainsKey(tableName) || tableId < 0)
            {
                return string.Empty;
            }
            // For example, an AttribRelationalAdapter with IdAttrib 42 whose table name resolves
            // to "Attrib" yields UPDATE ATTRIB SET DELETED = 1 WHERE IDATTRIB = 42.
            return $"UPDATE {tableName.ToUpper()} SET DELETED = 1 WHERE {_columnMapper[tableName].ToUpper()} = {tableId}";
        }

        /// <summary>
        /// Type switch from a relational class to its integer primary key; the first matching "is"
        /// test wins, and -1 marks a type it does not handle.
        /// </summary>
        private int GetTableId(IRelationalObject relationalObject)
        {
            if (relationalObject is ApplicationRelational)
            {
                return ((ApplicationRelational)relationalObject).IdApplication.Value;
            }
            else if (relationalObject is AttribRelationalAdapter)
            {
                return ((AttribRelationalAdapter)relationalObject).IdAttrib;
            }
            else if (relationalObject is BaMultiInstanceGroupRelational)
            {
                return ((BaMultiInstanceGroupRelational)relationalObject).idMultiInstanceGroup;
            }
            else if (relationalObject is BaMultiInstancePropertyRelational)
            {
                return ((BaMultiInstancePropertyRelational)relationalObject).idMultiInstanceProperty;
            }
            else if (relationalObject is BaWfClassEntityRelational)
            {
                return ((BaWfClassEntityRelational)relationalObject).IdWfClassEntity;
            }
            else if (relationalObject is CategoryRelational)
            {
                return ((CategoryRelational)relationalObject).IdCategory.Value;
            }
            else if (relationalObject is EntityRelationalAdapter)
            {
                return ((EntityRelationalAdapter)relationalObject).IdEnt;
            }
            else if (relationalObject is EntityBizKeyRelationalAdapter)
            {
                return ((EntityBizKeyRelationalAdapter)relationalObject).IdEntityBizKey;
            }
            else if (relationalObject is EntityKeyRelationalAdapter)
            {
                return ((EntityKeyRelationalAdapter)relationalObject).IdentityKey;
            }
            else if (relationalObject is EntityExRelationalAdapter)
            {
                return ((EntityExRelationalAdapter)relationalObject).IdEntityEx;
            }
            else if (relationalObject is EntitySchemaRelationalAdapter)
            {
                return ((EntitySchemaRelationalAdapter)relationalObject).IdEntitySchema;
            }
            else if (relationalObject is EntitySchemaXslRelationalAdapter)
            {
                return ((EntitySchemaXslRelationalAdapter)relationalObject).IdEntitySchemaXsl;
            }
            else if (relationalObject is FactRelationalAdapter)
            {
                return ((FactRelationalAdapter)relationalObject).IdFact;
            }
            else if (relationalObject is FunctionalAreaRelational)
            {
                return ((FunctionalAreaRelational)relationalObject).idFunctionalArea;
            }
            else if (relationalObject is FunctionalAreaPositionRelational)
            {
                return ((FunctionalAreaPositionRelational)relationalObject).idFunctionalAreaPosition;
            }
            else if (relationalObject is HolidayRelationalAdapter)
            {
                return ((HolidayRelationalAdapter)relationalObject).IdHolidaySchema;
            }
            else if (relationalObject is MultiInstanceExitModeRelational)
            {
                return ((MultiInstanceExitModeRelational)relationalObject).idMultiInstanceExitMode;
            }
            else if (relationalObject is PhaseRelational)
            {
                return ((PhaseRelational)relationalObject).idPhase;
            }
            else if (relationalObject is ScopeDefinitionRelational)
            {
                return ((ScopeDefinitionRelational)relationalObject).IdScopeDef;
            }
            else if (relationalObject is ScopeDefinitionItemRelational)
            {
                return ((ScopeDefinitionItemRelational)relationalObject).IdScopeItemDef;
            }
            else if (relationalObject is TaskRelational)
            {
                return ((TaskRelational)relationalObject).idTask;
            }
            else if (relationalObject is TransitionRelational)
            {
                return ((TransitionRelational)relationalObject).idTransition;
            }
            else if (relationalObject is TransitionConditionRelational)
            {
                return ((TransitionConditionRelational)relationalObject).idTransitionCondition;
            }
            else if (relationalObject is TransitionDiagramRelational)
            {
                return ((TransitionDiagramRelational)relationalObject).idTransitionDiagram;
            }
            else if (relationalObject is WfClassRelational)
            {
                return ((WfClassRelational)relationalObject).idWfClass;
            }
            else if (relationalObject is WfConfigRelational)
            {
                return ((WfConfigRelational)relationalObject).idWfConfig;
            }
            else if (relationalObject is WorkCalendarRelationalAdapter)
            {
                return ((WorkCalendarRelationalAdapter)relationalObject).IdWorkingTimeSchema;
            }
            else if (relationalObject is WorkflowRelational)
            {
                return ((WorkflowRelational)relationalObject).idWorkflow;
            }
            // GetGenericScript treats any negative result as "no script", so a stored negative id
            // would also produce an empty string.
            return -1;
        }

        /// <summary>
        /// Each key must match what AdapterPersisterCommon.GetTableName returns for its relational
        /// type, including irregular names such as BaWfClass_Entity and BAScopeDef; the column
        /// names are upper-cased later, when the SQL is built.
        /// </summary>
        private Dictionary<string, string> GetColumnIdMapper()
        {
            return new Dictionary<string, string>
            {
                { "Application", "idApplication" },
                { "Attrib", "idAttrib" },
                { "BaMultiInstanceGroup", "idMultiInstanceGroup" },
                { "BaMultiInstanceProperty", "idMultiInstanceProperty" },
                { "BaWfClass_Entity", "idWfClassEntity" },
                { "Category", "idCategory" },
                { "Entity", "idEnt" },
                { "EntityBizKey", "idEntityBizKey" },
                { "EntityKey", "idEntityKey" },
                { "EntityEx", "idEntityEx" },
                { "EntitySchema", "idEntitySchema" },
                { "EntitySchemaXsl", "idEntitySchemaXsl" },
                { "Fact", "idFact" },
                { "FunctionalArea", "idFunctionalArea" },
                { "FunctionalAreaPosition", "idFunctionalAreaPosition" },
                { "HolidaySchema", "idHolidaySchema" },
                { "MultiInstanceExitMode", "idMultiInstanceExitMode" },
                { "Phase", "idPhase" },
                { "BAScopeDef", "idScopeDef" },
                { "BAScopeItemDef", "idScopeItemDef" },
                { "Task", "idTask" },
                { "Transition", "idTransition" },
                { "TransitionCondition", "idTransitionCondition" },
                { "TransitionDiagram", "idTransitionDiagram" },
                { "WfClass", "idWfClass" },
                { "WfConfig", "idWfConfig" },
                { "WorkingTimeSchema", "idWorkingTimeSchema" },
                { "Workflow", "idWorkflow" },
            };
        }

        /// <summary>
        /// Loads the map on the first call, then returns the cached map on every later call,
        /// whatever configuration that call passes.
        /// </summary>
        private Dictionary<int, string> GetIdTableMapper(CConfiguration configuration)
        {
            if (_idTableMapper == null)
            {
                _idTableMapper = LoadIdTableMapper(configuration);
            }
            return _idTableMapper;
        }

        private Dictionary<int, string> LoadIdTableMapper(CConfiguration configuration)
        {
            // A data provider built for the given configuration runs the query.
            var dataProvider = _dataProviderFactory.CreateDataProvider(configuration);
            Dictionary<int, string> result = new Dictionary<int, string>();
            // Reads every entity's id and source table name; only the first table of the returned
            // data set is used.
            var table = dataProvider.RunQuery("select idEnt, entSrc from entity ", "guidtables").Tables[0];
            foreach (System.Data.DataRow row in table.Rows)
            {
                // row[0] goes through Convert.ToInt32 and row[1] through ToString; Dictionary.Add
                // throws if the query returns the same idEnt twice.
                result.Add(Convert.ToInt32(row[0]), row[1].ToString());
            }

            return result;
        }
    }
}
