/*
 * Adapts a WorkingTimeSchema to the system entity instance interface used in boolean expressions.
 * Id and Name read and write straight through to the schema's idWorkingTimeSchema and wtsName, so
 * the item keeps no copy of them. Both therefore require a non-null schema; without one they throw
 * a NullReferenceException.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
    public class WorkingTimeSchemaItem : IPrireNorSystemEntityInstance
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
            get { return _workingTimeSchema.idWorkingTimeSchema; } 
            set { _workingTimeSchema.idWorkingTimeSchema = value; }
        }

        public String Name
        {
            get { return _workingTimeSchema.wtsName; } 
            set { _workingTimeSchema.wtsName = value; }
        }

        public WorkingTimeSchemaItem(WorkingTimeSchema workingTimeSchema)
        {
            _workingTimeSchema = workingTimeSchema;
        }
    }
}
