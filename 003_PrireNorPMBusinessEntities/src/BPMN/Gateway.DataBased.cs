/*
 * A data-based exclusive gateway that adds a marker-visibility flag and a default gate to
 * ExclusiveGateway. Clone creates an empty gateway and runs CopyFrom on it. CopyFrom first lets
 * the base copy its state. It then links the default gate to one of this gateway's own gates,
 * rather than keeping the other instance's gate object.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
 
    public class DataBasedGateway : ExclusiveGateway,
        ICopiable
    {
        private bool markerVisible;
        private Gate defaultGate;

        public DataBasedGateway()
        {

        }

        #region Properties

        public override ElementType ElementType
        {
            get { return ElementType.DataBasedGateway; }
        }

        public override ExclusiveType ExclusiveType
        {
            get { return ExclusiveType.Data; }
        }

        public Gate DefaultGate
        {
            get
            {
                return defaultGate;
            }
            set
            {
                defaultGate = value;
            }
        }

        public bool MarkerVisible
        {
            get
            {
                return markerVisible;
            }
            set
            {
                markerVisible = value;
            }
        }

        #endregion
        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            // When obj is not a DataBasedGateway, only the base copy applies.
            DataBasedGateway other = obj as DataBasedGateway;

            if (other != null)
            {
                // Cleared before matching, so that when the source has no default, or no gate
                // matches, the result has none instead of a stale one.
                defaultGate = null;
                MarkerVisible = other.MarkerVisible;

                if (other.defaultGate != null)
                {
                    // Gates is searched only after base.CopyFrom has run. The default becomes the
                    // first gate whose outgoing sequence flow Id compares equal to that of the
                    // source's default gate.
                    foreach (Gate gate in Gates)
                    {
                        if (gate.OutgoingSequenceFlowRef.Id.CompareTo(other.defaultGate.OutgoingSequenceFlowRef.Id) == 0)
                        {
                            defaultGate = gate;
                            break;
                        }
                    }
                }
            }
        }

        public override object Clone()
        {
            DataBasedGateway clone = new DataBasedGateway();
            clone.CopyFrom(this);
            return clone;
        }

        #endregion
    }
}
