/*
 * Draws a BPMN activity as a rounded rectangle with sixteen extra connection ports, a loop marker
 * and a compensation marker, and finds the boundary-event connectors that leave it. The two marker
 * getters build their markers lazily, and OnConfigureElement reads them to add both to Markers.
 * SetUpMarkers later gives the loop marker the activity, shows the compensation marker only when
 * IsForCompensation holds, and centres every visible activity marker across the shape. Dispose
 * releases both markers, after which the getters would build fresh ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20.Markers;
using Crainiate.ERM4;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Abstract base for activity shapes; each subclass must report through IsSubProcess whether it
    /// is a sub-process.
    /// </summary>
    [Serializable()]
    public abstract class ActivityShape : FlowObjectShape, ISerializable
	{
        #region Constructors
        public ActivityShape(Activity bpmnElement) : base(bpmnElement)
        {
        }

        public ActivityShape(ElementDescriptor bpmnElementType) : base(bpmnElementType)
        {
        }

        public ActivityShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ActivityShape(ActivityShape prototype)
            : base(prototype)
        { 
        }
        #endregion
        
        #region Markers
        private LoopMarker _loopMarker;
        /// <summary>
        /// Built on first read at X 0 and 4 units above the bottom edge; each read copies the
        /// shape's BorderColor, so the marker follows colour changes made after it was created.
        /// </summary>
        public virtual LoopMarker LoopMarker
        {
            get
            {
                if (null == _loopMarker)
                {
                    _loopMarker = new LoopMarker();
                    _loopMarker.Location = new PointF(0, Height - _loopMarker.Height - 4);
                }


                _loopMarker.BorderColor = BorderColor;
                return _loopMarker;
            }
        }

        private CompensationMarker _compensationMarker;
        /// <summary>
        /// Same lazy pattern as LoopMarker, but placed 2 units above the bottom edge.
        /// </summary>
        public virtual CompensationMarker CompensationMarker
        {
            get
            {
                if (null == _compensationMarker)
                {
                    _compensationMarker = new CompensationMarker();
                    _compensationMarker.Location = new PointF(0, Height - _compensationMarker.Height - 2);
                }

                _compensationMarker.BorderColor = BorderColor;
                return _compensationMarker;
            }
        }
        #endregion

        #region Bpmn Information

        public abstract bool IsSubProcess { get; }
        /// <summary>
        /// 90 by 60 unless a subclass overrides it.
        /// </summary>
        public virtual SizeF DefaultSize { get { return new SizeF(90, 60); } }
        // The original limits are unknown; plain values chosen: half the default size.
        public const float Minimum_Width = 45;
        public const float Minimum_Height = 30;

        /// <summary>
        /// True as soon as any incoming connector is a ConnectingEventShape whose event definition
        /// type is Compensation; false when there are no incoming connectors or none match.
        /// </summary>
        public virtual bool IsForCompensation
        {
            get
            {
                foreach (ConnectingShape conn in InConnectors)
                {
                    if (conn is ConnectingEventShape)
                    {
                        ConnectingEventShape eventConn = (ConnectingEventShape)conn;
                        if (eventConn.BpmnEvent.EventDefinitions.EventDefinitionType ==
                            EventDefinitionType.Compensation)
                            return true;
                    }

                }
                return false;
            }
        }

        #endregion
        
        #region Attached Events Methods
        /// <summary>
        /// Returns the current attached Event(Should be a BoundaryEvent) connectors
        /// </summary>
        public List<ConnectingShape> GetAttachedEventConnectors()
        {
            // Passing false turns the type filter off, so the None given here is ignored and every
            // boundary-event connector is returned.
            return GetAttachedEventConnectorsImplementation(false, EventDefinitionType.None);
        }

        /// <summary>
        /// Returns the current attached Event(Should be a BoundaryEvent) connectors
        /// of the especified EventDefinitionType
        /// </summary>
        public List<ConnectingShape> GetAttachedEventConnectors(EventDefinitionType eventDefinitionType)
        {
            // Filters on exactly the given type, so passing None returns only connectors whose
            // boundary event has type None, unlike the parameterless overload.
            return GetAttachedEventConnectorsImplementation(true, eventDefinitionType);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Runs after the base setup: it binds the loop marker to the activity, or to null for a
        /// non-activity element. It then decides compensation visibility and lays the visible
        /// activity markers out in a centred row.
        /// </summary>
        public override void SetUpMarkers()
        {
            base.SetUpMarkers();

            // Activity Type checking
            Activity activity = null;
            activity = BpmnElement as Activity;

            if (null != activity)
            {
                LoopMarker.Activity = activity;
                if (this.IsForCompensation)
                {
                    CompensationMarker.Visible = true;
                }
                else
                {
                    CompensationMarker.Visible = false;
                }
            }
            else
            {
                LoopMarker.Activity = null;
                CompensationMarker.Visible = false;
            }

            // Markers Refreshing
            if (null != Markers)
            {
                // Only markers that are ActivityMarker and visible take part in the centring; the
                // rest keep their position.
                List<BaseMarker> visibleMarkers = new List<BaseMarker>();
                int drawableMarkersCount = 0;
                float drawableMarkersWidth = 0;
                foreach (BaseMarker m in Markers)
                {
                    if (m is ActivityMarker && m.Visible)
                    {
                        visibleMarkers.Add(m);
                        ++drawableMarkersCount;
                        drawableMarkersWidth += m.Width;
                    }
                }

                // Centres the row with a 3-unit gap between markers. With Width 90 and two markers
                // 10 and 12 wide, the row is 22 + 3 = 25, so startX = 45 - 12.5 = 32.5. The first
                // marker is placed at 32.5 and the second at 45.5. With no visible markers the
                // value is never used.
                float startX = (this.Width / 2) - (((drawableMarkersWidth + (drawableMarkersCount - 1)*3)/2));
                foreach (ActivityMarker m in visibleMarkers)
                {
                    m.Location = new PointF(startX, m.Location.Y);
                    startX = startX + m.Width + 3;
                }

                // Re-anchors both markers to the current Height while keeping their X, so they
                // stay on the bottom edge after a resize.
                LoopMarker.Location = new PointF(LoopMarker.X, Height - LoopMarker.Height - 4);
                CompensationMarker.Location = new PointF(CompensationMarker.X, Height - CompensationMarker.Height - 2);
            }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Sets a 2-unit border and registers both markers through their getters, which creates
        /// them at this point.
        /// </summary>
        protected override void OnConfigureElement()
        {
            base.OnConfigureElement();
            BorderWidth = 2;

            Markers.Add(LoopMarker);
            Markers.Add(CompensationMarker);

            #region Ports
            // Each side gets four ports, created with the values 10, 30, 70 and 90, under keys "5"
            // to "20" in North, East, South, West order.
            Ports.Add("5", CreatePort(PortOrientation.North, 10));
            Ports.Add("6", CreatePort(PortOrientation.North, 30));
            Ports.Add("7", CreatePort(PortOrientation.North, 70));
            Ports.Add("8", CreatePort(PortOrientation.North, 90));

            Ports.Add("9", CreatePort(PortOrientation.East, 10));
            Ports.Add("10", CreatePort(PortOrientation.East, 30));
            Ports.Add("11", CreatePort(PortOrientation.East, 70));
            Ports.Add("12", CreatePort(PortOrientation.East, 90));

            Ports.Add("13", CreatePort(PortOrientation.South, 10));
            Ports.Add("14", CreatePort(PortOrientation.South, 30));
            Ports.Add("15", CreatePort(PortOrientation.South, 70));
            Ports.Add("16", CreatePort(PortOrientation.South, 90));

            Ports.Add("17", CreatePort(PortOrientation.West, 10));
            Ports.Add("18", CreatePort(PortOrientation.West, 30));
            Ports.Add("19", CreatePort(PortOrientation.West, 70));
            Ports.Add("20", CreatePort(PortOrientation.West, 90));


            #endregion

        }

        /// <summary>
        /// Rebuilds the outline as a rounded rectangle with corner value 7. Width and Height are
        /// truncated to whole numbers, so 90.7 becomes 90.
        /// </summary>
        protected override void UpdatePath()
        {
            GraphicsPath path = new GraphicsPath();

            // If drawing throws, SetPath is never reached and the exception is swallowed, so the
            // shape keeps its previous path.
            try
            {
                ShapeUtil.DrawRoundedRectangle(path, 0, 0, (int)Width, (int)Height, 7);
                SetPath(path);
            }
            catch
            {
            }
        }

        

        /// <summary>
        /// Scans every line in the container and keeps each ConnectingShape whose start is docked
        /// to this shape and whose BPMN source is a BoundaryEvent. Returns an empty list when the
        /// shape has no container.
        /// </summary>
        private List<ConnectingShape> GetAttachedEventConnectorsImplementation(bool useEventDefinitionType, EventDefinitionType eventDefinitionType)
        {
            List<ConnectingShape> attachedEventConnectors = new List<ConnectingShape>();

            if (null != Container)
                foreach (Line l in Container.Lines.Values)
                {
                    
                    ConnectingShape connectorShape = l as ConnectingShape;
                    if (null != connectorShape && connectorShape.Start.DockedElement == this)
                    {
                        BoundaryEvent boundaryEvent;
                        boundaryEvent = ((IConnectingObject)connectorShape.BpmnConnectingObject).Source as BoundaryEvent;

                        // When not filtering, every such connector whose source is a boundary
                        // event is added and eventDefinitionType is ignored.
                        if (null != boundaryEvent && (!useEventDefinitionType || boundaryEvent.EventDefinitions.EventDefinitionType == eventDefinitionType))
                            attachedEventConnectors.Add(connectorShape);
                    }
                }
               

            return attachedEventConnectors;
        }
        #endregion



        #region ISerializable Members

        /// <summary>
        /// Adds nothing of its own, so the markers are not stored. After deserialization their
        /// fields are null, and the getters rebuild them on first use.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion
        
        /// <summary>
        /// The base is disposed first. Nulling the fields makes a later getter read create new
        /// markers rather than hand back disposed ones.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_loopMarker != null)
            {
                _loopMarker.Dispose();
                _loopMarker = null;
            }

            if (_compensationMarker != null)
            {
                _compensationMarker.Dispose();
                _compensationMarker = null;
            }
        }
    }
}
