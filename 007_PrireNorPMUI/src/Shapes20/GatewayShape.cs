using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Crainiate.ERM4;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20.Markers;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Represents a Gateway BPMN element shape
    /// </summary>
    [Serializable]
    public class GatewayShape : FlowObjectShape, ISerializable, ICloneable
    {
        #region Fields

        private Gateway _bpmnElement = null;
        private GatewayMarker _gatewayMarker = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a GatewayShape instance for the specified BPMN.Gateway element
        /// </summary>
        /// <param name="bpmnElement">A BPMN.Gateway instance</param>
        public GatewayShape(Gateway bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Creates a GatewayShape instance for the specified BPMN.Gateway element type
        /// </summary>
        /// <param name="bpmnElementType">Type of a BPMN.Gateway instance model element</param>
        public GatewayShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Creates a GatewayShape instance adding deserialization
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected GatewayShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates an GatewayShape instance copying properties and values from another one
        /// </summary>
        /// <param name="prototype">GatewayShape to copy data from</param>
        public GatewayShape(GatewayShape prototype)
            : base(prototype) { }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the BPMN.Gateway model element
        /// </summary>
        /// <value>BPMN.Gateway instance</value>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // The is test rejects null, so a null value gets the ArgumentException below.
                // Subclasses of Gateway are accepted.
                if (value is Gateway)
                {
                    _bpmnElement = value as Gateway;

                    // Markers are refreshed every time the bound gateway changes, so the drawn
                    // symbol matches the new element.
                    SetUpMarkers();

                    return;
                }

                throw new ArgumentException("The value for BpmnElement must be a valid BPMN.Gateway element.", "value");
            }
        }

        /// <summary>
        /// Gets the GatewayMarker instance for this shape
        /// </summary>
        /// <value>GatewayMarker instance</value>
        public virtual GatewayMarker GatewayMarker
        {
            get
            {
                // The marker is created once and then reused for the life of the shape.
                if (_gatewayMarker == null)
                {
                    _gatewayMarker = new GatewayMarker();
                }

                // Size and colors are copied on every read so that the marker follows the shape's
                // current size, border color and gradient color.
                _gatewayMarker.Size = Size;
                _gatewayMarker.BorderColor = BorderColor;
                _gatewayMarker.BackColor = GradientColor;
                // When no element is bound, the marker keeps the gateway it already had.
                if (_bpmnElement != null)
                {
                    _gatewayMarker.BpmnGateway = _bpmnElement;
                }

                return _gatewayMarker;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets up the BPMN markers for this shape
        /// </summary>
        public override void SetUpMarkers()
        {
            if (_bpmnElement != null)
            {
                // Reading GatewayMarker also creates the marker if needed and copies the current
                // size and colors into it.
                GatewayMarker.BpmnGateway = _bpmnElement;
            }
            base.SetUpMarkers();
        }

        /// <summary>
        /// Configure default shape values
        /// </summary>
        protected override void OnConfigureElement()
        {
            //Label is hidden by now
            if (Label == null)
            {
                Label = new TextLabel(string.Empty);
            }

            Label.Visible = false;

            base.OnConfigureElement();

            #region Size default
            if (_bpmnElement != null)
            {
                MinimumSize = _bpmnElement.MinimumSize;
                MaximumSize = _bpmnElement.MaximumSize;
            }
            #endregion

            this.AllowScale = true;
            this.KeepAspect = true;
            // Setting this after base configuration makes 2 the border width, whatever the base
            // set.
            BorderWidth = 2;

            // The marker is read here after the size limits and border are set, so it starts with
            // the shape's configured values.
            Markers.Add(GatewayMarker);

        }

        /// <summary>
        /// Updates the shape path
        /// </summary>
        protected override void UpdatePath()
        {
            // The diamond joins the midpoints of the four edges. For example, Width 40 and Height
            // 30 give the points (0,15), (20,0), (40,15) and (20,30).
            GraphicsPath path = new GraphicsPath();

            //Lines are always from Left to Right
            path.AddLine(0, Height / 2, Width / 2, 0);
            path.AddLine(Width / 2, 0, Width, Height / 2);
            path.AddLine(Width, Height / 2, Width / 2, Height);
            path.AddLine(Width / 2, Height, 0, Height / 2);
            path.CloseFigure();

            SetPath(path);
        }

        /// <summary>
        /// Validates if this element type can be contained inside this shape
        /// </summary>
        /// <param name="bpnmElementType">BPMN element type</param>
        /// <returns>True if can, false otherwise</returns>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpnmElementType)
        {
            // Every gateway variant, including the exclusive data-based and parallel event-based
            // kinds, maps to this one shape.
            if (bpnmElementType.Type == ElementType.ComplexGateway ||
                bpnmElementType.Type == ElementType.EventBasedGateway ||
                bpnmElementType.Type == ElementType.ExclusiveGateway ||
                bpnmElementType.Type == ElementType.InclusiveGateway ||
                bpnmElementType.Type == ElementType.ParallelGateway ||
                bpnmElementType.Type == ElementType.EventBasedGatewayExclusive ||
                bpnmElementType.Type == ElementType.EventBasedGatewayParallel)
                return true;

            return false;
        }

        /// <summary>
        /// Implements getobject data method for serializable elements
        /// </summary>
        /// <param name="info">Holds getObjectInfo</param>
        /// <param name="context">Streaming info</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones the shape object
        /// </summary>
        /// <returns>Returns a new shape object</returns>
        public override object Clone()
        {
            return new GatewayShape(this);
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();
            _bpmnElement = null;
            // The marker is disposed and cleared here. A later GatewayMarker read would create a
            // fresh one.
            if (_gatewayMarker != null)
            {
                _gatewayMarker.Dispose();
                _gatewayMarker = null;
            }
        }

        #endregion
    }
}
