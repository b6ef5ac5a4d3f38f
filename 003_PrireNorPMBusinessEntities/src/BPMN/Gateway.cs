/*
 * Abstract BPMN 1.x gateway that owns a list of gates; subclasses name the gateway kind.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x gateway: a flow object with gates.
    /// </summary>
    [Serializable]
    public abstract class Gateway : FlowObject
    {
        protected Gateway()
        {
            Gates = new List<Gate>();
        }

        public List<Gate> Gates { get; private set; }

        public abstract GatewayType GatewayType { get; }

        public override FlowObjectType FlowObjectType
        {
            get { return FlowObjectType.Gateway; }
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Gateway gateway = obj as Gateway;
            if (gateway != null)
            {
                // Clearing first makes the copy replace the gates rather than add to them. Each
                // gate is cloned, so the two gateways never share a Gate.
                Gates.Clear();
                foreach (Gate gate in gateway.Gates)
                {
                    Gates.Add((Gate)gate.Clone());
                }
            }
        }
    }
}
