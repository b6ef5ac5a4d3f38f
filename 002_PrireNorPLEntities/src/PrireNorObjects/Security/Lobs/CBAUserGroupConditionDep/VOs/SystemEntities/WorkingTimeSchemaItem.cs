/*
 * Adapts a loaded WorkingTimeSchema to ISystemEntity so the manager can return it inside a value
 * object. Id forwards to idWorkingTimeSchema, and that number is what Serialize stores.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// WorkingTimeSchemaItem
    /// </summary>
    public class WorkingTimeSchemaItem : ISystemEntity
    {
        /// <summary>
        /// Holds the schema passed to the constructor; if it is null, Id throws a
        /// NullReferenceException on get or set.
        /// </summary>
        private WorkingTimeSchema _workingTimeSchema;
        /// <summary>
        /// Gets or sets the value of WorkingTimeSchema
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public WorkingTimeSchema WorkingTimeSchema
        {
            get { return _workingTimeSchema; }
            set { _workingTimeSchema = value; }
        }

        /// <summary>
        /// WorkingTimeSchemaId
        /// </summary>
        public int Id
        {
            // Both accessors forward to the wrapped schema, so writing Id changes
            // idWorkingTimeSchema on the shared object rather than on a local copy.
            get { return _workingTimeSchema.idWorkingTimeSchema; }
            set { _workingTimeSchema.idWorkingTimeSchema = value; }
        }

        /// <summary>
        /// WorkingTimeSchemaItem
        /// </summary>
        /// <param name="workingTimeSchema">workingTimeSchema</param>
        public WorkingTimeSchemaItem(WorkingTimeSchema workingTimeSchema)
        {
            _workingTimeSchema = workingTimeSchema;
        }
    }
}
