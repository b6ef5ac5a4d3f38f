/*
 * BaseShape binds a diagram shape to a BPMN element and keeps the two in step. One constructor
 * takes an element and asks the element factory for its descriptor; another takes a descriptor and
 * has the factory create the element. Both then run OnConfigureElement, UpdatePath and
 * SetUpMarkers in that order, so position, size, colors, ports and label formatting are copied
 * from the element's graphical properties before the path and markers are built from them. The
 * connector queries scan the container's Lines for ConnectingShape instances, and GetFreePort
 * builds on OutConnectors. Serialization stores only the element descriptor here and leaves the
 * rest to the base classes. Disposal clears the markers and icons.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Windows.Forms;
using Crainiate.ERM4;

using PrireNor.PM.UI.Shapes20.Markers;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Base shape
	/// </summary>
    [Serializable]
    public abstract class BaseShape : BaseEditableShape, ISerializable
    {   
        #region Members

		/// <summary>
		/// BPMN element of the shape
		/// </summary>
        public abstract GraphicalElementBase BpmnElement
        {
            get;
            // The constructors assign this before the shape is configured, and OnConfigureElement,
            // RestoreColors and RestoreTextColor then read its GraphicalProperties directly.
            set;
        }

        /// <summary>
        /// Updates the shape's path.
        /// </summary>
        protected abstract void UpdatePath();

        /// <summary>
        /// Indicates whether the given element type is valid for this shape.
        /// </summary>
        /// <param name="bpmnElementType">Element type to validate.</param>
        /// <returns>True if valid, else false.</returns>
        protected abstract bool ValidateBpmnElementType(ElementDescriptor bpmnElementType);

        #region Constants

        /// <summary>
        /// GetObjectData stores the descriptor under this key and the deserialization constructor
        /// reads it back; the same text is the parameter name in the ArgumentException from the
        /// BpmnElementType setter.
        /// </summary>
        private const string BpmnElementTypeKey = "BpmnElementType";
        /// <summary>
        /// This is the Opacity used while IsEnabled is false; the enabled value is 255. Markers
        /// copy whichever value applies into the alpha of their colors.
        /// </summary>
        private const int DisabledAlpha = 50;

        #endregion

        #region Fields

        /// <summary>
        /// This cached descriptor is overwritten by the BpmnElementType getter whenever BpmnElement
        /// is non-null. It is the value returned only when there is no element, as right after
        /// deserialization.
        /// </summary>
        private ElementDescriptor _bpmnElementType;
        /// <summary>
        /// The Icons getter creates this on first access, and Dispose disposes it and sets it back
        /// to null.
        /// </summary>
        private ShapeIconCollection _icons;

        /// <summary>
        /// The list starts empty, and subclasses fill it in SetUpMarkers. Dispose sets it to null;
        /// Render and SetColors check for that before looping.
        /// </summary>
        private List<BaseMarker> _markers = new List<BaseMarker>();
        private bool _isEnabled = true;
        private bool _showIcons = true;
        #endregion

        #endregion

        #region Constructors

		/// <summary>
		/// Base class constructor
		/// </summary>
		/// <param name="bpmnElement">Element refers to BPMN element.</param>
        public BaseShape(GraphicalElementBase bpmnElement)
        {
            // The element is assigned first because the descriptor lookup and OnConfigureElement
            // both read from it.
            BpmnElement = bpmnElement;
            // The descriptor goes through the setter, so ValidateBpmnElementType runs and an
            // element of the wrong type makes the constructor throw. Because that method is
            // abstract, the derived override runs before the derived constructor body has run.
            BpmnElementType = ElementFactory.GetElementFactory().GetElementType(bpmnElement);
            // The order matters: OnConfigureElement sets Size and ports, UpdatePath builds the
            // outline from that size, and SetUpMarkers then places markers on it.
            OnConfigureElement();
            UpdatePath();
            SetUpMarkers();
        }

		/// <summary>
		/// Constructor based on a <see cref="ElementDescriptor"/>
		/// </summary>
		/// <param name="bpnmElementType"></param>
        public BaseShape(ElementDescriptor bpnmElementType)
        {
            // The descriptor is validated before the factory is asked for an element, so only a
            // type this shape accepts gets created. The next line reads the field because that
            // value was just stored in it.
            BpmnElementType = bpnmElementType;
            BpmnElement = ElementFactory.GetElementFactory().Create(_bpmnElementType);
            OnConfigureElement();
            UpdatePath();
            SetUpMarkers();
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        public BaseShape(
            SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
            // Only the descriptor is restored here, and it passes through the setter's validation.
            // BpmnElement is not assigned, and OnConfigureElement, UpdatePath and SetUpMarkers are
            // not called.
            BpmnElementType = (ElementDescriptor)info.GetValue(BpmnElementTypeKey, typeof(ElementDescriptor));
        }

		/// <summary>
		/// Prototype based constructor
		/// </summary>
		/// <param name="prototype"></param>
        public BaseShape(BaseShape prototype)
            : base(prototype)
        {
            // The descriptor is copied into the field directly, so ValidateBpmnElementType is not
            // run for a prototype copy.
            BpmnElement = prototype.BpmnElement;
            _bpmnElementType = prototype.BpmnElementType;
        }
        #endregion

        #region Properties

		/// <summary>
		/// Returns the BPMN element type
		/// </summary>
        public ElementDescriptor BpmnElementType
        {
            get
            { 
                // The descriptor is recomputed from the element on every read, so it follows the
                // element. The stored field is only a fallback for when no element is set.
                if (BpmnElement != null)
                {
                    _bpmnElementType = ElementFactory.GetElementFactory().GetElementType(BpmnElement);
                }

                return _bpmnElementType;
            }

            set
            {
                // An invalid descriptor leaves the previous value in place and throws, with
                // BpmnElementTypeKey as the parameter name.
                if (ValidateBpmnElementType(value))
                {
                    _bpmnElementType = value;
                }
                else
                {
                    throw new ArgumentException("The given value is invalid for this shape type.", BpmnElementTypeKey);
                }
            }
        }
        /// <summary>
        /// Returns the Graphical Properties for this Shape.
        /// </summary>
        public virtual GraphicalProperties GraphicalProperties
        {
            get
            {
                // A new object is built on every read, so changing the returned properties does
                // not affect the shape. BackgroundColor is taken from GradientColor rather than
                // BackColor because SetColors sets BackColor to white when a gradient is on.
                GraphicalProperties graphicalProperties = new GraphicalProperties();
                graphicalProperties.Width = Width;
                graphicalProperties.Height = Height;
                graphicalProperties.X = X;
                graphicalProperties.Y = Y;
                graphicalProperties.BorderColor = BorderColor;
                graphicalProperties.BackgroundColor = GradientColor;
                TextLabel textLabel = Label;

                graphicalProperties.Formatting.Alignment = textLabel.Alignment;
                graphicalProperties.Formatting.Bold = textLabel.Bold;
                graphicalProperties.Formatting.ColorFont = textLabel.Color;
                graphicalProperties.Formatting.FontName = textLabel.FontName;
                graphicalProperties.Formatting.Italic = textLabel.Italic;
                graphicalProperties.Formatting.SizeFont = textLabel.FontSize;
                graphicalProperties.Formatting.Strikeout = textLabel.Strikeout;
                graphicalProperties.Formatting.Underline = textLabel.Underline;
                // The formatting is written back through its property so that its changes are kept in the
                // serialized properties.
                graphicalProperties.Formatting = graphicalProperties.Formatting;
                return graphicalProperties;
            }            
        }
		/// <summary>
		/// List of icons
		/// </summary>
        public ShapeIconCollection Icons { 
            get {
                // The collection is created lazily with this shape as its owner. After Dispose
                // nulls it, the next access creates a fresh one.
                if (_icons == null)
                {
                    _icons = new ShapeIconCollection(this);
                }
                
                return _icons;
            } 
        }

		/// <summary>
		/// Elements entering the shape
		/// </summary>
        public List<ConnectingShape> InConnectors
        {
            get
            {
                List<ConnectingShape> connectors = new List<ConnectingShape>();

                if (Container != null)
                {
                    foreach (Element element in Container.Lines.Values)
                    {
                        ConnectingShape connnecting = element as ConnectingShape;
                        if (connnecting != null)
                        {
                            // An incoming connector counts if its end is docked on this shape, or
                            // if it ends on a port whose parent is this shape. OutConnectors
                            // checks only Start.DockedElement.
                            if (
                                (connnecting.End.Shape == this) ||
                                (connnecting.End.Port != null && connnecting.End.Port.Parent == this))
                            {
                                connectors.Add(connnecting);
                            }
                        }
                    }
                }
                
                return connectors;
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
                // Only the alpha of each marker color is replaced, and the RGB is kept. For
                // example, disabling changes a marker back color of (255,200,0,0) to (50,200,0,0),
                // and enabling again restores alpha 255. Until this setter is first called, the
                // Opacity of 150 set in OnConfigureElement remains.
                _isEnabled = value;
                if (_isEnabled)
                {
                    this.Opacity = 255;
                }
                else
                {
                    this.Opacity = DisabledAlpha;
                }

                foreach (BaseMarker marker in _markers)
                {
                    marker.BackColor = Color.FromArgb(this.Opacity, marker.BackColor);
                    marker.BorderColor = Color.FromArgb(this.Opacity, marker.BorderColor);
                }
            }
        }

		/// <summary>
		/// Markers of the shape
		/// </summary>
        public List<BaseMarker> Markers
        {
            get
            {
                return _markers;
            }
        }

		/// <summary>
		/// Elements leaving the shape
		/// </summary>
        public List<ConnectingShape> OutConnectors
        {
            get
            {
                List<ConnectingShape> connectors = new List<ConnectingShape>();
                if (Container != null)
                {
                    foreach (Element element in Container.Lines.Values)
                    {
                        ConnectingShape connnecting = element as ConnectingShape;
                        if (connnecting != null)
                        {
                            // Only the docked element at the start is compared here, so a
                            // connector that starts on one of this shape's ports is included only
                            // if its DockedElement is also this shape.
                            if (connnecting.Start.DockedElement == this)
                            {
                                connectors.Add(connnecting);
                            }
                        }
                    }
                }
 
                return connectors;
            }
        }

        /// <summary>
        /// This flag is read only by Render and RenderIcons. Setting it does not by itself redraw
        /// the shape.
        /// </summary>
        public bool ShowIcons
        {
            get
            {
                return _showIcons;
            }
            set
            {
                _showIcons = value;
            }
        }

		/// <summary>
		/// Indicates whether the shape is labeled or not.
		/// </summary>
        public override bool ShowLabel
        {
            get
            {
                // BaseShape shapes are unlabeled by default. The inherited Text therefore returns
                // an empty string and TextLabel returns null unless a subclass overrides this. The
                // label object still exists, and OnConfigureElement formats it.
                return false;
            }
        }

		/// <summary>
		/// Indicates if this shape supports pie menu
		/// </summary>
        public virtual bool SupportsPieMenu
        {
            get { return true; }
        }

        #endregion

        #region Methods

		/// <summary>
		/// Finds a free port of the shape
		/// </summary>
		/// <param name="orientation">Port's orientation</param>
		/// <returns></returns>
        public Port GetFreePort(PortOrientation orientation)
        {
            // The result is the port with the given orientation that the fewest outgoing
            // connectors start at; incoming connectors are not counted. If no port has that
            // orientation, the result is null.
            List<ConnectingShape> outConnectors = OutConnectors;
            List<Port> ports = new List<Port>();
            foreach (Port port in Ports.Values)
            {
                if (port.Orientation == orientation)
                {
                    ports.Add(port);
                }
            }

            // Sorting makes ties resolve the same way every time: the strict comparison below
            // keeps the first port in PortComparer order among those with equal counts.
            ports.Sort(new PortComparer());

            Port result = null;
            int aux;
            int freePortConnectors = 0;
            foreach (Port port in ports)
            {
                aux = 0;

                foreach (ConnectingShape connector in outConnectors)
                {
                    if (connector.Start.Port == port)
                    {
                        aux++;                        
                    }
                }

                if (result == null)
                {
                    result = port;
                    freePortConnectors = aux;
                }
                else
                {
                    // For example, with sorted ports A (2 connectors), B (0) and C (0), A is taken
                    // first, then B replaces it, and C does not replace B because 0 is not less
                    // than 0; B is returned.
                    if (aux < freePortConnectors)
                    {
                        result = port;
                        freePortConnectors = aux;
                    }
                }
            }

            return result;
        }
		/// <summary>
		/// List of connectors entering the shape of specific type
		/// </summary>
		/// <param name="connectorType">Type of connector</param>
		/// <returns></returns>
        public List<ConnectingShape> GetInConnectors(ConnectingObjectType connectorType)
        {
            List<ConnectingShape> connectors = new List<ConnectingShape>();
            
            if (Container != null)
            {
                foreach (Element element in Container.Lines.Values)
                {
                    ConnectingShape connnecting = element as ConnectingShape;
                    if (connnecting != null)
                    {
                        // Unlike InConnectors, this matches on End.DockedElement only and also
                        // filters by the BPMN connecting object type.
                        if (connnecting.End.DockedElement == this && connnecting.BpmnConnectingObjectType == connectorType)
                        {
                            connectors.Add(connnecting);
                        }
                    }
                }
            }
            
            return connectors;
        }

		/// <summary>
		/// List of connectors leaving the shape of specific type
		/// </summary>
		/// <param name="connectorType">Type of connector</param>
		/// <returns></returns>
        public List<ConnectingShape> GetOutConnectors(ConnectingObjectType connectorType)
        {
            List<ConnectingShape> connectors = new List<ConnectingShape>();

            if (Container != null)
            {
                foreach (Element element in Container.Lines.Values)
                {
                    ConnectingShape connnecting = element as ConnectingShape;
                    if (connnecting != null)
                    {
                        if (connnecting.Start.DockedElement == this && connnecting.BpmnConnectingObjectType == connectorType)
                        {
                            connectors.Add(connnecting);
                        }
                    }
                }
            }

            return connectors;
        }

        /// <summary>
        /// Restores the shape's colors.
        /// </summary>
        /// <param name="useGradient">True to use gradient, else false.</param>
        public override void RestoreColors(bool useGradient)
        {
            // The colors come back from the element's stored graphical properties. The markers
            // then receive the final BackColor, which is white when a gradient is used.
            this.BorderColor = BpmnElement.GraphicalProperties.BorderColor;
            this.GradientColor = BpmnElement.GraphicalProperties.BackgroundColor;
            BackColor = useGradient ? Color.White : BpmnElement.GraphicalProperties.BackgroundColor;

            foreach (BaseMarker marker in this.Markers)
            {
                marker.BackColor = BackColor;
                marker.BorderColor = BorderColor;
            }
        }

        /// <summary>
        /// The label color is reset to the font color stored in the element's formatting, which
        /// undoes SetTextColor.
        /// </summary>
        public override void RestoreTextColor()
        {
            ((TextLabel)this.Label).Color = this.BpmnElement.GraphicalProperties.Formatting.ColorFont;
        }

        /// <summary>
        /// Sets the given colors.
        /// </summary>
        /// <param name="borderColor">Border color to set.</param>
        /// <param name="backColor">Background color to set.</param>
        /// <param name="useGradient">True to set gradient on, else false.</param>
        public override void SetColors(System.Drawing.Color borderColor, System.Drawing.Color backColor, bool useGradient)
        {
            // The base call sets BackColor to white when a gradient is on. The markers below
            // receive the given backColor unchanged in every case.
            base.SetColors(borderColor, backColor, useGradient);

            if (this.Markers != null)
            {
                foreach (BaseMarker marker in this.Markers)
                {
                    marker.BackColor = backColor;
                    marker.BorderColor = borderColor;
                }            
            }
        }

        /// <summary>
        /// Set upsize function for markers. You may override this function for
        /// shapes which can have markers.
        /// </summary>
        public virtual void SetUpMarkers()
        { }


        /// <summary>
        /// Render calls this hook after the markers and before the icons; the base does nothing.
        /// </summary>
        protected virtual void DisplayTextOutside(Graphics graphics, IRender render)
        { }
        #region Overridden methods

		/// <summary>
		/// Called when the shape is configured
		/// </summary>
        protected virtual void OnConfigureElement()
        {
            // Set up shape.
            X = BpmnElement.GraphicalProperties.X;
            // Opacity starts at 150 here. IsEnabled later replaces it with 255 or DisabledAlpha.
            Y = BpmnElement.GraphicalProperties.Y;
            BorderColor = BpmnElement.GraphicalProperties.BorderColor;
            GradientColor = BpmnElement.GraphicalProperties.BackgroundColor;
            Size = BpmnElement.GraphicalProperties.Size;
            Opacity = 150;
            Clip = false;

            // Add ports.
            Ports.Add("1", CreatePort(PortOrientation.Top, 50));
            // There are four ports, keyed "1" to "4", each at the midpoint (50) of the top, right,
            // bottom and left sides. These are the ports that GetFreePort chooses between by
            // orientation.
            Ports.Add("2", CreatePort(PortOrientation.Right, 50));
            Ports.Add("3", CreatePort(PortOrientation.Bottom, 50));
            Ports.Add("4", CreatePort(PortOrientation.Left, 50));
            // Alignment, color and size are set before the FontFamily is built. If the font name
            // is unknown, the FontFamily constructor throws, those settings stay, and FontName is
            // never assigned.
            try
            {
                //Set the label
                Label.Alignment = BpmnElement.GraphicalProperties.Formatting.Alignment;
                Label.Color = BpmnElement.GraphicalProperties.Formatting.ColorFont;
                Label.FontSize = BpmnElement.GraphicalProperties.Formatting.SizeFont;
                bool italic = false, bold = false, strikeout = false, underline = false;
                using (FontFamily fm = new FontFamily(BpmnElement.GraphicalProperties.Formatting.FontName))
                {
                    // When the family has a regular style, the stored style flags are used as they
                    // are. Otherwise, each style the family offers is forced on and the rest
                    // follow the stored flags; for example, a family that has only Bold gets Bold
                    // set to true even if the stored flag is false.
                    if (fm.IsStyleAvailable(FontStyle.Regular))
                    {
                        Label.Bold = BpmnElement.GraphicalProperties.Formatting.Bold;
                        Label.Italic = BpmnElement.GraphicalProperties.Formatting.Italic;
                        Label.Strikeout = BpmnElement.GraphicalProperties.Formatting.Strikeout;
                        Label.Underline = BpmnElement.GraphicalProperties.Formatting.Underline;
                    }
                    else
                    {
                        bold = fm.IsStyleAvailable(FontStyle.Bold);
                        italic = fm.IsStyleAvailable(FontStyle.Italic);
                        strikeout = fm.IsStyleAvailable(FontStyle.Strikeout);
                        underline = fm.IsStyleAvailable(FontStyle.Underline);
                        if (bold)
                            Label.Bold = true;
                        else
                            Label.Bold = BpmnElement.GraphicalProperties.Formatting.Bold;

                        if (italic)
                            Label.Italic = true;
                        else
                            Label.Italic = BpmnElement.GraphicalProperties.Formatting.Italic;

                        if (strikeout)
                            Label.Strikeout = true;
                        else
                            Label.Strikeout = BpmnElement.GraphicalProperties.Formatting.Strikeout;

                        if (underline)
                            Label.Underline = true;
                        else
                            Label.Underline = BpmnElement.GraphicalProperties.Formatting.Underline;
                    }
                }

                // FontName is set last, so it is set only after FontFamily has accepted the name.
                Label.FontName = BpmnElement.GraphicalProperties.Formatting.FontName;
            }
            catch { }//Wrong font name, we must not set the font.
        }

        protected Port CreatePort(PortOrientation portOrientation, float percent)
        {
            Port port = new Port(portOrientation, percent);
            // Every port is a fixed 15 by 15, whatever the size of the shape.
            port.Width = 15;
            port.Height = 15;
            return port;
        }

		/// <summary>
		/// Called when the size changes
		/// </summary>
		/// <param name="rect"></param>
        protected override void OnSizeChanged(RectangleF rect)
        {
            base.OnSizeChanged(rect);
            // The outline and markers are rebuilt after each resize so they match the new bounds.
            UpdatePath();
            SetUpMarkers();
        }

		/// <summary>
		/// Renders the shape
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="render"></param>
        protected override void Render(Graphics graphics, IRender render)
        {
            // The drawing order is: the base shape, then the visible markers, then the text drawn
            // outside the shape, then the icons, so later items appear over earlier ones.
            base.Render(graphics, render);

            if (_markers != null)
            {
                foreach (BaseMarker marker in _markers)
                {
                    if (marker.Visible)
                    {
                        marker.Render(graphics);
                    }
                }
            }
            DisplayTextOutside(graphics, render);
            if (_showIcons)
            {
                this.Icons.Render(graphics);
            }
        }

        /// <summary>
        /// This draws only the icons, with the same ShowIcons check as Render, for callers that
        /// need the icons drawn apart from the shape.
        /// </summary>
        protected internal void RenderIcons(Graphics graphics)
        {
            if (_showIcons)
            {
                this.Icons.Render(graphics);
            }
        }
        /// <summary>
        /// Populates the serialization info.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // The value is read through the getter, so the descriptor is recomputed from the
            // element when one is set. It is written before the base data.
            info.AddValue(BpmnElementTypeKey, BpmnElementType);

            base.GetObjectData(info, context);
        }

		/// <summary>
		/// Disposes the shape
		/// </summary>
        public override void Dispose()
        {
            // The markers are only cleared from the list, not disposed, while the icon collection
            // is disposed. After this call, Markers returns null.
            base.Dispose();

            if (_markers != null)
            {
                _markers.Clear();
                _markers = null;
            }

            if (_icons != null)
            {
                _icons.Dispose();
                _icons = null;
            }
        }

        #endregion

        #endregion
    }
}
