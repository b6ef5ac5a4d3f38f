/*
 * A BPMN manual task that only fixes ElementType to ManualTask and TaskType to Manual. It adds no
 * state, so CopyFrom defers wholly to the base.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class ManualTask : Task,
        ICopiable
    {
        public ManualTask()
        {
        }

        #region Properties

        public override ElementType ElementType
        {
            get { return ElementType.ManualTask; }
        }

        public override TaskType TaskType
        {
            get { return TaskType.Manual; }
        }

        #endregion

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
        }

        public override object Clone()
        {
            // Creates the concrete type so that the copy keeps its ManualTask identity and type
            // values.
            ManualTask clone = new ManualTask();
            clone.CopyFrom(this);
            return clone;
        }

        #endregion
    }
}
