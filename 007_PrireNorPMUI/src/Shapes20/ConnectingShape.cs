/*
 * Wraps a BPMN connecting object (a sequence flow, message flow or association) in a diagram
 * connector and styles the connector from that object's formatting and type. The constructors that
 * start from an entity or a type store the entity, then run OnConfigureElement to set the label,
 * the markers, the dash pattern and the colors, and then run UpdatePath to build the outline that
 * Contains hit-tests. Routing goes from CalculateRoute to CalculatePoints, which creates a router
 * on first use and returns its solution. OnSelectedChanged sets _selectedChanging for its whole
 * run, so rerouting and invalidation are skipped while it changes widths and colors. Render draws
 * an optional highlight, then the base connector, then a default or conditional marker at the
 * start of the first segment.
 */
namespace PrireNor.PM.UI.Shapes20
{
    #region Imports
    /// <summary>
    /// Imports
    /// </summary>
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessLogic;
    using PrireNor.PM.BusinessLogic.Util;
    using PrireNor.PM.UI.Routing;
    using Crainiate.ERM4;
    using PrireNor.PM.UI.Logic;
    #endregion

    /// <summary>
    /// Connecting shape implementation
    /// </summary>
    [Serializable()]
    public class ConnectingShape : Connector, ISerializable, ICloneable, ILabelContainer, IDisposable
    {
        #region Constants

        /// <summary>
        /// Key under which GetObjectData writes the connecting type and the serialization
        /// constructor reads it back, so both must use the same string.
        /// </summary>
        private const string BpmnConnectingObjectTypeKey = "BpmnConnectingObjectType";
        /// <summary>
        /// Alpha, out of 255, that CurrentAlpha returns while the shape is disabled.
        /// </summary>
        private const int DisabledAlpha = 50;

        #endregion

        #region Fields
        /// <summary>
        /// Cached connecting type. The BpmnConnectingObjectType getter refreshes it from the entity
        /// when one is set, and it is the only BPMN data written during serialization.
        /// </summary>
        ConnectingObjectType _bpmnConnectingObjectType;

        /// <summary>
        /// The wrapped entity. Members cast it to IConnectingObject, SequenceFlow or Association,
        /// so it must implement IConnectingObject.
        /// </summary>
        private GraphicalElementBase _bpmnConnectingObject;
        /// <summary>
        /// Created on the first call to CalculatePoints and reused afterwards; Dispose clears it.
        /// </summary>
        private IRouter _router;
        /// <summary>
        /// True only while OnSelectedChanged runs. CalculateRoute and OnElementInvalid do nothing
        /// while it is set, so restyling on selection neither reroutes nor re-invalidates.
        /// </summary>
        private bool _selectedChanging = false;
        /// <summary>
        /// Outline taken from GetPath in SetPath, in shape-local coordinates. Contains tests
        /// against it and Dispose releases it.
        /// </summary>
        private GraphicsPath _linePath;
        private bool _isReadOnly = false;
        private bool _isHighlighted = false;

        /// <summary>
        /// When false, CurrentAlpha drops to DisabledAlpha and Render fades the custom pen.
        /// </summary>
        private bool _isEnabled = true;


        #endregion

        #region Events

        /// <summary>
        /// Raised by OnLabelInvalid each time the label reports itself invalid.
        /// </summary>
        public event EventHandler TextChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new Connecting shape Object base on BPMN20 Conecting Object
        /// </summary>
        /// <param name="bpmnConnectingObject">BPMN20 Conecting Object</param>
        public ConnectingShape(IConnectingObject bpmnConnectingObject)
        {
            // The cast requires the object to derive from GraphicalElementBase. It is stored first
            // because OnConfigureElement reads its formatting and border color.
            _bpmnConnectingObject = (GraphicalElementBase)bpmnConnectingObject;

            // OnConfigureElement resets Start to (0,0) and End to (110,70), so the entity's
            // locations must be assigned after this call.
            OnConfigureElement();

            // Default start is the entity's X/Y; it is replaced below when at least two stored
            // points exist.
            Start.Location = new PointF(bpmnConnectingObject.GraphicalProperties.X,
                bpmnConnectingObject.GraphicalProperties.Y);

            // With two or more stored points, the first and last become the endpoints and the full
            // list becomes the route. For example, (10,10),(10,50),(80,50) gives start (10,10) and
            // end (80,50).
            if (((IConnectingObject)_bpmnConnectingObject).Points.Count > 1)
            {
                Start.Location = ((IConnectingObject)_bpmnConnectingObject).Points[0];
                End.Location = ((IConnectingObject)_bpmnConnectingObject).Points[((IConnectingObject)_bpmnConnectingObject).Points.Count - 1];

                SetRoutePoints(new ArrayList(((IConnectingObject)_bpmnConnectingObject).Points));
            }
            else
            {
                // With no stored route, the end is placed 50 to the right of and 40 below the
                // start, e.g. start (100,100) gives end (150,140).
                End.Location = new PointF(bpmnConnectingObject.GraphicalProperties.X + 50,
                    bpmnConnectingObject.GraphicalProperties.Y + 40);
            }

            // Builds the fixed preview outline and, through SetPath, sets _linePath.
            UpdatePath();
        }

