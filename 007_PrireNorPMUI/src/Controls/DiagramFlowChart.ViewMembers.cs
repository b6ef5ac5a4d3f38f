namespace PrireNor.PM.UI.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Crainiate.ERM4;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessLogic.Runtime;
    using PrireNor.PM.UI.Logic;
    using PrireNor.PM.UI.Shapes20;

    /// <summary>
    /// View members of the canvas: label shapes, zoom, one-colour view, tooltips and bounds.
    /// </summary>
    public partial class DiagramFlowChart
    {
        private bool _isOneColorView;
        private Color _oneColorColor = Color.Black;
        private ToolTip _toolTip;

        /// <summary>
        /// Raised when the canvas is being closed.
        /// </summary>
        public event EventHandler ClosingFlowChart;

        /// <summary>
        /// Raised when an element of the canvas is clicked.
        /// </summary>
        public event EventHandler ElementClick;

        /// <summary>
        /// Diagram point of the last mouse click (where pasted elements go).
        /// </summary>
        public PointF LastClickedPoint { get; private set; }

        /// <summary>
        /// True while every shape is drawn in one colour (printing / black and white view).
        /// </summary>
        public bool IsOneColorView { get { return _isOneColorView; } }

        /// <summary>
        /// The colour of the one-colour view.
        /// </summary>
        public Color OneColorColor { get { return _oneColorColor; } }

        /// <summary>
        /// Creates the diagram context, the runtime, the render, the context menus and the persistence manager of the canvas.
        /// </summary>
        protected virtual void OnInitialize()
        {
            this._diagramContext = new DiagramContext(this._editedDiagram, this._editedSubProcess);
            // The runtime docks lines by the diagram's rules and edits labels in the modeler's editor.
            this.Runtime = this.ModelerRuntime.CreateFlowChartRuntime();
            // Its render draws the pie menu and the shapes' icons over the elements.
            this.SetRender(this.ModelerRuntime.CreateFlowChartRender(this));
            this._menuManager = new DiagramMenuManager();
            this._persistenceManager = this.ModelerRuntime.CreatePersistenceManager();
            // The canvas shows the elements the edited diagram already holds.
            this.LoadDiagram();
        }

        /// <summary>
        /// The connector kind that joins the two shapes: an association when either is an
        /// artifact or a data element (the diagram rules dock data to an association), else a
        /// sequence flow, or a message flow where the diagram rules refuse a sequence flow (shapes
        /// of other pools). validConnection tells whether the rules accept the kind returned.
        /// </summary>
        private ConnectingObjectType GetConnectingObjectType(BaseShape source, BaseShape target, ref bool validConnection)
        {
            GraphicalElementBase sourceElement = source.BpmnElement;
            GraphicalElementBase targetElement = target.BpmnElement;
            ConnectingObjectType type;
            if (sourceElement is Artifact || targetElement is Artifact || sourceElement is IItemAwareElement || targetElement is IItemAwareElement)
            {
                type = ConnectingObjectType.Association;
            }
            else if (DiagramContext.CanDock(ConnectingObjectType.SequenceFlow, sourceElement, targetElement))
            {
                type = ConnectingObjectType.SequenceFlow;
            }
            else
            {
                type = ConnectingObjectType.MessageFlow;
            }
            validConnection = DiagramContext.CanDock(type, sourceElement, targetElement);
            return type;
        }

        /// <summary>
        /// Lines the shapes up on an edge or the middle of their bounds: Horizontal puts their
        /// centres on one horizontal line, Vertical on one vertical line.
        /// </summary>
        private void AlignShapes(EAlignType alignType, System.Collections.Generic.List<BaseShape> shapes, float minX, float minY, float maxX, float maxY)
        {
            foreach (BaseShape shape in shapes)
            {
                float x = shape.X;
                float y = shape.Y;
                switch (alignType)
                {
                    case EAlignType.Horizontal: y = (minY + maxY) / 2 - shape.Height / 2; break;
                    case EAlignType.Vertical: x = (minX + maxX) / 2 - shape.Width / 2; break;
                    case EAlignType.Top: y = minY; break;
                    case EAlignType.Bottom: y = maxY - shape.Height; break;
                    case EAlignType.Left: x = minX; break;
                    case EAlignType.Right: x = maxX - shape.Width; break;
                }
                shape.Location = new PointF(x, y);
            }
        }

        /// <summary>
        /// Spreads the shapes across their bounds with equal gaps between them, left to right
        /// (HorizontalEvenly) or top to bottom (VerticalEvenly).
        /// </summary>
        private void DistributeShapes(EAlignType alignType, System.Collections.Generic.List<BaseShape> shapes, float minX, float minY, float maxX, float maxY)
        {
            bool horizontal = alignType == EAlignType.HorizontalEvenly;
            var ordered = new System.Collections.Generic.List<BaseShape>(shapes);
            ordered.Sort((a, b) => horizontal ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));
            float total = 0;
            foreach (BaseShape shape in ordered)
            {
                total += horizontal ? shape.Width : shape.Height;
            }
            float gap = ((horizontal ? maxX - minX : maxY - minY) - total) / (ordered.Count - 1);
            float position = horizontal ? minX : minY;
            foreach (BaseShape shape in ordered)
            {
                shape.Location = horizontal ? new PointF(position, shape.Y) : new PointF(shape.X, position);
                position += (horizontal ? shape.Width : shape.Height) + gap;
            }
        }

        /// <summary>
        /// The text of an element's label: its name, and for data objects and data stores a
        /// trailing "[state]" when a state is named (the form the text editing splits again).
        /// </summary>
        private static string getBpmnElementName(GraphicalElementBase element)
        {
            BaseElement baseElement = element as BaseElement;
            if (baseElement == null)
            {
                return string.Empty;
            }
            string name = baseElement.DisplayName;
            string state = null;
            PrireNor.PM.BusinessEntities.BPMN20.DataObject dataObject = element as PrireNor.PM.BusinessEntities.BPMN20.DataObject;
            if (dataObject != null && dataObject.DataState != null)
            {
                state = dataObject.DataState.DisplayName;
            }
            DataStoreReference dataStoreReference = element as DataStoreReference;
            if (dataStoreReference != null && dataStoreReference.DataStore != null)
            {
                name = dataStoreReference.DataStore.DisplayName;
                if (dataStoreReference.DataStore.DataState != null)
                {
                    state = dataStoreReference.DataStore.DataState.DisplayName;
                }
            }
            return string.IsNullOrEmpty(state) ? name : name + " [" + state + "]";
        }

        /// <summary>
        /// A double click on an element edits its text.
        /// </summary>
        protected override void OnElementDoubleClick(Element element)
        {
            EditElementText(element);
        }

        /// <summary>
        /// Key under which the label shape of an element is stored in Shapes.
        /// </summary>
        protected string GetTextKey(Element element)
        {
            return element.Key + "_text";
        }

        /// <summary>
        /// The separate label shape of a shape or connector, or null when it has none.
        /// </summary>
        public TextShape GetTextShape(Element element)
        {
            string key = GetTextKey(element);
            return this.Shapes.Contains(key) ? this.Shapes[key] as TextShape : null;
        }

        /// <summary>
        /// Default size of a label: as wide as the shape it labels (at least the default width),
        /// the default height.
        /// </summary>
        static SizeF GetDefaultSize(TextShape textShape)
        {
            BaseShape relatedBaseShape = textShape.RelatedElement as BaseShape;
            float width = TextShape.DefaultSize.Width;
            if (relatedBaseShape != null && relatedBaseShape.Width > width)
            {
                width = relatedBaseShape.Width;
            }
            return new SizeF(width, TextShape.DefaultSize.Height);
        }

        /// <summary>
        /// The label's size shrunk to its text, wrapped at the label's current width.
        /// </summary>
        static SizeF GetSizeToFitText(TextShape textShape)
        {
            if (string.IsNullOrEmpty(textShape.Text) || textShape.Label == null)
            {
                return textShape.Size;
            }
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                SizeF measured = graphics.MeasureString(textShape.Text, textShape.Label.Font, (int)Math.Max(1, textShape.Width));
                return new SizeF((float)Math.Ceiling(Math.Min(textShape.Width, measured.Width + 4)), (float)Math.Ceiling(measured.Height + 4));
            }
        }

        /// <summary>
        /// Zooms in or out one step of 10%, within the 10% to 400% of the window's zoom slider.
        /// </summary>
        public void DoZoom(bool zoomIn)
        {
            float zoom = this.Zoom + (zoomIn ? 10 : -10);
            if (zoom >= 10 && zoom <= 400)
            {
                this.Zoom = zoom;
            }
        }

        /// <summary>
        /// Zooms to "Fit", "ToSelection" or a percentage such as "150%" or "150": a whole percent from 10 to
        /// 400, as the window's zoom slider and zoom box show it.
        /// </summary>
        public void DoZoom(string zoom)
        {
            RectangleF bounds;
            if (zoom == "Fit" || zoom == "ToSelection")
            {
                bounds = zoom == "Fit" ? GetElementsRectangle() : GetSelectionRectangle();
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    float fit = Math.Min(this.ClientSize.Width / (bounds.Right + 20), this.ClientSize.Height / (bounds.Bottom + 20)) * 100;
                    this.Zoom = Math.Min(400, Math.Max(10, (float)Math.Floor(fit)));
                }
                return;
            }
            float percent;
            if (float.TryParse(zoom.Replace("%", string.Empty).Trim(), out percent) && percent > 0)
            {
                this.Zoom = Math.Min(400, Math.Max(10, (float)Math.Round(percent)));
            }
        }

        /// <summary>
        /// Draws every shape and connector in the one colour given.
        /// </summary>
        public void SetOneColorView(Color color)
        {
            _isOneColorView = true;
            _oneColorColor = color;
            bool gradient = ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements;
            foreach (Element element in this.Shapes.Values)
            {
                (element as BaseEditableShape)?.SetColors(color, Color.White, gradient);
            }
            foreach (Element element in this.Lines.Values)
            {
                (element as ConnectingShape)?.SetColors(color, Color.White);
            }
            this.Invalidate();
        }

        /// <summary>
        /// Leaves the one-colour view: every element gets its own colours back.
        /// </summary>
        public void RestoreColors()
        {
            _isOneColorView = false;
            bool gradient = ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements;
            foreach (Element element in this.Shapes.Values)
            {
                (element as BaseEditableShape)?.RestoreColors(gradient);
            }
            foreach (Element element in this.Lines.Values)
            {
                (element as ConnectingShape)?.RestoreColors();
            }
            this.Invalidate();
        }

        /// <summary>
        /// The bounds of all visible elements of the diagram.
        /// </summary>
        public RectangleF GetElementsRectangle()
        {
            return GetBounds(false);
        }

        private RectangleF GetSelectionRectangle()
        {
            return GetBounds(true);
        }

        private RectangleF GetBounds(bool selectedOnly)
        {
            RectangleF bounds = RectangleF.Empty;
            foreach (Element element in this.Elements)
            {
                if (!element.Visible || (selectedOnly && !element.Selected))
                {
                    continue;
                }
                bounds = bounds.IsEmpty ? element.Rectangle : RectangleF.Union(bounds, element.Rectangle);
            }
            return bounds;
        }

        /// <summary>
        /// Shows a tooltip with the text over the screen rectangle given.
        /// </summary>
        public void ShowToolTip(string text, Rectangle rect)
        {
            if (_toolTip == null)
            {
                _toolTip = new ToolTip();
            }
            Point location = PointToClient(new Point(rect.Left, rect.Bottom));
            _toolTip.Show(text ?? string.Empty, this, location);
        }

        /// <summary>
        /// Hides the tooltip shown by ShowToolTip.
        /// </summary>
        public void HideTooltip()
        {
            _toolTip?.Hide(this);
        }

        /// <summary>
        /// Raises ClosingFlowChart.
        /// </summary>
        protected virtual void OnClosingFlowChart()
        {
            ClosingFlowChart?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            LastClickedPoint = PointToDiagram(e.X, e.Y);
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A press on an element icon of the pie menu, while editing, starts the drag of the shape the icon
        /// makes, as a drag from the stencil does; the drop joins it to the selected shape.
        /// </summary>
        protected override void OnPieMenuIconMouseDown(PrireNor.PM.UI.Pie.PieMenuIcon icon)
        {
            base.OnPieMenuIconMouseDown(icon);
            PrireNor.PM.UI.Pie.BpmnElementPieMenuIcon elementIcon = icon as PrireNor.PM.UI.Pie.BpmnElementPieMenuIcon;
            BaseShape shape = elementIcon != null && CanEdit ? ShapeFactory.Create(elementIcon.BpmnElementType) as BaseShape : null;
            if (shape != null)
            {
                DraggingFromPieMenu = true;
                DoDragDrop(shape, DragDropEffects.Copy);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (ElementFromPoint(e.X, e.Y) != null)
            {
                ElementClick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
