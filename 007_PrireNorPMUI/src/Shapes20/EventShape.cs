/*
 * Draws a BPMN event as an ERM4 circle shape and ties its look to the Event element or, without
 * one, to its element descriptor. The shape's kind (start, intermediate catch or throw, boundary
 * or end) comes from getEventType and steers the border width in OnConfigureElement and the path
 * in UpdatePath. OnConfigureElement creates the event-definition marker that SetUpMarkers later
 * syncs with the element. Render sizes every visible marker to the shape before drawing, then
 * switches a start event's border between solid and dashed. Dispose clears the element and
 * disposes that marker.
 */
using System;

using Crainiate.ERM4;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.IO;

using System.Drawing;
using System.Drawing.Drawing2D;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20.Markers;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Serializable shape for a BPMN event; its extra state is the cached Event and its
    /// event-definition marker.
    /// </summary>
    [Serializable()]
    public class EventShape : FlowObjectShape
    {
        /// <summary>
        /// The Event this shape draws; stays null when the shape was built from an
        /// ElementDescriptor only, and getEventType then falls back to the descriptor.
        /// </summary>
        private Event _bpmnElement;
        /// <summary>
        /// Marker that draws the event definition inside the circle; null until OnConfigureElement
        /// runs.
        /// </summary>
        private EventDefinitionMarker _eventDetailMarker;

        #region Public Constructors

        public EventShape(Event bpmnElement)
            : base(bpmnElement)
        {
        }

        public EventShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        #endregion

        #region Deserialization Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EventShape"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the event.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>        
        /// <exception cref="SerializationException">The class name is null or <see cref="GetObjectData"/> is not set to null.</exception>
        protected EventShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Copy Constructor

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="prototype">object to clone</param>
        public EventShape(EventShape prototype)
            : base(prototype)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the BPMN element represented by the current instance
        /// </summary>
        /// <value>Must be of type Event</value>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value is not an Event, so null also takes the throwing branch.
                if (value is Event)
                {
                    _bpmnElement = value as Event;
                }
                else
                {
                    // Any other graphical element type is refused here rather than stored under
                    // the wrong type.
                    throw new ArgumentException("The value for BpmnElement must be a valid BPMN.Event element.", "value");
                }
            }
        }

        public virtual EventType EventType
        {
            get
            {
                // Computed on every read, so it follows later changes to the element or
                // descriptor.
                return getEventType();
            }
        }

        /// <summary>
        /// The event detail marker reference
        /// </summary>
        public EventDefinitionMarker EventDetailMarker
        {
            get { return _eventDetailMarker; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method should be in charge of update the host element 
        /// properties indicated by the markers setted
        /// </summary>
        public override void SetUpMarkers()
        {
            // Base markers are set up first; after that this step only edits the event marker.
            base.SetUpMarkers();

            // Expects _bpmnElement to be set whenever the marker exists, because its IsThrow is
            // read right away.
            if (_eventDetailMarker != null)
            {
                CatchEvent asCatchEvent = this._bpmnElement as CatchEvent;

                _eventDetailMarker.IsThrow = _bpmnElement.IsThrow;

                if (asCatchEvent != null)
                {
                    // Only catch events carry a parallel-multiple flag; other events leave the
                    // marker's value unchanged.
                    _eventDetailMarker.IsParallelMultiple = asCatchEvent.IsParallelMultiple;
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Set the appropiated visual configuration depending on the BPMN element type owned.
        /// </summary>
        protected override void OnConfigureElement()
        {
            //This is only temporal, these labels will be on an external control
            if (Label == null)
            {
                // A hidden empty label keeps Label non-null for code that reads it.
                Label = new TextLabel(string.Empty);
            }
            Label.Visible = false;

            // Base configuration runs before the size limits and border width below, so the values
            // set here win over those.
            base.OnConfigureElement();

            if (_bpmnElement != null)
            {
                // Size limits come from the element when there is one; a descriptor-only shape
                // keeps whatever the base set.
                MinimumSize = _bpmnElement.MinimumSize;
                MaximumSize = _bpmnElement.MaximumSize;
            }

            // Scaling with a fixed aspect keeps the event drawn as a circle when resized.
            AllowScale = true;
            KeepAspect = true;

            // Intermediate and boundary events also get a width of 2; they are told apart by the
            // inner ring that UpdatePath adds.
            switch (EventType)
            {
                case EventType.StartEvent:
                case EventType.IntermediateThrowEvent:
                case EventType.IntermediateCatchEvent:
                case EventType.BoundaryEvent:
                    BorderWidth = 2;
                    break;
                case EventType.EndEvent:
                    // End events get the thicker border, 3 against 2 for the other kinds.
                    BorderWidth = 3;
                    break;
            }

            // The marker is created after the element and colours are set, since
            // createEventDetailMarker copies Size, BorderColor and GradientColor from the shape.
            _eventDetailMarker = createEventDetailMarker();
            Markers.Add(_eventDetailMarker);
        }

        //Update the Shape graphics path
        protected override void UpdatePath()
        {
            //Create Path
            GraphicsPath tmpPath = new GraphicsPath();

            // Winding fill, so the inner ellipse added for intermediate events does not cut a hole
            // as the even-odd rule would.
            tmpPath.FillMode = FillMode.Winding;

            // The inset is a tenth of the width, cut to an int: a 36-wide shape gives (int)3.6 =
            // 3.
            int borderWidth = (int)(Width * 0.1f);
            tmpPath.AddEllipse(0, 0,
                        Width, Height);

            if (EventType == EventType.IntermediateThrowEvent
                || EventType == EventType.IntermediateCatchEvent
                || EventType == EventType.BoundaryEvent)
            {
                // Inner ring for intermediate and boundary events; with Width and Height 36 and an
                // inset of 3 it sits at (3,3) and is 30 by 30. Height also uses the width-based
                // inset.
                tmpPath.AddEllipse(borderWidth, borderWidth,
                        Width - 2 * borderWidth, Height - 2 * borderWidth);
            }
            tmpPath.CloseFigure();

            //Set Path
            SetPath(tmpPath);
        }

        /// <summary>
        /// Renders the object.
        /// </summary>
        /// <param name="graphics">The current graphics context.</param>
        /// <param name="render">The element can render using either a graphics context or the render object as per ERM IRender3 interface.</param>        
        protected override void Render(Graphics graphics, IRender render)
        {
            if (Markers != null)
            {
                foreach (BaseMarker marker in Markers)
                {
                    if (marker.Visible)
                    {
                        // Markers are resized to the whole shape before the base draws them, so
                        // they follow any resize.
                        marker.Size = this.Size;
                    }
                }
            }

            // The border style switch below runs after the base has drawn.
            base.Render(graphics, render);

            {
                StartEvent asStart = this._bpmnElement as StartEvent;

                if (asStart != null)
                {
                    // Interrupting start events are drawn solid and non-interrupting ones dashed;
                    // only Solid and Dash are swapped, and any other dash style is left as it is.
                    if (asStart.IsInterrupting)
                    {
                        if (this.BorderStyle == DashStyle.Dash)
                        {
                            this.BorderStyle = DashStyle.Solid;
                        }
                    }
                    else
                    {
                        if (this.BorderStyle == DashStyle.Solid)
                        {
                            this.BorderStyle = DashStyle.Dash;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the descriptor types this shape can draw: the start, intermediate, boundary and
        /// end event types listed; every other type returns false.
        /// </summary>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpnmElementType)
        {
            if (bpnmElementType.Type == ElementType.StartEvent ||
                bpnmElementType.Type == ElementType.NoneStart ||
                bpnmElementType.Type == ElementType.SignalStart ||
                bpnmElementType.Type == ElementType.EscalationStart ||
                bpnmElementType.Type == ElementType.EscalationStart ||
                bpnmElementType.Type == ElementType.NonInterruptingCatchingStartEvent ||
                bpnmElementType.Type == ElementType.MessageStart ||
                bpnmElementType.Type == ElementType.ConditionalStart ||
                bpnmElementType.Type == ElementType.MultipleStart ||
                bpnmElementType.Type == ElementType.TimerStart ||
                bpnmElementType.Type == ElementType.IntermediateEvent ||
                bpnmElementType.Type == ElementType.IntermediateEvent ||
                bpnmElementType.Type == ElementType.NoneIntermediate ||
                bpnmElementType.Type == ElementType.NoneIntermediate ||
                bpnmElementType.Type == ElementType.TimerIntermediate ||
                bpnmElementType.Type == ElementType.SignalIntermediate ||
                bpnmElementType.Type == ElementType.LinkIntermediateEvent ||
                bpnmElementType.Type == ElementType.EscalationIntermediate ||
                bpnmElementType.Type == ElementType.NonInterruptingCatchingIntermediateCatchEvent ||
                bpnmElementType.Type == ElementType.NonInterruptingCatchingIntermediateThrowEvent ||
                bpnmElementType.Type == ElementType.BoundaryEvent ||
                bpnmElementType.Type == ElementType.NoneEnd ||
                bpnmElementType.Type == ElementType.EscalationEnd ||
                bpnmElementType.Type == ElementType.EscalationEnd ||
                bpnmElementType.Type == ElementType.TerminateEnd ||
                bpnmElementType.Type == ElementType.SignalEnd ||
                bpnmElementType.Type == ElementType.MessageEnd ||
                bpnmElementType.Type == ElementType.ErrorEnd ||
                bpnmElementType.Type == ElementType.CompensationEnd ||
                bpnmElementType.Type == ElementType.MultipleEnd)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private EventType getEventType()
        {
            // Start is the default: an element that matches none of the type checks below, or a
            // descriptor of an unlisted type, is treated as a start event.
            EventType eventType = EventType.StartEvent;

            if (_bpmnElement != null)
            {
                // Checked from the most specific kind down; an element matching none of them keeps
                // StartEvent.
                if (_bpmnElement is IntermediateCatchEvent)
                {
                    eventType = EventType.IntermediateCatchEvent;
                }
                else if (_bpmnElement is IntermediateThrowEvent)
                {
                    eventType = EventType.IntermediateThrowEvent;
                }
                else if (_bpmnElement is BoundaryEvent)
                {
                    eventType = EventType.BoundaryEvent;
                }
                else if (_bpmnElement is EndEvent)
                {
                    eventType = EventType.EndEvent;
                }
            }
            else
            {
                // With no element, the descriptor's Type picks the group and, for intermediates,
                // its Options flags pick the kind.
                if (BpmnElementType.Type == ElementType.IntermediateEvent ||
                    BpmnElementType.Type == ElementType.IntermediateEvent ||
                    BpmnElementType.Type == ElementType.NoneIntermediate ||
                    BpmnElementType.Type == ElementType.NoneIntermediate ||
                    BpmnElementType.Type == ElementType.TimerIntermediate ||
                    BpmnElementType.Type == ElementType.SignalIntermediate ||
                    BpmnElementType.Type == ElementType.LinkIntermediateEvent ||
                    BpmnElementType.Type == ElementType.EscalationIntermediate ||
                    BpmnElementType.Type == ElementType.NonInterruptingCatchingIntermediateCatchEvent ||
                    BpmnElementType.Type == ElementType.NonInterruptingCatchingIntermediateThrowEvent ||
                    BpmnElementType.Type == ElementType.BoundaryEvent)
                {
                    // Catch is tested before throw and throw before boundary; an intermediate type
                    // with none of these flags stays StartEvent.
                    if ((((BpmnElementType.Options & ElementTypeOptions.IntermediateEventCatch) == ElementTypeOptions.IntermediateEventCatch) == true))
                    {
                        eventType = EventType.IntermediateCatchEvent;
                    }
                    else if ((((BpmnElementType.Options & ElementTypeOptions.IntermediateEventThrow) == ElementTypeOptions.IntermediateEventThrow) == true))
                    {
                        eventType = EventType.IntermediateThrowEvent;
                    }
                    else if ((((BpmnElementType.Options & ElementTypeOptions.IntermediateEventBoundary) == ElementTypeOptions.IntermediateEventBoundary) == true))
                    {
                        eventType = EventType.BoundaryEvent;
                    }
                }
                else if (BpmnElementType.Type == ElementType.NoneEnd ||
                    BpmnElementType.Type == ElementType.EscalationEnd ||
                    BpmnElementType.Type == ElementType.EscalationEnd ||
                    BpmnElementType.Type == ElementType.TerminateEnd ||
                    BpmnElementType.Type == ElementType.SignalEnd ||
                    BpmnElementType.Type == ElementType.MessageEnd ||
                    BpmnElementType.Type == ElementType.ErrorEnd ||
                    BpmnElementType.Type == ElementType.CompensationEnd ||
                    BpmnElementType.Type == ElementType.MultipleEnd)
                {
                    // For example, a TerminateEnd descriptor ends up here and is drawn with the
                    // border width of 3.
                    eventType = EventType.EndEvent;
                }
            }

            return eventType;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a marker with the shape's current size and colours; without an element its event
        /// definition type is not set.
        /// </summary>
        private EventDefinitionMarker createEventDetailMarker()
        {
            EventDefinitionMarker eventDetailMarker = new EventDefinitionMarker();

            eventDetailMarker.Size = this.Size;
            eventDetailMarker.BorderColor = this.BorderColor;
            // The marker's fill uses the shape's gradient colour, not its back colour.
            eventDetailMarker.BackColor = GradientColor;

            if (_bpmnElement != null)
            {
                // Needs EventDefinitions to be set on the element.
                eventDetailMarker.EventDefinitionType = _bpmnElement.EventDefinitions.EventDefinitionType;
            }

            return eventDetailMarker;
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <param name="info">The serialization info object to serialize the data into.</param>
        /// <param name="context">The serialization context which contains information about the current serialization session.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>
        /// <exception cref="SecurityException">The caller does not have the required permissions.</exception>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand,
        Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No fields of this class are written; the element and the marker are not serialized
            // here.
            base.GetObjectData(info, context);
        }
        #endregion

        //Clone method for copy and paste functions
        public override object Clone()
        {
            // Builds the copy through the copy constructor, which passes the prototype to the base
            // constructor.
            return new EventShape(this);
        }

        //Dispose
        public override void Dispose()
        {
            // The base is disposed first, then the element reference is dropped and the marker
            // this shape created is disposed.
            base.Dispose();
            _bpmnElement = null;
            if (_eventDetailMarker != null)
            {
                _eventDetailMarker.Dispose();
                _eventDetailMarker = null;
            }
        }
    }
}
