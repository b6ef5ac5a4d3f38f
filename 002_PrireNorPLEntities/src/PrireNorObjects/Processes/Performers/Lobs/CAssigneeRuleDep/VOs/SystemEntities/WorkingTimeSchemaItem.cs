/*
 * Wraps a loaded WorkingTimeSchema for the "WORKINGTIMESCHEMA" source so the assignee rule manager
 * can handle it as an ISystemEntity.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class WorkingTimeSchemaItem : ISystemEntity
    {
        private WorkingTimeSchema _workingTimeSchema;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public WorkingTimeSchema WorkingTimeSchema
        {
            get { return _workingTimeSchema; }
            set { _workingTimeSchema = value; }
        }

        public int Id
        {
            // Forwards to idWorkingTimeSchema, so setting Id writes through to the wrapped schema,
            // and a null schema makes either accessor throw.
            get { return _workingTimeSchema.idWorkingTimeSchema; }
            set { _workingTimeSchema.idWorkingTimeSchema = value; }
        }

        public WorkingTimeSchemaItem(WorkingTimeSchema workingTimeSchema)
        {
            _workingTimeSchema = workingTimeSchema;
        }
    }
}
