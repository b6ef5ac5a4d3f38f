/*
 * Base for shapes of BPMN flow objects: each constructor passes straight to BaseShape, and
 * configuration copies the element's display name into the shape's text.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;
using System.Security.Permissions;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// This will represent a BPMN FlowObject
    /// </summary>
    [Serializable()]
    public abstract class FlowObjectShape : BaseShape, ISerializable
    {
        #region Constructor
        public FlowObjectShape(GraphicalElementBase bpmnElement) : base(bpmnElement)
        {
        }

        public FlowObjectShape(ElementDescriptor bpmnElementType) : base(bpmnElementType)
        {
        }

        public FlowObjectShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public FlowObjectShape(FlowObjectShape prototype)
            : base(prototype)
        {
        }
        #endregion

        /// <summary>
        /// Runs the base configuration first, then sets Text only when there is an element with a
        /// non-null DisplayName, so a missing name leaves the existing text untouched.
        /// </summary>
        protected override void OnConfigureElement()
        {
            base.OnConfigureElement();

            BaseElement element = BpmnElement;
            if (element != null)
            {
                if (element.DisplayName != null)
                {
                    Text = element.DisplayName;
                }
            }
        }

        #region ISerializable Members
        /// <summary>
        /// Stores no fields of its own; the base writes all the state.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

    }
}
