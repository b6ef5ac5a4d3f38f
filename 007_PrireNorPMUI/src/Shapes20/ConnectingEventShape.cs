/*
 * Draws a BPMN boundary event as a small double-ringed circle at the first point of a connecting
 * line, with an event-definition marker inside it. The BpmnEvent setter copies the event's colors,
 * definition type, throw flag and, for catch events, parallel-multiple flag into the marker. The
 * marker must therefore exist before that setter runs, and OnConfigureElement and the copy
 * constructor create it. Render draws the base line first, then the circle and marker on top.
 * SetColors and RestoreColors keep the marker's colors in step with the shape's, Clone goes
 * through the copy constructor, and Dispose releases the marker.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;
using System.Drawing;
using System.Drawing.Drawing2D ;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Crainiate.ERM4;
using PrireNor.PM.UI.Shapes20.Markers;

namespace PrireNor.PM.UI.Shapes20
{
    [Serializable]
    public class ConnectingEventShape : ConnectingShape, ISerializable, ICloneable
    {
        private BoundaryEvent _bpmnEvent;
        /// <summary>
        /// Sized 20 by 20 so Render can center it on the line's first point with a 10-unit offset.
        /// </summary>
        private EventDefinitionMarker _eventDetailMarker;

        public ConnectingEventShape(IConnectingObject bpmnConnectingObject) : base(bpmnConnectingObject)
        {

        }

        public ConnectingEventShape(ConnectingObjectType bpmnConnectingObjectType) : base(bpmnConnectingObjectType)
        {

        }

        protected ConnectingEventShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The marker is created before BpmnEvent is assigned because the setter writes into it.
        /// The clone shares the prototype's event object.
        /// </summary>
        public ConnectingEventShape(ConnectingShape prototype) : base(prototype)
        {
            _eventDetailMarker = new EventDefinitionMarker();
            _eventDetailMarker.Size = new SizeF(20, 20);

            ConnectingEventShape eventPrototype = prototype as ConnectingEventShape;
            if (eventPrototype != null && eventPrototype.BpmnEvent != null)
            {
                BpmnEvent = eventPrototype.BpmnEvent;
            }
        }

        public BoundaryEvent BpmnEvent
        {
            get { return _bpmnEvent; }
            // Expects a non-null event, since it reads value.GraphicalProperties directly, and a
            // marker that already exists.
            set 
            {
                _bpmnEvent = value;

                _eventDetailMarker.BorderColor = value.GraphicalProperties.BorderColor;
                _eventDetailMarker.BackColor = value.GraphicalProperties.BackgroundColor;

                _eventDetailMarker.EventDefinitionType = _bpmnEvent.EventDefinitions.EventDefinitionType;

                CatchEvent catchEvent = _bpmnEvent;

                _eventDetailMarker.IsThrow = _bpmnEvent.IsThrow;

                // The parallel-multiple flag is set only when the event converts to a non-null
                // catch event; otherwise the marker keeps its previous setting.
                if (catchEvent != null)
                {
                    _eventDetailMarker.IsParallelMultiple = catchEvent.IsParallelMultiple;
                }
            }
        }

        public EventDefinitionMarker EventDetailMarker
        {
            get { return _eventDetailMarker; }
        }

        public override bool IsConnectingEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Each configuration replaces the marker with a fresh 20 by 20 one, dropping any colors or
        /// definition set earlier.
        /// </summary>
        protected override void OnConfigureElement()
        {
            base.OnConfigureElement();

            _eventDetailMarker = new EventDefinitionMarker();
            _eventDetailMarker.Size = new SizeF(20, 20);
        }

        protected override void Render(Graphics graphics, IRender render)
        {
            base.Render(graphics, render);

            using (GraphicsPath path = new GraphicsPath())
            {

                path.FillMode = FillMode.Winding;
                PointF pt = new PointF(0, 0);
                // Converts the first point to coordinates relative to the shape's rectangle; a
                // first point at (110, 50) in a rectangle at (100, 40) gives (10, 10).
                pt.X = this.FirstPoint.X - this.Rectangle.X;
                pt.Y = this.FirstPoint.Y - this.Rectangle.Y;

                // Concentric circles of radius 11 and 8. With winding fill the inner circle cuts
                // no hole, so the whole disc is filled, while DrawPath outlines both rings.
                path.AddEllipse(pt.X - 11, pt.Y - 11, 22, 22);
                path.AddEllipse(pt.X - 8, pt.Y - 8, 16, 16);


                path.CloseFigure();
                graphics.FillPath(_eventDetailMarker.DefaultBrush, path);
                // Cloned so the dashing below leaves the marker's own pen unchanged.
                Pen pen = (Pen)_eventDetailMarker.DefaultPen.Clone();

                BoundaryEvent boundaryEvent = _bpmnEvent;
                // Non-interrupting events get a dashed outline; interrupting ones, or a shape with
                // no event, stay solid.
                if (boundaryEvent != null && !boundaryEvent.IsInterrupting)
                {
                    pen.DashStyle = DashStyle.Dash;
                }

                graphics.DrawPath(pen, path);

                // Offsets by half the marker's 20-unit size so it sits centered in the rings.
                _eventDetailMarker.Location = new PointF(pt.X - 10, pt.Y - 10);
                _eventDetailMarker.Render(graphics);
                
            }
        }

        #region Overrides satelite shapes
        /// <summary>
        /// Define a Shape pen satelite colors 
        /// </summary>
        /// <param name="borderColor"></param>
        /// <param name="backColor"></param>
        public override void SetColors(Color borderColor, Color backColor)
        {
            // Save the actual value for suspend events
            bool actualValue = this.SuspendEvents;

            // Supend events
            this.SuspendEvents = true;
            // Any exception from the color update is swallowed, and finally still restores the
            // earlier SuspendEvents value.
            try
            {
                // Define base colors

                base.SetColors(borderColor, backColor);

                // Define satelite shape colors
                BoundaryEvent be = this.BpmnEvent;

                // Only the marker's border follows the new color; its back color is left as is.
                if (BpmnEvent != null)
                {
                    if (be != null)
                    {
                        // Define the border color of background marker

                        this.EventDetailMarker.BorderColor = borderColor;
                    }
                }
            }
            catch
            {
                // Ignore error
            }
            finally
            {
                this.SuspendEvents = actualValue;
            }
        }


        /// <summary>
        /// Restore the satelite shapes colors
        /// </summary>
        public override void RestoreColors()
        {

            base.RestoreColors();

            // Restore satelite shapes colors
            if (this.BpmnEvent != null)
            {
                // The border comes from the event's current graphical properties, but the back
                // color from its default ones.
                this.EventDetailMarker.BorderColor = this.BpmnEvent.GraphicalProperties.BorderColor;
                this.EventDetailMarker.BackColor = this.BpmnEvent.DefaultGraphicalProperties.BackgroundColor;
            }
        }
        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing of its own, so the event and marker are not written here.
            base.GetObjectData(info, context);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clone connecting event shape
        /// </summary>
        /// <returns>Cloned Shape</returns>
        public override object Clone()
        {
            // The clone gets a new marker but the same event object.
            return new ConnectingEventShape(this);
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            // The event reference is only dropped; the marker belongs to this shape and is
            // disposed and cleared, so a second Dispose skips it.
            this._bpmnEvent = null;
            if (this._eventDetailMarker != null)
            {
                this._eventDetailMarker.Dispose();
                this._eventDetailMarker = null;
            }
        }
    }
}
