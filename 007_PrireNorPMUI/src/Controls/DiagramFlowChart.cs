namespace PrireNor.PM.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using PrireNor.PM.BusinessLogic;
    using PrireNor.PM.BusinessLogic.Command;
    using PrireNor.PM.BusinessLogic.Runtime;
    using PrireNor.PM.BusinessLogic.Spelling;
    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessEntities.EventArgs;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.UI.Controls.Collaboration.Comments;
    using PrireNor.PM.UI.Controls.Common;
    using PrireNor.PM.UI.Logic;
    using PrireNor.PM.UI.Shapes20;

    using System.Linq;

    using PrireNor.PM.Resources;
    using Crainiate.ERM4;

    /// <summary>
    /// Modeler SDK - Main class of the Process Modeler. Manages all the operations from drag & drop, selection, menus, visualization, undo-redo and general management of the model.
    /// </summary>
    
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {

        /// <summary>
        /// Upper limit, in diagram units, on the size of the diagram.
        /// </summary>
        private const Int32 MaxDiagramSize = 6000;
        private const Int32 WidthDiagram = 3000;
        /// <summary>
        /// Static, so one value is shared by every canvas in the process rather than held per
        /// diagram.
        /// </summary>
        public static bool DraggingFromPieMenu = false;

        #region Fields
        protected DiagramModel _model;
        protected PrireNor.PM.BusinessEntities.BPMN20.Collaboration _editedDiagram;
        protected SubProcess _editedSubProcess;
        protected DiagramContext _diagramContext;
        private DiagramMenuManager _menuManager;
        private IProjectManager _projectManager;
        private Font _elementsFont;
        private bool _showElementsWithComments;
        private bool _showSpellingMistakes;
        private IPersistenceManager<DiagramModel, ElementType> _persistenceManager;
        private ProjectMode _projectMode;
        #endregion

        #region Methods

        /// <summary>
        /// Create a diagram FlowChart.
        /// </summary>
        /// <param name="modelerRuntime">Modeler Runtime object.</param>
        public DiagramFlowChart(ModelerRuntime modelerRuntime)
            : base(modelerRuntime)
        {
            // If we are at a design time (Control's surface) nothing should be initialized.
            if (!this.DesignMode)
            {
                // Initialize base objects
                this.OnInitialize();
            }
        }

        /// <summary>
        /// Create a diagram FlowChart for a specific Collaboration
        /// </summary>
        /// <param name="modelerRuntime">Modeler Runtime object</param>
        /// <param name="diagram">Current Collaboration</param>
        public DiagramFlowChart(ModelerRuntime modelerRuntime, PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
            : base(modelerRuntime)
        {
            // The edited diagram is stored before OnInitialize runs, so the initialization can
            // already see it.
            this._editedDiagram = diagram;
            this._editedSubProcess = null;

            // If we are at a design time (Control's surface) nothing should be initialized.
            if (!this.DesignMode)
            {
                // Initialize base objects
                this.OnInitialize();
            }
            // This runs even in design mode, where OnInitialize is skipped; it relies on
            // _diagramContext already existing at that point.
            this._diagramContext.Diagram = this._editedDiagram;
        }

        /// <summary>
        /// Create a diagram FlowChart for a specific Collaboration and a embedded Sub-process
        /// </summary>
        /// <param name="modelerRuntime">Modeler Runtime object</param>
        /// <param name="diagram">Current Collaboration</param>
        /// <param name="embeddedSubProcess">Current Sub-Process</param>
        public DiagramFlowChart(ModelerRuntime modelerRuntime, PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram, SubProcess embeddedSubProcess)
            : base(modelerRuntime)
        {
            // Both targets are stored before OnInitialize runs; a non-null sub-process means this
            // canvas edits that embedded sub-process inside the collaboration.
            this._editedDiagram = diagram;
            this._editedSubProcess = embeddedSubProcess;

            // If we are at a design time (Control's surface) nothing should be initialized.
            if (!this.DesignMode)
            {
                // Initialize base objects
                this.OnInitialize();
            }
            // The context is told about both the collaboration and the sub-process, in that order,
            // after initialization has created it.
            this._diagramContext.Diagram = this._editedDiagram;
            this._diagramContext.SubProcess = this._editedSubProcess;
        }

        /// <summary>
        /// Aligns or distributes the selected shapes of the diagram
        /// </summary>
        /// <param name="alignType">Type of alignment</param>
        public void AlignSelectedShapes(EAlignType alignType)
        {
            // Aligning only runs in edit mode on a writable diagram; otherwise the call does
            // nothing, with no message and no suspend/resume pair.
            if (this.IsReadOnly || this.ViewMode != ViewMode.Edition)
            {
                return;
            }

            // Painting is suspended while shapes move so the canvas is not redrawn once per shape;
            // every path after this point reaches Resume, so no early return may be added below
            // without resuming first.
            this.Suspend();

            List<Shape> selectedShapes = this.GetSelectedShapes();
            List<BaseShape> shapesToAlign = new List<BaseShape>();
            float minX = 0f;
            float minY = 0f;
            float maxX = 0f;
            float maxY = 0f;

            // The foreach casts each selected Shape to BaseEditableShape, so a selected shape of
            // any other type throws an InvalidCastException here, with painting still suspended.
            foreach (BaseEditableShape editableShape in selectedShapes)
            {
                TextShape textShape = editableShape as TextShape;
                if (textShape != null)
                {
                    //Text shapes are not aligned
                    textShape.Selected = false;
                    continue;
                }

                BaseShape shape = editableShape as BaseShape;
                // Container shapes such as pools and lanes are skipped and keep their position;
                // they neither move nor widen the bounding box.
                if (shape == null || shape is IContainerShape)
                {
                    continue;
                }

                //Calculate the bounds of the shapes to align
                if (shapesToAlign.Count == 0)
                {
                    minX = shape.X;
                    minY = shape.Y;
                    maxX = shape.X + shape.Width;
                    maxY = shape.Y + shape.Height;
                }
                else
                {
                    if (shape.X < minX)
                    {
                        minX = shape.X;
                    }
                    if (shape.Y < minY)
                    {
                        minY = shape.Y;
                    }
                    if (shape.X + shape.Width > maxX)
                    {
                        maxX = shape.X + shape.Width;
                    }
                    if (shape.Y + shape.Height > maxY)
                    {
                        maxY = shape.Y + shape.Height;
                    }
                }
                shapesToAlign.Add(shape);
            }

            // At least two shapes are needed for there to be anything to align against; with one
            // or none the user gets a warning and nothing moves.
            if (shapesToAlign.Count > 1)
            {
                // The two "Evenly" values spread shapes out across the bounds, and every other
                // value lines them up to an edge or centre of the bounds.
                if (alignType != EAlignType.HorizontalEvenly && alignType != EAlignType.VerticalEvenly)
                {
                    this.AlignShapes(alignType, shapesToAlign, minX, minY, maxX, maxY);
                }
                else
                {
                    this.DistributeShapes(alignType, shapesToAlign, minX, minY, maxX, maxY);
                }
                // Only the shapes that were aligned or distributed are reported as changed;
                // skipped text and container shapes are left out.
                this.OnElementsInvalid(shapesToAlign.ConvertAll<Element>(shape => shape));
            }
            else
            {
                MessageBoxPrireNor.Show(PrireNor.PM.Resources.UI.Messages.AlignValidation, PrireNor.PM.Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            // Resume has to come before Refresh so that the repaint shows the new positions.
            this.Resume();
            this.Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the rectangle of the current page
        /// </summary>
        [Browsable(false)]
        public Rectangle CurrentPageRectangle
        {
            get { return base.PageRectangle; }
        }

        /// <summary>
        /// Gets or sets the Font used for new shapes and connectors
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the Font used for new shapes and connectors")]
        public Font ElementsFont
        {
            get { return this._elementsFont; }
            set { this._elementsFont = value; }
        }

        /// <summary>
        /// Gets the context of the diagram
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramContext DiagramContext
        {
            get { return this._diagramContext; }
        }

        /// <summary>
        /// Gets the edited Collaboration
        /// </summary>
        [Browsable(false)]
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration EditedDiagram
        {
            get { return this._editedDiagram; }
        }

        /// <summary>
        /// Gets the edited embedded Sub-Process
        /// </summary>
        [Browsable(false)]
        public SubProcess EditedSubProcess
        {
            get { return this._editedSubProcess; }
        }

        /// <summary>
        /// Gets whether a label is being edited
        /// </summary>
        [Browsable(false)]
        public bool IsLabelEditing
        {
            // True only while GetEditingLabel returns a label, that is, while a label's text is
            // being edited in place.
            get { return this.GetEditingLabel() != null; }
        }

        /// <summary>
        /// Gets or sets the model of the diagram
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel DiagramModel
        {
            get { return this._model; }
            set { this._model = value; }
        }

        /// <summary>
        /// Gets or sets the project manager
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IProjectManager ProjectManager
        {
            get { return this._projectManager; }
            set { this._projectManager = value; }
        }

        /// <summary>
        /// Gets or sets the project mode
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ProjectMode ProjectMode
        {
            get { return this._projectMode; }
            set { this._projectMode = value; }
        }

        /// <summary>
        /// Gets or sets whether the elements with comments are highlighted
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowElementsWithComments
        {
            get { return this._showElementsWithComments; }
            set
            {
                this._showElementsWithComments = value;
                // Setting the property refreshes the highlight at once, even when the new value
                // equals the old one.
                this.ShowHideElementsWithComments();
            }
        }

        /// <summary>
        /// Gets or sets whether the spelling mistakes are shown
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowSpellingMistakes
        {
            get { return this._showSpellingMistakes; }
            set
            {
                this._showSpellingMistakes = value;
                // Setting the property shows or hides the spelling icons at once, even when the
                // value has not changed.
                this.ShowSpellingMistakesIcon();
            }
        }

        /// <summary>
        /// Gets the shape that represents the BPMN element with the given id
        /// </summary>
        /// <param name="bpmnElementId">Id of the BPMN element</param>
        [DefaultValue(false)]
        public BaseShape this[Guid bpmnElementId]
        {
            get
            {
                // Linear search over every shape on each call; only BaseShape instances that have
                // a BPMN element can match. Returns null when no shape carries the id.
                foreach (Shape shape in this.Shapes.Values)
                {
                    BaseShape bpmnShape = shape as BaseShape;
                    if (bpmnShape != null && bpmnShape.BpmnElement != null &&
                        bpmnShape.BpmnElement.Id.CompareTo(bpmnElementId) == 0)
                    {
                        return bpmnShape;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the persistence manager
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPersistenceManager<DiagramModel, ElementType> PersistenceManager
        {
            get { return this._persistenceManager; }
            set { this._persistenceManager = value; }
        }

        /// <summary>
        /// Gets or sets the comments controller
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CommentController CommentsController { get; set; }

        /// <summary>
        /// Gets or sets the spelling manager
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SpellingManager Speller { get; set; }

        #endregion

        #region Events
        #region calling Undo and Redo events
        /// <summary>
        /// Called when the user press the Ctrl + Y shortcut
        /// </summary>
        [Category("Modeler")]
        [Description("Called when the user press the Ctrl + Y shortcut")]
        public event EventHandler CallingRedo;

        /// <summary>
        /// Called when the user press the Ctrl + Z shortcut
        /// </summary>
        [Description("Called when the user press the Ctrl + Z shortcut")]
        [Category("Modeler")]
        public event EventHandler CallingUndo;

        /// <summary>
        /// Call the CallingRedo event
        /// </summary>
        protected virtual void OnCallingRedo()
        {
            // The handler is invoked only when at least one subscriber is attached; with none, the
            // key press has no effect.
            if (this.CallingRedo != null)
            {
                this.CallingRedo(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Call the CallingUndo event
        /// </summary>
        protected virtual void OnCallingUndo()
        {
            if (this.CallingUndo != null)
            {
                this.CallingUndo(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Show element properties

        /// <summary>
        /// Called to show/edit the properties of a BPMN element
        /// </summary>
        [Category("Modeler")]
        [Description("Called to show/edit the properties of a BPMN element")]
        public event EventHandler<BpmnElementEventArgs<BaseElement>> ShowingElementProperties;

        /// <summary>
        /// Call the ShowingElementProperties event
        /// </summary>
        /// <param name="e">BPMN Element Arguments</param>
        protected virtual void OnShowingElementProperties(BpmnElementEventArgs<BaseElement> e)
        {
            if (this.ShowingElementProperties != null)
            {
                this.ShowingElementProperties(this, e);
            }
        }
        #endregion

        #region SubProcess edit
        /// <summary>
        /// Called when a SubProcess element is needed to edit
        /// </summary>
        [Category("Modeler")]
        [Description("Called when a SubProcess element is needed to edit")]
        public event ElementEventHandler SubProcessEdit;

        /// <summary>
        /// Call the SubProcessEdit event
        /// </summary>
        /// <param name="e">Crainiate Element Arguments</param>
        protected virtual void OnSubProcessEdit(ElementEventArgs e)
        {
            if (this.SubProcessEdit != null)
            {
                this.SubProcessEdit(this, e);
            }
        }
        #endregion

        #region Adding element to Pallete

        /// <summary>
        /// Called when a Custom Artifact Type is going to be added to the stencil
        /// </summary>
        [Category("Modeler")]
        [Description("Called when a Custom Artifact Type is going to be added to the stencil")]
        public event EventHandler<BpmnElementEventArgs<BaseElement>> AddingToPalette;

        /// <summary>
        /// Call the AddingToPalette event
        /// </summary>
        /// <param name="e">BPMN Element Arguments</param>
        protected virtual void OnAddingToPalette(BpmnElementEventArgs<BaseElement> e)
        {
            if (this.AddingToPalette != null)
            {
                this.AddingToPalette(this, e);
            }
        }
        #endregion

        #region ShapeIconClick
        /// <summary>
        /// Called when the user clicks a shape icon
        /// </summary>
        [Category("Modeler")]
        [Description("Called when the user clicks a shape icon")]
        public event EventHandler<ItemEventArgs<ShapeIcon>> ShapeIconClick;
        #endregion

        #region Element comments
        /// <summary>
        /// Called when is selected the option Element comments, from context menu
        /// </summary>
        [Category("Modeler")]
        [Description("Called when is selected the option Element comments, from context menu")]
        public event EventHandler<GraphicalElementEventArgs> ShowElementComments;

        /// <summary>
        /// Call the ShowElementComments event
        /// </summary>
        /// <param name="e">Graphical Element Arguments</param>
        protected virtual void OnShowElementComments(GraphicalElementEventArgs e)
        {
            if (this.ShowElementComments != null)
            {
                this.ShowElementComments(this, e);
            }
        }
        #endregion
        #endregion

        #region Event Handler

        /// <summary>
        /// The resize goes through the command pipeline instead of setting the shape's size
        /// directly, so the change can be undone. It does nothing when the active element is not a
        /// BaseShape.
        /// </summary>
        private void OnResetDefaultSize()
        {
            BaseShape bpmnshape = ActiveElement as BaseShape;
            if (bpmnshape != null)
            {
                //Create the Arguments
                GraphicalElementEventArgs e = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementSize);
                // The command names the BPMN element, not the shape, as its target; the default
                // size is looked up per shape by the runtime.
                e.GraphicalElement = bpmnshape.BpmnElement;

                //Set the new Size
                GraphicalProperties graphicalProperties = new GraphicalProperties();
                SizeF newSize = this.ModelerRuntime.GetElementDefaultSize(bpmnshape);
                graphicalProperties.Width = newSize.Width;
                graphicalProperties.Height = newSize.Height;
                e.GraphicalProperties = graphicalProperties;

                //Call the event
                this.OnExecutingCommand(e);

                //Redraw the shape
                bpmnshape.Invalidate();
            }
        }

        /// <summary>
        /// Changes the border only for artifacts and groups; for any other active element nothing
        /// is executed.
        /// </summary>
        private void OnShowImageBorder(bool ShowBorder)
        {
            BaseShape bpmnshape = ActiveElement as BaseShape;
            if (bpmnshape == null)
            {
                return;
            }

            //Create the Arguments
            GraphicalElementEventArgs e = this.CreateGraphicalElementEventArgs(CommandType.ChangeImageBorderVisible);
            // A clone is edited so that the element on the diagram stays unchanged until the
            // command runs, which keeps the previous state for undo. The clone is made before the
            // type check, so it is thrown away for shapes that do not qualify.
            e.GraphicalElement = (GraphicalElementBase)bpmnshape.BpmnElement.Clone();

            // Only these two element types pass on to the artifact cast below.
            if ((bpmnshape.BpmnElement.ElementType != ElementType.CustomArtifact) &&
                (bpmnshape.BpmnElement.ElementType != ElementType.Group))
            {
                return;
            }

            //Cast to Artifact
            PrireNorArtifact artifact = (PrireNorArtifact)e.GraphicalElement;
            // The cloned artifact's graphical properties are sent as the new properties of the
            // command.
            artifact.GraphicalProperties.BorderVisible = ShowBorder ;

            //Set the new Size
            e.GraphicalProperties = artifact.GraphicalProperties;

            //Call the event
            this.OnExecutingCommand(e);

            //Redraw the shape
            bpmnshape.Invalidate();
        }
        #endregion
    }
}
