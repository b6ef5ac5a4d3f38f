/*
 * Maps each TableType to the SQL used to read its ids. This is a query returning every row's Guid
 * and integer id, a query returning the largest id labelled with the table type name, and a
 * minimum id value. GetTableTypeQuery is a switch that builds a new object per call, so callers
 * can change the result freely. Every declared TableType member has a case, and only an undeclared
 * value cast to TableType reaches the default and throws. MinimiumValueId stays 0 unless a case
 * sets it.
 */
using System;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public class TableTypeQuery
    {
        /// <summary>
        /// Each query lists the Guid column first and the integer id column second, for every table
        /// type.
        /// </summary>
        public string SelectGuidId { get; set; }

        /// <summary>
        /// Yields one row: MAX of the id column, which SQL returns as NULL on an empty table, then
        /// a string literal naming the table type.
        /// </summary>
        public string SelectMaxValueId { get; set; }

        /// <summary>
        /// Only Entity, Attrib, Fact, Entitybizkey and WorkingTimeSchema set 10000, and WfUser sets
        /// 1; every other case leaves 0.
        /// </summary>
        public int MinimiumValueId { get; set; }

        /// <summary>
        /// The case order differs from the enum order, which has no effect on the result.
        /// </summary>
        public static TableTypeQuery GetTableTypeQuery(TableType tableType)
        {
            switch (tableType)
            {
                // Example: TableType.Entity gives "select guidEnt, idEnt from ENTITY", "select
                // max(idEnt), 'Entity' from Entity" and a floor of 10000. Its columns use the
                // short Ent stem rather than the full type name.
                case TableType.Entity:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidEnt, idEnt from ENTITY",
                        SelectMaxValueId = "select max(idEnt), 'Entity' from Entity",
                        MinimiumValueId = 10000
                    };

                // The extra space before from in both Attrib queries is ignored by SQL.
                case TableType.Attrib:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidAttrib, idAttrib  from Attrib",
                        SelectMaxValueId = "select max(idAttrib), 'Attrib'  from Attrib",
                        MinimiumValueId = 10000
                    };

                // Fact's columns are guid and id followed by the table name, with a 10000 floor.
                case TableType.Fact:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidFact, idFact from Fact",
                        SelectMaxValueId = "select max(idFact), 'Fact' from Fact",
                        MinimiumValueId = 10000
                    };

                // Application and Category set no MinimiumValueId, so it is 0 for both.
                case TableType.Application:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidApplication, idApplication from Application",
                        SelectMaxValueId = "select max(idApplication), 'Application' from Application"
                    };

                case TableType.Category:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidCategory, idCategory from Category",
                        SelectMaxValueId = "select max(idCategory), 'Category' from Category"
                    };

                // The table and enum member share the lowercase bizkey spelling, while the columns
                // use EntityBizKey.
                case TableType.Entitybizkey:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidEntityBizKey, idEntityBizKey from Entitybizkey",
                        SelectMaxValueId = "select max(idEntityBizKey), 'Entitybizkey' from Entitybizkey",
                        MinimiumValueId = 10000
                    };

                // EntityKey, EntityEx, EntitySchema and EntitySchemaXsl all name their columns
                // guid and id plus the table name, with no floor.
                case TableType.EntityKey:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidEntityKey, idEntityKey from EntityKey",
                        SelectMaxValueId = "select max(idEntityKey), 'EntityKey' from EntityKey"
                    };

                case TableType.EntityEx:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidEntityEx, idEntityEx from EntityEx",
                        SelectMaxValueId = "select max(idEntityEx), 'EntityEx' from EntityEx"
                    };

                case TableType.EntitySchema:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidEntitySchema, idEntitySchema from EntitySchema",
                        SelectMaxValueId = "select max(idEntitySchema), 'EntitySchema' from EntitySchema"
                    };

                case TableType.EntitySchemaXsl:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidEntitySchemaXsl, idEntitySchemaXsl from EntitySchemaXsl",
                        SelectMaxValueId = "select max(idEntitySchemaXsl), 'EntitySchemaXsl' from EntitySchemaXsl"
                    };

                // The columns drop the Ba prefix of the table name: guidScopeItemDef and
                // idScopeItemDef in BaScopeItemDef.
                case TableType.BaScopeItemDef:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidScopeItemDef, idScopeItemDef from BaScopeItemDef",
                        SelectMaxValueId = "select max(idScopeItemDef), 'BaScopeItemDef' from BaScopeItemDef"
                    };

                // HolidaySchema has no floor, unlike WorkingTimeSchema below, which sets 10000.
                case TableType.HolidaySchema:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidHolidaySchema, idHolidaySchema from HolidaySchema",
                        SelectMaxValueId = "select max(idHolidaySchema), 'HolidaySchema' from HolidaySchema"
                    };

                case TableType.WorkingTimeSchema:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidWorkingTimeSchema, idWorkingTimeSchema from WorkingTimeSchema",
                        SelectMaxValueId = "select max(idWorkingTimeSchema), 'WorkingTimeSchema' from WorkingTimeSchema",
                        MinimiumValueId = 10000
                    };

                // WfUser reads the upper-case WFUSER table with guidUser and idUser columns, and
                // it is the only case with a floor of 1.
                case TableType.WfUser:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidUser, idUser from WFUSER",
                        SelectMaxValueId = "select max(idUser), 'WfUser' from WFUSER",
                        MinimiumValueId = 1
                    };

                // Phase, FunctionalAreaPosition and Transition follow the plain column naming with
                // no floor.
                case TableType.Phase:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidPhase, idPhase from Phase",
                        SelectMaxValueId = "select max(idPhase), 'Phase' from Phase"
                    };

                case TableType.FunctionalAreaPosition:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidFunctionalAreaPosition, idFunctionalAreaPosition from FunctionalAreaPosition",
                        SelectMaxValueId = "select max(idFunctionalAreaPosition), 'FunctionalAreaPosition' from FunctionalAreaPosition"
                    };

                case TableType.Transition:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidTransition, idTransition from Transition",
                        SelectMaxValueId = "select max(idTransition), 'Transition' from Transition"
                    };

                // Both multi-instance tables drop the Ba prefix in their column names, as
                // BaScopeItemDef does.
                case TableType.BaMultiInstanceProperty:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidMultiInstanceProperty, idMultiInstanceProperty from BaMultiInstanceProperty",
                        SelectMaxValueId = "select max(idMultiInstanceProperty), 'BaMultiInstanceProperty' from BaMultiInstanceProperty"
                    };

                case TableType.BaMultiInstanceGroup:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidMultiInstanceGroup, idMultiInstanceGroup from BaMultiInstanceGroup",
                        SelectMaxValueId = "select max(idMultiInstanceGroup), 'BaMultiInstanceGroup' from BaMultiInstanceGroup"
                    };

                // Task and Workflow follow the plain column naming with no floor.
                case TableType.Task:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidTask, idTask from Task",
                        SelectMaxValueId = "select max(idTask), 'Task' from Task"
                    };

                // The leading spaces in this max query do not change its meaning.
                case TableType.FunctionalArea:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidFunctionalArea, idFunctionalArea from FunctionalArea",
                        SelectMaxValueId = "  select max(idFunctionalArea), 'FunctionalArea' from FunctionalArea"
                    };

                // The Guid column is spelled guidWFClass, while the id column is idWfClass.
                case TableType.WfClass:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidWFClass, idWfClass from WfClass",
                        SelectMaxValueId = "select max(idWfClass), 'WfClass' from WfClass"
                    };

                case TableType.Workflow:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidWorkflow, idWorkflow from Workflow",
                        SelectMaxValueId = "select max(idWorkflow), 'Workflow' from Workflow"
                    };

                // The columns are guidScopeDef and idScopeDef, again without the Ba prefix.
                case TableType.BaScopeDef:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidScopeDef, idScopeDef from BaScopeDef",
                        SelectMaxValueId = "select max(idScopeDef), 'BaScopeDef' from BaScopeDef"
                    };

                // TransitionCondition, TransitionDiagram and WfConfig follow the plain column
                // naming with no floor.
                case TableType.TransitionCondition:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidTransitionCondition, idTransitionCondition from TransitionCondition",
                        SelectMaxValueId = "select max(idTransitionCondition), 'TransitionCondition' from TransitionCondition"
                    };

                case TableType.TransitionDiagram:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidTransitionDiagram, idTransitionDiagram from TransitionDiagram",
                        SelectMaxValueId = "select max(idTransitionDiagram), 'TransitionDiagram' from TransitionDiagram"
                    };

                case TableType.WfConfig:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidWfConfig, idWfConfig from WfConfig",
                        SelectMaxValueId = "select max(idWfConfig), 'WfConfig' from WfConfig"
                    };

                // The underscore in BaWfClass_Entity is dropped from the columns, which become
                // guidWfClassEntity and idWfClassEntity.
                case TableType.BaWfClass_Entity:
                    return new TableTypeQuery()
                    {
                        SelectGuidId = "select guidWfClassEntity, idWfClassEntity from BaWfClass_Entity",
                        SelectMaxValueId = "select max(idWfClassEntity), 'BaWfClass_Entity' from BaWfClass_Entity"
                    };

                // This is reached only by an integer cast to TableType outside the 28 declared
                // members. The message then shows the bare number, as enum formatting does for
                // undeclared values.
                default:
                    throw new ApplicationException(string.Format("The TableType {0} not contains a TableTypeQuery definition", tableType));
            }
        }
    }
}
