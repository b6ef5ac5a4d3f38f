using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Reference (Call Activity) Sub-Process: points at another sub-process of the model.
    /// </summary>
    [Serializable()]
    public class ReferenceSubProcess : SubProcess, ICopiable, ICloneable
    {
        public override ElementType ElementType
        {
            get
            {
                return ElementType.ReferenceSubProcess;
            }
        }

        public override SubProcessType SubProcessType
        {
            get
            {
                return SubProcessType.Reference;
            }
        }

        /// <summary>
        /// Referenced sub-process; copies share the same target rather than cloning it.
        /// </summary>
        public SubProcess SubProcessRef { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            ReferenceSubProcess o = obj as ReferenceSubProcess;
            if (o != null)
            {
                SubProcessRef = o.SubProcessRef;
            }
        }

        public override object Clone()
        {
            ReferenceSubProcess result = new ReferenceSubProcess();
            result.CopyFrom(this);
            return result;
        }
    }
}
