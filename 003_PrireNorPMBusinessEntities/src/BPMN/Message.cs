/*
 * Describes a message between two participants together with its own list of properties. CopyFrom
 * copies the base element data first and then a fresh clone of each property, while the sender and
 * receiver participants are shared by reference. Clone builds an empty Message and fills it
 * through CopyFrom.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Message
    /// </summary>
    [Serializable()]
    public class Message : SupportingElement, ICopiable, ICloneable
    {
        /// <summary>
        /// FromRef
        /// </summary>
        public Participant FromRef { get; set; }
        /// <summary>
        /// ToRef
        /// </summary>
        public Participant ToRef { get; set; }
        /// <summary>
        /// Properties
        /// </summary>
        public List<Property> Properties { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public Message()
        {
            // The list is created once here and its setter is private, so CopyFrom clears and
            // refills this same list rather than replacing it.
            Properties = new List<Property>();
        }

        /// <summary>
        /// Copy function
        /// </summary>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Message m = obj as Message;
            if (m != null)
            {
                Properties.Clear();
                foreach (Property p in m.Properties )
                {
                    Properties.Add((Property)p.Clone());
                }
                // FromRef and ToRef are assigned rather than cloned, so the copy and its source
                // point to the same Participant objects.
                FromRef = m.FromRef;
                ToRef = m.ToRef;
            }
        }

        /// <summary>
        /// Clone interface implementation
        /// </summary>
        public override object Clone()
        {
            Message result = new Message();
            result.CopyFrom(this);
            return result;
        }
    }
}
