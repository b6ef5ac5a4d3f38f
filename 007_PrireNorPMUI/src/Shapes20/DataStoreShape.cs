using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Crainiate.ERM4;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Implements a DataStore shape for BPMN Diagrams
    /// </summary>
    [Serializable]
    public class DataStoreShape : BaseShape, ISerializable, ICloneable
    {
        #region Fields
        private PrireNor.PM.BusinessEntities.BPMN20.DataStoreReference _bpmnElement = null;
        private Pen _defaultPen = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a DataStoreShape instance for the specified BPMN.DataStoreReference element
        /// </summary>
        /// <param name="bpmnElement">A BPMN.DataStoreReference instance</param>
        public DataStoreShape(PrireNor.PM.BusinessEntities.BPMN20.DataStoreReference bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Creates a DataStoreShape instance for the specified BPMN.DataStoreReference element type
        /// </summary>
        /// <param name="bpmnElementType">Type of a BPMN.DataStoreReference instance model element</param>
        public DataStoreShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Creates a DataStoreShape instance adding deserialization
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected DataStoreShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates a DataStoreShape instance copying properties and values from another one
        /// </summary>
        /// <param name="prototype">DataStoreShape to copy data from</param>
        public DataStoreShape(DataStoreShape prototype): base(prototype) { }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the BPMN.DataStoreReference model element
        /// </summary>
        /// <value>DataStoreReference instance</value>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value fails on the ElementType read before this check is reached, so it
                // never gets the ArgumentException below.
                if (value.ElementType == ElementType.DataStoreReference)
                {
                    // The cast cannot fail here because ElementType has just been matched to
                    // DataStoreReference.
                    _bpmnElement = (DataStoreReference)value;
                    return;
                }

                throw new ArgumentException("The value for DataStoreShape.BpmnElement must be a valid BPMN.DataStore element.", "value");
            }
        }

        /// <summary>
        /// Gets default pen for drawing.
        /// </summary>
        protected Pen DefaultPen
        {
            get
            {
                // One pen is created lazily and reused on every render instead of allocating a new
                // GDI+ pen each time.
                if (_defaultPen == null)
                {
                    _defaultPen = new Pen(this.BorderColor, this.BorderWidth);
                }

                // Color and width are copied on every read so that BorderColor or BorderWidth
                // changes made after the pen was created still show up.
                _defaultPen.Color = this.BorderColor;
                _defaultPen.Width = this.BorderWidth;

                return _defaultPen;
            }
        }

        #endregion

        #region Methods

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

            // Without a bound element, the size limits stay at whatever the base configuration
            // set.
            if (_bpmnElement != null)
            {
                MinimumSize = _bpmnElement.MinimumSize;
                MaximumSize = _bpmnElement.MaximumSize;
            }

            #endregion

            this.AllowScale = true;
            this.KeepAspect = true;
            this.Opacity = 150;

            //Set text for data store
            PrireNor.PM.BusinessEntities.BPMN20.DataStoreReference bpmnDS = BpmnElement as PrireNor.PM.BusinessEntities.BPMN20.DataStoreReference;

            // Text is changed only when the data store has a display name; otherwise it keeps its
            // previous value.
            if (bpmnDS != null 
                && bpmnDS.DataStore != null 
                && !string.IsNullOrEmpty(bpmnDS.DataStore.DisplayName))
            {
                string textToSet = bpmnDS.DataStore.DisplayName;

                if(bpmnDS.DataStore.DataState != null &&
                    !string.IsNullOrEmpty(bpmnDS.DataStore.DataState.DisplayName))
                {
                    // A store named "Orders" in state "Archived" shows as "Orders [Archived]".
                    textToSet = string.Format("{0} [{1}]", textToSet, bpmnDS.DataStore.DataState.DisplayName);
                }

                Text = textToSet;
            }


            //No shadow by now
            this.DrawShadow = false;
        }

        /// <summary>
        /// Renders the main Shape of a DataStore
        /// </summary>
        /// <param name="graphics">Graphics for rendering</param>
        /// <param name="render">Object is being rendered</param>
        protected override void Render(Graphics graphics, IRender render)
        {
            base.Render(graphics, render);

            // The cap height is 14% of the shape height, truncated. For example, a height of 100
            // gives 14, so each cap ellipse is 28 tall.
            int arcForm = (int)(Height * 0.14f);

            //Create pen
            Pen pen = this.DefaultPen;

            // In GDI+, angles 0 to 180 sweep the lower half, so these two arcs, 3 and 6 pixels
            // below the lid, draw the rim lines under the top of the cylinder.
            graphics.DrawArc(pen, 0, 3, Width, arcForm * 2, 0, 180);
            graphics.DrawArc(pen, 0, 6, Width, arcForm * 2, 0, 180);
        }

        /// <summary>
        /// Updates the shape path
        /// </summary>
        protected override void UpdatePath()
        {
            //Get figures
            float height = Height;
            float width = Width;

            GraphicsPath volume = new GraphicsPath();
            // Both the body and the lid ellipse run clockwise, so under Winding their overlap
            // stays filled instead of becoming a hole as Alternate would leave it.
            volume.FillMode = FillMode.Winding;

            int arcForm = (int)(Height * 0.14f);

            // Upper half of the top cap, swept from the left edge to the right edge.
            volume.AddArc(0, 0, width, arcForm * 2, 180, 180);
            volume.AddLine(width, arcForm, width, height - arcForm);
            volume.AddArc(0, height - arcForm * 2, width, arcForm * 2, 0, 180);
            volume.AddLine(0, height - arcForm, 0, arcForm);
            volume.CloseFigure();

            // The full top ellipse is added as a second figure so that the lid's lower edge is
            // part of the outline.
            volume.AddEllipse(0, 0, width, arcForm * 2);

            SetPath(volume);
        }

        /// <summary>
        /// Validates if this element type can be contained inside this shape
        /// </summary>
        /// <param name="bpnmElementType">BPMN element type</param>
        /// <returns>True if can, false otherwise</returns>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpnmElementType)
        {
            // Only DataStoreReference elements can be placed in this shape.
            if (bpnmElementType.Type == ElementType.DataStoreReference)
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
            return new DataStoreShape(this);
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();
            _bpmnElement = null;
            // The pen holds a GDI+ handle. It is released and cleared here, and a later DefaultPen
            // read would create a new one.
            if (_defaultPen != null)
            {
                _defaultPen.Dispose();
                _defaultPen = null;
            }
        }

        #endregion
    }
}