        /// <summary>
        /// Create a new instance of celaste for shape connectings object
        /// </summary>
        /// <param name="bpmnConnectingObject">A task object</param>
        public ConnectingShape(ConnectingObjectType bpmnConnectingObjectType)
        {
            // Stored before configuration because OnConfigureElement reads
            // BpmnConnectingObjectType, whose getter falls back to this field when the entity
            // reports none of the three known types.
            _bpmnConnectingObjectType = bpmnConnectingObjectType;
            // The element factory creates a new entity for the requested connecting type.
            _bpmnConnectingObject = (GraphicalElementBase)BusinessLogic.ElementFactory.GetElementFactory().CreateConnector(bpmnConnectingObjectType);
            OnConfigureElement();

            UpdatePath();
        }

        /// <summary>
        /// Create a new instance of celaste for shape task
        /// </summary>
        /// <param name="bpmnConnectingObject">A task object</param>
        public ConnectingShape(ElementType bpmnConnectingObjectType)
        {
            // Here the entity is created from an element type, and the connecting type is read
            // back from the entity instead of being passed in.
            _bpmnConnectingObject = (GraphicalElementBase)BusinessLogic.ElementFactory.GetElementFactory().CreateConnector(bpmnConnectingObjectType);
            _bpmnConnectingObjectType = ((IConnectingObject)_bpmnConnectingObject).ConnectingObjectType;
            OnConfigureElement();

            UpdatePath();
        }

        /// <summary>
        /// Initializes a new instance of the ConnectingShape class.
        /// </summary>
        /// <param name="info">Deserialization info</param>
        /// <param name="context">Deserialization context</param>
        protected ConnectingShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only the connecting type is restored here; _bpmnConnectingObject stays null until
            // the BpmnConnectingObject setter assigns it.
            _bpmnConnectingObjectType = (ConnectingObjectType)info.GetValue(BpmnConnectingObjectTypeKey, typeof(ConnectingObjectType));
        }

