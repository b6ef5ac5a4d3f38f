/*
 * A task that refers to another task through TaskRef and reports itself as a reference task.
 * Copying and cloning pass the referenced task along by reference, so a clone and its source point
 * at the same Task object rather than at separate copies.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class ReferenceTask : Task, ICopiable, ICloneable
    {
        private Task taskRef;

        public ReferenceTask():
            base()
        {
        }

        #region Properties

        public override ElementType ElementType
        {
            get { return ElementType.ReferenceTask; }
        }

        public override TaskType TaskType
        {
            get { return TaskType.Reference; }
        }

        public Task TaskRef
        {
            get 
            {
                return taskRef;
            }
            set 
            {
                taskRef = value;
            }
        }

        #endregion
       
        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            ReferenceTask task = obj as ReferenceTask;
            if (task != null)
            {
                // This is a reference copy, made only when obj is a ReferenceTask; otherwise just
                // the base fields are copied. Changes to the referenced task are seen through both
                // the clone and the source.
                this.taskRef = task.taskRef;
            }
        }
       
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            ReferenceTask clone = new ReferenceTask();
            ((ICopiable)clone).CopyFrom(this);
            return clone;
        }
        #endregion
    }
}
