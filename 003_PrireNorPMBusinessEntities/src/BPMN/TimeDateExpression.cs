/*
 * An Expression subtype that adds no state of its own. Clone creates a new instance and fills it
 * through whatever CopyFrom the ICopiable interface resolves to.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class TimeDateExpression : Expression
    {
        public TimeDateExpression():
            base()
        {
        }

        public override object Clone()
        {
            TimeDateExpression clone = new TimeDateExpression();
            ((ICopiable)clone).CopyFrom(this);
            return clone;
        }
    }
}