        /// <summary>
        /// Creates a new ConnectingShape from the given prototype.
        /// </summary>
        /// <param name="prototype">Shape prototype.</param>
        public ConnectingShape(ConnectingShape prototype)
            : base(prototype)
        {
            // The copy holds the same entity reference as the prototype, so changes made to the
            // entity through either shape are seen by both.
            _bpmnConnectingObjectType = prototype._bpmnConnectingObjectType;
            _bpmnConnectingObject = prototype._bpmnConnectingObject;

            // The label is copied and its handler attached so that TextChanged fires for the copy.
            // OnConfigureElement is not called on this path.
            Label = new TextLabel(prototype.Label);
            Label.LabelInvalid += OnLabelInvalid;
            // The route is copied only when the prototype has points, and SetRoutePoints ignores
            // lists with fewer than two entries.
            if (prototype.Points != null)
            {
                SetRoutePoints((ArrayList)prototype.Points.Clone());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the underlying BPMN20 connecting object.
        /// </summary>
        public GraphicalElementBase BpmnConnectingObject
        {
            get
            {
                return _bpmnConnectingObject;
            }
            set
            {
                // Setting the entity does not restyle the shape; RestoreColors and
                // RestoreTextColors read the new entity's colors when called.
                _bpmnConnectingObject = value;
            }
        }

        /// <summary>
        /// Returns de Connecting Object Type
        /// </summary>
        public ConnectingObjectType BpmnConnectingObjectType
        {
            get
            {
                // When the entity reports one of the three known types, that type is copied into
                // the cached field. Otherwise the value last set by a constructor, the setter or
                // deserialization is returned.
                if (_bpmnConnectingObject != null)
                {
                    if (((IConnectingObject)_bpmnConnectingObject).ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                    {
                        this._bpmnConnectingObjectType = ConnectingObjectType.SequenceFlow;
                    }
                    else if (((IConnectingObject)_bpmnConnectingObject).ConnectingObjectType == ConnectingObjectType.Association)
                    {
                        this._bpmnConnectingObjectType = ConnectingObjectType.Association;
                    }
                    else if (((IConnectingObject)_bpmnConnectingObject).ConnectingObjectType == ConnectingObjectType.MessageFlow)
                    {
                        this._bpmnConnectingObjectType = ConnectingObjectType.MessageFlow;
                    }
                }

                return _bpmnConnectingObjectType;
            }
            set
            {
                // If an entity reporting one of the three known types is set, the next read
                // overwrites this value.
                _bpmnConnectingObjectType = value;
            }
        }

        public GraphicalProperties GraphicalProperties
        {
            get
            {
                // A new object is built on each read, so changes made to the returned value do not
                // reach the shape.
                GraphicalProperties graphicalProperties = new GraphicalProperties();

                // Location is filled in only when a route exists; otherwise it keeps its default.
                if (this.Points != null)
                {
                    graphicalProperties.Location = this.FirstPoint;
                }

                graphicalProperties.BorderColor = this.BorderColor;
                graphicalProperties.BackgroundColor = this.BorderColor;

                return graphicalProperties;
            }
        }

        /// <summary>
        /// True only for a sequence flow whose condition type is Expression and whose source is not
        /// a gateway. Render uses it to draw the diamond marker.
        /// </summary>
        public bool IsConditional
        {
            get
            {
                if (_bpmnConnectingObject != null && ((IConnectingObject)_bpmnConnectingObject).ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                {
                    // Flows leaving a gateway are never reported as conditional here, so they get
                    // no diamond.
                    if (((IConnectingObject)_bpmnConnectingObject).Source is Gateway)
                        return false;

                    return ((SequenceFlow)_bpmnConnectingObject).ConditionType == ConditionType.Expression;
                }
                return false;
            }
        }

        /// <summary>
        /// This class reports false; derived shapes can override it.
        /// </summary>
        public virtual bool IsConnectingEvent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True only for a sequence flow whose condition type is Default. Render checks it before
        /// IsConditional, so a default flow never gets the diamond.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return _bpmnConnectingObject != null && ((IConnectingObject)_bpmnConnectingObject).ConnectingObjectType == ConnectingObjectType.SequenceFlow &&
                    ((SequenceFlow)_bpmnConnectingObject).ConditionType == ConditionType.Default;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // _isEnabled is assigned first so that CurrentAlpha sees the new state. Enabling
                // applies alpha 255; disabling applies CurrentAlpha, which is 50 here unless a
                // subclass overrides it. For example, black becomes (50,0,0,0).
                _isEnabled = value;
                int alpha = _isEnabled ? 255 : CurrentAlpha;
                BorderColor = Color.FromArgb(alpha, this.BorderColor);

                // A marker can be absent, for example on an association without an end arrow, so
                // each marker is checked before it is recolored.
                if (Start.Marker != null)
                {
                    Start.Marker.BorderColor = Color.FromArgb(alpha, Start.Marker.BorderColor);
                    Start.Marker.BackColor = Color.FromArgb(alpha, Start.Marker.BackColor);
                }

                if (End.Marker != null)
                {
                    End.Marker.BorderColor = Color.FromArgb(alpha, End.Marker.BorderColor);
                    End.Marker.BackColor = Color.FromArgb(alpha, End.Marker.BackColor);
                }
            }
        }

        /// <summary>
        /// When set, Render draws a 4-pixel yellow outline under the connector.
        /// </summary>
        public bool IsHighlighted
        {
            get
            {
                return _isHighlighted;
            }
            set
            {
                _isHighlighted = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Move permissions are recomputed only on an actual change.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    UpdateReadOnlyProperties();
                }
            }
        }

        /// <summary>
        /// Copies the untyped Points list into a new typed list on each read. If there is no route,
        /// the list is empty.
        /// </summary>
        public List<PointF> PointsList
        {
            get
            {
                List<PointF> points = new List<PointF>();
                if (this.Points != null)
                {
                    foreach (PointF point in this.Points)
                    {
                        points.Add(point);
                    }
                }

                return points;
            }
        }

        /// <summary>
        /// Virtual so that derived shapes can choose a different faded alpha.
        /// </summary>
        protected virtual int CurrentAlpha
        {
            get
            {
                return _isEnabled ? 255 : DisabledAlpha;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// <see cref = "ConnectingShape.CalculatePoints"/>
        /// </summary>
        protected override ArrayList CalculatePoints()
        {
            // The router comes from ModelerRuntime and is kept for every later call.
            if (_router == null)
            {
                _router = ModelerRuntime.CreateRouter(this);
            }

            // Each call hands the router the current container before it computes, so the route
            // reflects where the shape is placed now.
            _router.Container = Container;
            _router.CalculateRoute();

            // Returns the router's array itself; CalculateRoute clones it before storing it.
            return _router.SolutionArray;
        }

        /// <summary>
        /// <see cref = "ConnectingShape.CalculatePoints"/>
        /// </summary>
        protected override void CalculateRoute()
        {
            // Skipped while OnSelectedChanged runs, so a change of selection never recomputes the
            // route.
            if (!_selectedChanging)
            {
                ArrayList solution = CalculatePoints();
                // A clone is passed so that the stored points do not share the router's array.
                SetPoints((ArrayList)solution.Clone());

                // If Points holds fewer entries than the solution after SetPoints, it is refilled
                // point by point from the solution so that every routed point is kept.
                if (Points.Count < solution.Count)
                {
                    Points.Clear();
                    foreach (PointF point in solution)
                    {
                        Points.Add(point);
                    }
                }
            }
        }

        /// <summary>
        /// <see cref = "ConnectingShape.CalculatePoints"/>
        /// </summary>
        protected override void CreateHandles()
        {
            // The base handles are created first; the first and last are then replaced by magenta
            // endpoint handles.
            base.CreateHandles();

            IRender merender = RenderFromContainer();
            Matrix matrix = new Matrix();
            // The handle path is scaled by the zoom plus 0.7, e.g. zoom 1 scales it by 1.7 and
            // zoom 0.5 by 1.2.
            float extraZoom = 0.7f;
            GraphicsPath path = (GraphicsPath)Component.Instance.DefaultHandlePath.Clone();
            matrix = new Matrix();
            matrix.Scale(merender.ZoomFactor + extraZoom, merender.ZoomFactor + extraZoom);
            path.Transform(matrix);

            RectangleF bounds = path.GetBounds();
            // Half the scaled handle size, used to centre each handle on its point.
            RectangleF offset = new RectangleF(0, 0, bounds.Width / 2, bounds.Height / 2);

            // Requires at least one route point. The start handle is centred on the first point,
            // which is moved into shape-local coordinates by subtracting the Rectangle origin.
            PointF intersect = (PointF)Points[0];

            GraphicsPath handlepath = (GraphicsPath)path.Clone();
            matrix.Reset();
            // Example: point (120,80), Rectangle origin (100,60) and half size (5,5) give a
            // translation of (15,15).
            matrix.Translate(intersect.X - Rectangle.X - offset.Width,
                intersect.Y - Rectangle.Y - offset.Height);
            handlepath.Transform(matrix);

            // The existing first handle is replaced rather than kept beside the new one; with no
            // handles the new one is simply inserted.
            if (Handles.Count > 0)
            {
                Handles.RemoveAt(0);
            }
            Handles.Insert(0, new Handle(handlepath, HandleType.Magenta, true));

            // The end handle is built the same way, centred on the last route point.
            intersect = (PointF)Points[Points.Count - 1];

            handlepath = (GraphicsPath)path.Clone();
            matrix.Reset();
            matrix.Translate(intersect.X - Rectangle.X - offset.Width,
                intersect.Y - Rectangle.Y - offset.Height);
            handlepath.Transform(matrix);

            // The last handle is removed only when more than one exists, so the start handle just
            // inserted is never removed here.
            if (Handles.Count > 1)
            {
                Handles.RemoveAt(Handles.Count - 1);
            }

            // Appended so that the end handle is always the last in the list.
            Handles.Add(new Handle(handlepath, HandleType.Magenta, true));
        }

        /// <summary>
        /// Configures base <see cref="Element"/> parameters.
        /// </summary>
        protected virtual void OnConfigureElement()
        {
            // Every call creates a new empty label and subscribes to it, replacing any earlier
            // label.
            Label = new TextLabel(string.Empty);
            Label.LabelInvalid += OnLabelInvalid;

            Jump = true;
            Rounded = true;
            SmoothingMode = SmoothingMode.Default;

            // Adds a single port under the key "1" on the south side.
            Ports.Add("1", new Port(PortOrientation.South, 50));

            // Sequence flows get a solid line with an arrow at the end. Message flows get a
            // 1-pixel dashed pen, a circle at the start and an arrow at the end. Associations get
            // a 2-pixel dotted pen and no markers; OnOriginInvalid may add an end arrow later.
            switch (BpmnConnectingObjectType)
            {
                case ConnectingObjectType.SequenceFlow:
                    End.Marker = new Arrow();
                    break;
                case ConnectingObjectType.MessageFlow:
                    // GDI+ dash patterns are multiples of the pen width, so with width 1 this
                    // gives 7-pixel dashes and 4-pixel gaps.
                    float[] messageDashArray = new float[] { 7f, 4, 7, 4 };
                    this.CustomPen = new Pen(Color.Black, 1);
                    this.CustomPen.DashPattern = messageDashArray;


                    Marker marker = new Marker();
                    marker.Style = MarkerStyle.Circle;
                    ((MarkerBase)marker).Centered = true;
                    ((MarkerBase)marker).DrawBackground = false;
                    Start.Marker = marker;

                    Arrow arrow = new Arrow(false);
                    ((MarkerBase)arrow).Width = 12;
                    ((MarkerBase)arrow).Height = 15;
                    arrow.Inset = 15;
                    this.End.Marker = arrow;
                    break;
                case ConnectingObjectType.Association:

                    // With the 2-pixel pen, the 1,6 pattern gives 2-pixel dots separated by
                    // 12-pixel gaps.
                    float[] associationDashArray = new float[] { 1, 6, 1, 6 };
                    this.CustomPen = new Pen(Color.Black, 2);
                    this.CustomPen.DashPattern = associationDashArray;

                    break;
                default:
                    break;
            }

            // Label formatting is copied from the entity, so _bpmnConnectingObject must be set
            // before this method runs.
            this.Label.Alignment = this._bpmnConnectingObject.GraphicalProperties.Formatting.Alignment;
            // If the label rejects the font name, the exception is swallowed, the font is left
            // unchanged and configuration goes on.
            try
            {
                this.Label.FontName = this._bpmnConnectingObject.GraphicalProperties.Formatting.FontName;
            }
            catch { }

            this.Label.FontSize = this._bpmnConnectingObject.GraphicalProperties.Formatting.SizeFont;
            this.Label.Bold = this._bpmnConnectingObject.GraphicalProperties.Formatting.Bold;
            this.Label.Color = this._bpmnConnectingObject.GraphicalProperties.Formatting.ColorFont;
            this.Label.Italic = this._bpmnConnectingObject.GraphicalProperties.Formatting.Italic;
            this.Label.Strikeout = this._bpmnConnectingObject.GraphicalProperties.Formatting.Strikeout;
            this.Label.Underline = this._bpmnConnectingObject.GraphicalProperties.Formatting.Underline;

            Color color = BpmnConnectingObject.GraphicalProperties.BorderColor;
            // A color whose ARGB value is 0 (transparent black, as Color.Empty gives) is treated
            // as unset and replaced by black.
            if (color.ToArgb() == 0)
            {
                color = Color.Black;
            }
            BorderColor = color;

            if (Start != null && Start.Marker != null)
            {
                Start.Marker.BorderColor = color;
                Start.Marker.BackColor = color;
            }

            if (End != null && End.Marker != null)
            {
                End.Marker.BorderColor = color;
                End.Marker.BackColor = color;
            }

            // The endpoints are reset to the preview positions that UpdatePath's outline is drawn
            // for; the entity-based constructor overwrites them after this call.
            Start.Location = new PointF(0, 0);
            End.Location = new PointF(110, 70);
        }

        /// <summary>
        /// <see cref = "ConnectingShape.OnElementInvalid"/>
        /// </summary>
        protected override void OnElementInvalid()
        {
            // Invalidation raised while OnSelectedChanged is restyling does not reach the base
            // class.
            if (!_selectedChanging)
            {
                base.OnElementInvalid();
            }
        }

        /// <summary>
        /// <see cref = "ConnectingShape.OnElementInvalid"/>
        /// </summary>
        /// <param name="sender"></param>
        protected override void OnOriginInvalid(object sender)
        {
            // After the base handling, the association's end arrow is recomputed from the elements
            // its ends are attached to.
            base.OnOriginInvalid(sender);

            if (BpmnConnectingObjectType == ConnectingObjectType.Association)
            {
                Association association = this.BpmnConnectingObject as Association;
                if (association != null)
                {
                    bool showEndMarker = false;
                    BoundaryEvent boundaryEvent = association.Source as BoundaryEvent;
                    // An association whose source is a boundary event with a compensation
                    // definition always shows the end arrow.
                    if (boundaryEvent != null && boundaryEvent.EventDefinitions.EventDefinitionType == EventDefinitionType.CompensateEventDefinition)
                    {
                        showEndMarker = true;
                    }
                    else
                    {
                        var source = this.Start.DockedElement as BaseShape;
                        var target = this.End.DockedElement as BaseShape;

                        // Otherwise the arrow shows only when both ends are docked to BaseShape
                        // instances with entities, and the association joins an activity or event
                        // to a text annotation or group, in either direction.
                        if (source != null && target != null && source.BpmnElement != null && target.BpmnElement != null && (((source is ActivityShape || source is EventShape) && (target.BpmnElement.ElementType == ElementType.TextAnnotation || target.BpmnElement.ElementType == ElementType.Group)) ||
                                ((source.BpmnElement.ElementType == ElementType.TextAnnotation || source.BpmnElement.ElementType == ElementType.Group) && (target is ActivityShape || target is EventShape))))
                        {
                            showEndMarker = true;
                        }
                    }
                    if (showEndMarker)
                    {
                        // An existing marker is kept, and a new arrow is created only when none
                        // exists; when the arrow should be hidden, any marker is removed.
                        if (End.Marker == null)
                        {
                            ArrowMarker marker = new ArrowMarker(false);
                            End.Marker = marker;
                        }
                    }
                    else
                        if (End.Marker != null)
                        {
                            End.Marker = null;
                        }
                }
            }
        }

        /// <summary>
        /// <see cref = "ConnectingShape.OnSelectedChanged"/>
        /// </summary>
        protected override void OnSelectedChanged()
        {
            // Set for the rest of the method and cleared after the base call, so that rerouting
            // and invalidation stay suppressed throughout.
            _selectedChanging = true;

            Color color = BorderColor;
            // A transparent border is treated as black, as in OnConfigureElement.
            if (color.ToArgb() == 0)
            {
                color = Color.Black;
            }

            // Selecting widens the line: associations go from 2 to 3, message flows from 1 to 2 on
            // the custom pen, and other connectors from 1 to 2 on BorderWidth. Deselecting
            // restores the widths OnConfigureElement set.
            if (Selected)
            {
                BorderColor = color;
                if (BpmnConnectingObjectType == ConnectingObjectType.Association)
                {
                    // Uses CustomPen, which OnConfigureElement creates only for associations and
                    // message flows.
                    this.CustomPen.Width = 3;
                }
                else if (BpmnConnectingObjectType == ConnectingObjectType.MessageFlow)
                {
                    this.CustomPen.Width = 2;
                }
                else
                {
                    BorderWidth = 2;
                }

                if (this.Start != null && this.Start.Marker != null)
                {
                    this.Start.Marker.BorderColor = color;
                    this.Start.Marker.BackColor = color;
                }

                if (this.End != null && this.End.Marker != null)
                {
                    this.End.Marker.BorderColor = color;
                    this.End.Marker.BackColor = color;
                }

            }
            else
            {
                BorderColor = color;
                if (BpmnConnectingObjectType == ConnectingObjectType.Association)
                {
                    this.CustomPen.Width = 2;
                }
                else if (BpmnConnectingObjectType == ConnectingObjectType.MessageFlow)
                {
                    this.CustomPen.Width = 1;
                }
                else
                {
                    BorderWidth = 1;
                }

                if(Start.Marker !=null)
                { 
                this.Start.Marker.BorderColor = color;
                this.Start.Marker.BackColor = color;
                }

                if (this.End.Marker != null)
                {
                    this.End.Marker.BorderColor = color;
                    this.End.Marker.BackColor = color;
                }
            }

            // The base is called while the flag is still set, so routing and invalidation
            // triggered from it are skipped.
            base.OnSelectedChanged();

            _selectedChanging = false;
        }

        /// <summary>
        /// <see cref = "ConnectingShape.Render"/>
        /// </summary>
        protected override void Render(Graphics graphics, IRender render)
        {
            // When the shape is disabled, the custom pen gets alpha 100 before drawing, e.g. black
            // becomes (100,0,0,0).
            if (this.CustomPen != null)
            {
                Color dashColor = Color.FromArgb(100, this.CustomPen.Color);
                if(!IsEnabled)
                    this.CustomPen.Color = dashColor;
            }

            // Drawn before the base render so that the yellow band lies beneath the connector
            // line.
            if (_isHighlighted)
            {
                using (Pen highlightPen = new Pen(Color.FromArgb(243, 233, 37), 4))
                {
                    graphics.DrawPath(highlightPen, GetPath());
                }
            }

            base.Render(graphics, render);

            // Default takes precedence, so at most one of the two markers is drawn.
            if (IsDefault)
            {
                RenderDefaultIndicator(graphics);
            }
            else if (IsConditional)
            {
                RenderConditionalIndicator(graphics);
            }
        }

        private void UpdateReadOnlyProperties()
        {
            // Read-only mode blocks moving the whole connector and each of its two endpoints.
            AllowMove = !_isReadOnly;
            Start.AllowMove = !_isReadOnly;
            End.AllowMove = !_isReadOnly;
        }


        /// <summary>
        /// <see cref = "ConnectingShape.Contains"/>
        /// </summary>
        public override bool Contains(PointF location)
        {
            // The hit tolerance is the border width plus 20, e.g. width 1 gives 21, and the bounds
            // grow by that amount on every side.
            float error = BorderWidth + 20;
            RectangleF bounds = Rectangle;
            bounds.Inflate(error, error);

            // The outline test runs when a line path exists and the point lies in the inflated
            // bounds, or when the inflated bounds are no wider or taller than the tolerance.
            if ((_linePath != null && bounds.Contains(location)) || (bounds.Height <= error || bounds.Width <= error))
            {
                // The point is moved into shape-local coordinates, the frame that _linePath uses.
                location.X -= Rectangle.X;
                location.Y -= Rectangle.Y;

                // With a pen as wide as the tolerance, a point within about half of it from the
                // line counts as a hit, e.g. within 10.5 pixels for width 1.
                using (Pen pen = new Pen(Color.Black, error))
                {
                    if (_linePath.IsOutlineVisible(location, pen))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the requirement for a container to be set before using this class
        /// </summary>
        /// <param name="container">Shape container.</param>
        internal void InternalSetContainer(IContainer container)
        {
            // The container is set first and the route is then computed at once, so the points
            // reflect that container.
            SetContainer(container);
            CalculateRoute();
        }


        /// <summary>
        /// Removes line segments from a line while preserving the end points.
        /// </summary>
        public override void RefinePoints()
        {
            // Delegates to BaseRouter's static RefinePoints, which works on the Points list in
            // place.
            BaseRouter.RefinePoints(Points);
        }

        /// <summary>
        /// Restores the border and marker colors from the entity, using black when the entity's
        /// color is transparent. Events are suspended while the colors change, the earlier suspend
        /// state is restored in finally, and any exception is swallowed.
        /// </summary>
        public virtual void RestoreColors()
        {
            bool suspendEvents = SuspendEvents;
            SuspendEvents = true;

            try
            {
                Color color = Color.Black;
                if (BpmnConnectingObject.GraphicalProperties.BorderColor.ToArgb() != 0)
                {
                    color = BpmnConnectingObject.GraphicalProperties.BorderColor;
                }
                BorderColor = color;

                if (End != null && End.Marker != null)
                {
                    End.Marker.BorderColor = BorderColor;
                    End.Marker.BackColor = BorderColor;
                }

                if (Start != null && Start.Marker != null)
                {
                    Start.Marker.BorderColor = BorderColor;
                    Start.Marker.BackColor = BorderColor;
                }
            }
            catch
            {
            }
            finally
            {
                SuspendEvents = suspendEvents;
            }
        }

        /// <summary>
        /// Restores the label color from the entity's formatting, using the same event suspension
        /// and error handling as RestoreColors.
        /// </summary>
        public virtual void RestoreTextColors()
        {
            bool suspendEvents = SuspendEvents;
            SuspendEvents = true;

            try
            {
                Label.Color = BpmnConnectingObject.GraphicalProperties.Formatting.ColorFont;
            }
            catch
            {
            }
            finally
            {
                SuspendEvents = suspendEvents;
            }
        }

        /// <summary>
        /// Applies borderColor to the line and uses it for both the outline and the fill of each
        /// marker, with events suspended and errors swallowed.
        /// </summary>
        public virtual void SetColors(Color borderColor, Color backColor)
        {
            bool suspendEvents = SuspendEvents;
            SuspendEvents = true;

            try
            {
                this.BorderColor = borderColor;

                if (Start != null && Start.Marker != null)
                {
                    Start.Marker.BorderColor = borderColor;
                    Start.Marker.BackColor = borderColor;
                }

                if (End != null && End.Marker != null)
                {
                    End.Marker.BorderColor = borderColor;
                    End.Marker.BackColor = borderColor;
                }
            }
            catch
            {
            }
            finally
            {
                SuspendEvents = suspendEvents;
            }
        }

        /// <summary>
        /// <see cref = "ConnectingShape.SetPath"/>
        /// </summary>
        /// <param name="path"></param>
        public override void SetPath(GraphicsPath path)
        {
            // After the base stores the path, the previous outline is released and replaced by
            // GetPath's result, which Contains uses.
            base.SetPath(path);

            if (_linePath != null)
            {
                _linePath.Dispose();
            }

            _linePath = GetPath();
        }

        public void SetRoutePoints(ArrayList routePoints)
        {
            // A null list or one with fewer than two points is ignored, and the current route
            // stays as it is.
            if (routePoints == null || routePoints.Count < 2)
            {
                return;
            }

            SetPoints(routePoints);
        }

        #endregion

        #region Event Handling


        /// <summary>
        /// Forwards each label invalidation as TextChanged, with this shape as the sender.
        /// </summary>
        private void OnLabelInvalid(object sender, EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Draws the slash of a default flow across the first segment near its start. The direction
        /// is chosen by comparing the first two route points.
        /// </summary>
        private void RenderDefaultIndicator(Graphics graphics)
        {
            if (Points.Count > 1)
            {
                PointF beginPoint = (PointF)Points[0];
                PointF endPoint = (PointF)Points[1];

                float ox = graphics.Transform.OffsetX;
                float oy = graphics.Transform.OffsetY;

                using (Pen pen = new Pen(BorderColor, BorderWidth))
                {
                    Matrix m = graphics.Transform;
                    // Route points are in container coordinates; this translation maps them into
                    // the shape's frame, and the saved transform is put back afterwards.
                    graphics.TranslateTransform(-Rectangle.X, -Rectangle.Y);

                    // A horizontal first segment gets a slash 5 to 15 pixels along the direction
                    // of travel. Any other segment is treated as vertical by the sign of its Y
                    // change, e.g. a downward segment from (x,y) gets a slash from (x-5,y+15) to
                    // (x+5,y+5).
                    if (beginPoint.Y == endPoint.Y)
                    {
                        if (beginPoint.X < endPoint.X)
                        {
                            graphics.DrawLine(pen, beginPoint.X + 5, beginPoint.Y - 5, beginPoint.X + 15, beginPoint.Y + 5);
                        }
                        else
                        {
                            graphics.DrawLine(pen, beginPoint.X - 15, beginPoint.Y - 5, beginPoint.X - 5, beginPoint.Y + 5);
                        }
                    }
                    else if (beginPoint.Y < endPoint.Y)
                    {
                        graphics.DrawLine(pen, beginPoint.X - 5, beginPoint.Y + 15, beginPoint.X + 5, beginPoint.Y + 5);
                    }
                    else
                    {
                        graphics.DrawLine(pen, beginPoint.X - 5, beginPoint.Y - 5, beginPoint.X + 5, beginPoint.Y - 15);
                    }

                    graphics.Transform = m;
                }
            }
        }

        /// <summary>
        /// Draws the diamond of a conditional flow, 16 pixels long and 8 wide, at the start of the
        /// first segment and pointing along it, then fills it white.
        /// </summary>
        private void RenderConditionalIndicator(Graphics graphics)
        {
            if (Points.Count > 1)
            {
                PointF beginPoint = (PointF)Points[0];
                PointF endPoint = (PointF)Points[1];

                float ox = graphics.Transform.OffsetX;
                float oy = graphics.Transform.OffsetY;

                using (Pen pen = new Pen(BorderColor, BorderWidth))
                {
                    Matrix v = graphics.Transform;
                    graphics.TranslateTransform(-Rectangle.X, -Rectangle.Y);

                    using (GraphicsPath p = new GraphicsPath())
                    {
                        if (beginPoint.Y == endPoint.Y)
                        {
                            if (beginPoint.X < endPoint.X)
                            {
                                // For a rightward segment the figure runs
                                // (0,0),(8,-4),(16,0),(8,4); GDI+ joins the two lines, and
                                // CloseFigure joins the last point back to (0,0).
                                p.AddLine(0, 0, 8, -4);
                                p.AddLine(16, 0, 8, 4);
                            }
                            else
                            {
                                p.AddLine(0, 0, -8, -4);
                                p.AddLine(-16, 0, -8, 4);
                            }
                        }
                        else if (beginPoint.Y < endPoint.Y)
                        {
                            p.AddLine(0, 0, -4, 8);
                            p.AddLine(0, 16, 4, 8);
                        }
                        else
                        {
                            p.AddLine(0, 0, -4, -8);
                            p.AddLine(0, -16, 4, -8);
                        }

                        p.CloseFigure();

                        // The diamond is built around the origin and then moved onto the first
                        // route point.
                        using (Matrix m = new Matrix())
                        {
                            m.Translate(beginPoint.X, beginPoint.Y);
                            p.Transform(m);
                        }

                        graphics.DrawPath(pen, p);

                        // The fill comes after the outline, so the white covers the inner half of
                        // the stroke.
                        using (SolidBrush fillBrush = new SolidBrush(Color.White))
                        {
                            graphics.FillPath(fillBrush, p);
                        }

                        graphics.Transform = v;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds a fixed outline in local coordinates: three segments stepping from (0,0) to
        /// (110,70), which matches the default endpoints from OnConfigureElement. Sequence and
        /// message flows add an arrowhead at (110,70), message flows also add a circle, and SetPath
        /// stores the result.
        /// </summary>
        private void UpdatePath()
        {
            GraphicsPath path = new GraphicsPath();
            path.StartFigure();
            path.AddLine(0, 0, 60, 0);
            path.CloseFigure();

            path.StartFigure();
            path.AddLine(58, 5, 58, 65);
            path.CloseFigure();

            path.StartFigure();
            path.AddLine(50, 70, 110, 70);
            path.CloseFigure();

            // Reads the cached field, not the property, so the entity is not consulted here.
            if (_bpmnConnectingObjectType == ConnectingObjectType.SequenceFlow ||
                _bpmnConnectingObjectType == ConnectingObjectType.MessageFlow)
            {
                path.StartFigure();
                path.AddLine(110, 60, 110, 80);
                path.CloseFigure();

                path.StartFigure();
                path.AddLine(110, 55, 130, 70);
                path.CloseFigure();

                path.StartFigure();
                path.AddLine(110, 85, 130, 70);
                path.CloseFigure();
            }
            // The circle is 20 pixels wide and centred at (-10,0), just left of the start point.
            if (_bpmnConnectingObjectType == ConnectingObjectType.MessageFlow)
            {
                path.StartFigure();
                path.AddEllipse(-20, -10, 20, 20);
                path.CloseFigure();
            }

            SetPath(path);
        }

        #region Serialization

        /// <summary>
        /// <see cref="Connector.GetObjectData"/>
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The type is written before the base data and read back under the same key in the
            // serialization constructor.
            info.AddValue(BpmnConnectingObjectTypeKey, _bpmnConnectingObjectType);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates an exact copy of this shape.
        /// </summary>
        /// <returns>Deep copy of this shape.</returns>
        public override object Clone()
        {
            // Uses the copy constructor, so the clone holds the same entity reference as this
            // shape.
            return new ConnectingShape(this);
        }

        #endregion

        #region Labels

        /// <summary>
        /// With two or more route points, the label sits at the route's midpoint from DrawingUtil,
        /// moved into shape-local coordinates. Otherwise the label's current offset is returned.
        /// </summary>
        public PointF GetLabelLocation()
        {
            List<PointF> points = PointsList;
            if (points.Count > 1)
            {
                PointF point = DrawingUtil.GetLineMiddlePoint(points);
                point.X -= Rectangle.X;
                point.Y -= Rectangle.Y;
                return point;
            }

            return Label.Offset;
        }

        /// <summary>
        /// Returns a fixed 100 by 25 size whatever the label text is.
        /// </summary>
        public SizeF GetLabelSize()
        {
            return new SizeF(100, 25);
        }

        #endregion

        /// <summary>
        /// Drops the entity and router references and releases the hit-test outline.
        /// </summary>
        public virtual void Dispose()
        {
            _bpmnConnectingObject = null;
            _router = null;

            if (_linePath != null)
            {
                _linePath.Dispose();
            }
        }
    }
}
