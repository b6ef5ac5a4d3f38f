/*
 * Declares how a Guid plus a TableType is turned into that table's integer id, either as a plain
 * int or as a nullable int. It also lists the tables that TableTypeQuery holds SQL for.
 */
using System;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IRelationGuidId
    {
        int GetId(Guid id, TableType tableType);

        int? GetIdIfExists(Guid guid, TableType tableType);

        void Reset();
    }

    /// <summary>
    /// Each member needs a matching case in TableTypeQuery.GetTableTypeQuery, or that method throws
    /// for it.
    /// </summary>
    public enum TableType
    {
        Entity,

        Attrib,

        Fact,

        Application,

        Category,

        Entitybizkey,

        EntityKey,

        EntityEx,

        EntitySchema,

        EntitySchemaXsl,

        BaScopeItemDef,

        HolidaySchema,

        WorkingTimeSchema,

        WfUser,

        Phase,

        FunctionalArea,

        FunctionalAreaPosition,

        BaMultiInstanceProperty,

        BaMultiInstanceGroup,

        Transition,

        Task,

        WfClass,

        Workflow,

        BaScopeDef,

        TransitionCondition,

        WfConfig,

        TransitionDiagram,

        BaWfClass_Entity
    }
}
