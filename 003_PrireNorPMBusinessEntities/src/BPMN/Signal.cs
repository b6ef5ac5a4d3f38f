using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Represents a signal object.
    /// </summary>
    [Serializable]
    public class Signal : SupportingElement, ICopiable
    {
        /// <summary>
        /// Initializes a new signal.
        /// </summary>
        public Signal()
        {
            Properties = new List<Property>();
        }

        /// <summary>
        /// Gets a list of the properties of this signal.
        /// </summary>
        public List<Property> Properties
        {
            get;
            private set;
        }

        /// <summary>
        /// Copies the properties of the signal.
        /// </summary>
        public override void CopyFrom(object obj)
        {
            // Base fields are copied first; the property list is then replaced with clones, so the
            // signal and its prototype never share Property instances.
            base.CopyFrom(obj);
            Signal prototype = obj as Signal;

            if (prototype != null)
            {
                this.Properties.Clear();

                foreach (Property property in prototype.Properties)
                {
                    this.Properties.Add((Property)property.Clone());
                }
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Returns the clone of the signal.
        /// </summary>
        public override object Clone()
        {
            // A new instance plus CopyFrom keeps cloning and copying on one code path, so a new
            // field only needs handling in CopyFrom.
            Signal clone = new Signal();
            clone.CopyFrom(this);
            return clone;
        }
        #endregion
    }

}
