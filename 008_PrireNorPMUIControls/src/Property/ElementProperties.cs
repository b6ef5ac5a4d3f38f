/*
 * Shows and edits the properties of one selected diagram element in a tabbed panel with general,
 * custom-attribute, BPMN and presentation-action tabs. SetElement resets the cached editors with
 * CleanContent, then ShowProperties builds them: some from reflection over PropertyAttribute,
 * others from per-type builders chosen by element type. ApplyProperties, also run when focus
 * leaves, calls UpdateProperties to copy the editor values back into the element. It then raises
 * ExecutingCommand with a ChangeElementProperties or GeneralPropertiesChanged command.
 * OnCommandExecuted receives executed commands and reloads a clone of the element when the
 * diagram, subprocess and element id match. Context must be set before DiagramModel and
 * SetElement, because both read _context.Diagram.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Resources.General;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.CustomProperties;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Controls.Property.BPMNProperties;
using PrireNor.PM.UI.Controls.Property.Controls;
using PrireNor.PM.BusinessLogic.Spelling;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Property
{
    public partial class ElementProperties : UserControl, IValidable, IView
    {
        /// <summary>
        /// Key for the performers editor in the controls cache; also the Name given to that editor
        /// and a case in ChangeName.
        /// </summary>
        private const string PROPERTY_PERFORMERS = "Performers";

        /// <summary>
        /// These keys serve both as dictionary keys in the controls cache and as the Name assigned
        /// to the editor that GetControl(string) creates for them.
        /// </summary>
        private const string PROPERTY_BASIC = "Basic";
        private const string PROPERTY_BUSINESSPROCESSDIAGRAM = "BusinessProcessDiagram";
        private const string PROPERTY_REFERENCEPROPERTIES = "Reference";
        private const string PROPERTY_IMPLEMENTATION = "Implementation";
        private const string PROPERTY_SCRIPT = "ScriptProperty";
        private const string PROPERTY_REUSABLESUBPROCESS = "ReusableSubProcess";
        private const string PROPERTY_REFERENCESUBPROCESS = "ReferenceSubProcess";
        private const string PROPERTY_STANDARDLOOP = "StandardLoop";
        private const string PROPERTY_MULTIINSTANCELOOP = "MultiInstanceLoop";
        private const string PROPERTY_GATESEDITOR = "GatesEditor";
        private const string PROPERTY_DATAOBJECT = "DataObject";
        private const string PROPERTY_SEQUENCEFLOW = "SequenceFlow";
        private const string PROPERTY_TIMEREVENTDETAIL = "TimerEventDetail";
        private const string PROPERTY_EXPRESSION = "Expression";
        private const string PROPERTY_BOOLEAN = "Boolean";
        private const string PROPERTY_COMPLEXGATEWAY = "ComplexGateway";

        #region Fields

        /// <summary>
        /// Holds the diagram and the subprocess currently open, if any. Diagram.Id keys the
        /// presentation actions and the extended attribute values. DisableBasicPropertiesControl
        /// resets it to null.
        /// </summary>
        protected DiagramContext _context;
        /// <summary>
        /// The element being edited. UpdateBPMNAttributes can replace it with the object held by
        /// the sequence flow editor, so callers read it back through GetElement.
        /// </summary>
        protected GraphicalElementBase _element;
        private DiagramModel _model;
        /// <summary>
        /// Cache of editors keyed by reflected property name or by one of the PROPERTY_ constants.
        /// Editors are reused across elements, which is why CleanContent resets their values before
        /// each new element is shown.
        /// </summary>
        protected Dictionary<string, Control> controls;
        /// <summary>
        /// Custom (extended) attribute editor. It is created once in the constructor, hosted in the
        /// custom properties tab and reconfigured for each element by SetExtendedAttributes.
        /// </summary>
        protected GenerateCustomProperties generateExtendedAttributes;
        protected bool _caseCreationTypeSelected;
        /// <summary>
        /// The caller-supplied artifact types. MergeArtifacts combines them with the model's own
        /// types into _sharedCustomArtifactTypeCollection, which is the instance actually handed to
        /// the extended attribute editor.
        /// </summary>
        private CustomArtifactTypeCollection _customArtifactTypeCollection;
        private CustomArtifactTypeCollection _sharedCustomArtifactTypeCollection;
        /// <summary>
        /// Editability flag. While it is false, ApplyProperties and UpdateProperties return at
        /// once, so a read-only view never writes editor values into the element.
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// Forwarded to the extended attribute editor and to the performer editors.
        /// ChangeParticipants_ResourcesChanged also uses it to persist performers.
        /// </summary>
        private IPersistenceManager<DiagramModel, ElementType> _persistenceManager;
        private System.ComponentModel.IContainer components;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The steps run in a fixed order. InitializeComponent must create tcpCustomProperties
        /// before SetExtendedAttributesControl adds the custom attribute editor to it. At that
        /// point _model and the artifact collection are still null, so MergeArtifacts yields an
        /// empty shared collection.
        /// </summary>
        public ElementProperties()
        {
            InitializeComponent();
            this.SetExtendedAttributesControl();

            // Double buffering with all painting in WM_PAINT reduces flicker while many editors
            // are added and removed. ResizeRedraw is off, and OnSizeChanged handles resize by
            // adjusting the widths of the children.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.UserPaint, true);

            this.controls = new Dictionary<string, Control>();
            // The control starts empty: no element, no context, the basic editor disabled and the
            // action, BPMN and custom tabs hidden.
            this.DisableBasicPropertiesControl();
            // Disabling the basic properties editor is separate from this flag. The control stays
            // editable until EnableDisableElementProperties(false) is called.
            this._isEnabled = true;
        }

        #endregion Constructor

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramContext Context
        {
            get
            {
                return this._context;
            }
            set
            {
                this._context = value;
            }
        }

        /// <summary>
        /// The setter dereferences _context.Diagram.Id, so Context must already be assigned with a
        /// diagram, or the assignment throws NullReferenceException.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel DiagramModel
        {
            get
            {
                return this._model;
            }
            set
            {
                this._model = value;
                // The action editor gets the model's actions folder for this diagram, as resolved
                // by PersistenceUtil.
                this.actionEditor.ProjectTempPath = PersistenceUtil.GetFolderPath(_model, _context.Diagram.Id, ModelerSpecialFolder.Actions);
                // For a model with no path, such as one never saved, the action editor's
                // ModelDirectory keeps its previous value.
                if (!string.IsNullOrEmpty(_model.Path))
                {
                    this.actionEditor.ModelDirectory = Path.GetDirectoryName(_model.Path);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CaseCreationTypeSelected
        {
            get { return _caseCreationTypeSelected; }
            set { this._caseCreationTypeSelected = value; }
        }

        /// <summary>
        /// Write-only. The new collection takes effect at the next MergeArtifacts call, which
        /// SetExtendedAttributes runs each time an element is shown.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomArtifactTypeCollection CustomArtifactTypeCollection
        {
            set { this._customArtifactTypeCollection = value; }
        }

        /// <summary>
        /// Also passed straight to the custom attribute editor, which exists from the constructor
        /// on. Performer editors receive it later, when SetPerformers or SetPoolProperties
        /// configures them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IPersistenceManager<DiagramModel, ElementType> PersistenceManager
        {
            set
            {
                this._persistenceManager = value;
                if (this.generateExtendedAttributes != null)
                {
                    this.generateExtendedAttributes.PersistenceManager = value;
                }
            }
        }

        /// <summary>
        /// True between SetElement and DisableBasicPropertiesControl.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HasElement
        {
            get
            {
                return _element != null;
            }
        }

        /// <summary>
        /// Used by DoElementPropertiesChanged to spell-check an element after another view changes
        /// it. It must be set before such a command arrives.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SpellingManager Speller { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Commits the editors into the element and publishes the change as a command. It does
        /// nothing when no element is loaded or the view is read-only. A Collaboration is sent as a
        /// GeneralPropertiesChanged DiagramEventArgs. Any other element is sent as
        /// ChangeElementProperties, but only when MustShowProperties accepts its descriptor.
        /// </summary>
        public void ApplyProperties()
        {
            if (this._element == null)
            {
                return;
            }

            if (!this._isEnabled)
            {
                return;
            }

            GraphicalElementBase element = null;

            // For a Collaboration, element stays null, so control skips straight to the diagram
            // branch at the end. For all other types, GetElement flushes the editors into _element
            // before the command is built.
            if (this._element.ElementType != ElementType.Collaboration)
            {
                element = this.GetElement();
            }

            if (element != null)
            {
                // A fresh DiagramContext is used here only to ask whether this element type shows
                // properties. If it does not, the method returns without raising a command,
                // although the editors have already been written into _element.
                var dc = new DiagramContext();
                var elementDescriptor = ElementFactory.GetElementFactory().GetElementType(element);
                if (dc.MustShowProperties(elementDescriptor))
                {
                    var eventArgs =
                        this.CreateGraphicalElementEventArgs(
                         CommandType.ChangeElementProperties);
                    eventArgs.GraphicalElement = element;
                    // When the element is the subprocess that is currently open, it belongs to its
                    // parent. So the command is addressed to the parent subprocess's id, or to the
                    // top level (null) when there is no parent.
                    if (this._context.SubProcess != null && this._context.SubProcess == element)
                    {
                        var parentSubprocess = BPMN20ModelUtil.GetParentSubProcess(this._context.Diagram, element);

                        if (parentSubprocess != null)
                        {
                            eventArgs.SubProcessId = parentSubprocess.Id;
                        }
                        else
                        {
                            eventArgs.SubProcessId = null;
                        }
                    }

                    // Only one outgoing Expression flow is kept per source activity. When this
                    // flow is an Expression flow and the activity has other Expression flows, the
                    // command carries a modified activity instead of the single flow.
                    if (element.ElementType == ElementType.SequenceFlow)
                    {
                        var sequenceFlow = (SequenceFlow)element;
                        if (sequenceFlow.ConditionType == ConditionType.Expression &&
                            sequenceFlow.Source is Activity)
                        {
                            var currentActivity = (Activity)sequenceFlow.Source;
                            var sequenceFlows =
                                currentActivity.OutgoingSequenceFlows.FindAll(
                                    outgoingSequenceFlow =>
                                        outgoingSequenceFlow.Id != sequenceFlow.Id &&
                                        outgoingSequenceFlow.ConditionType == ConditionType.Expression
                                    );
                            if (sequenceFlows.Count > 0)
                            {
                                // The other outgoing flows are cloned so the originals stay
                                // untouched until the command runs. Among the clones, Expression
                                // conditions are reset to None.
                                var clonedSequenceFlows = new List<SequenceFlow>();
                                currentActivity.OutgoingSequenceFlows.FindAll(
                                    outgoingSequenceFlow => outgoingSequenceFlow.Id != sequenceFlow.Id).ForEach(
                                        outgoingSequenceFlow => clonedSequenceFlows.Add((SequenceFlow)outgoingSequenceFlow.Clone()));
                                clonedSequenceFlows.FindAll(clonedSequenceFlow => clonedSequenceFlow.ConditionType ==
                                                                                  ConditionType.Expression).ForEach(
                                                                                      clonedSequenceFlow =>
                                                                                      clonedSequenceFlow.ConditionType =
                                                                                      ConditionType.None);
                                // Example: activity A with f1 (edited, Expression), f2
                                // (Expression) and f3 (None). The clone of A gets the outgoing
                                // list [f1, clone of f2 with None, clone of f3]. The command then
                                // replaces A as a whole.
                                var clonedActivity = (Activity)currentActivity.Clone();
                                clonedActivity.OutgoingSequenceFlows.Clear();
                                clonedActivity.OutgoingSequenceFlows.Add(sequenceFlow);
                                clonedActivity.OutgoingSequenceFlows.AddRange(clonedSequenceFlows);
                                var eventAtr = this.CreateGraphicalElementEventArgs(
                         CommandType.ChangeElementProperties);
                                // Reuses the subprocess id computed above, so the
                                // parent-subprocess adjustment also applies to the activity
                                // command.
                                eventAtr.SubProcessId = eventArgs.SubProcessId;
                                eventAtr.GraphicalElement = clonedActivity;
                                this.OnExecutingCommand(eventAtr);
                                return;
                            }
                        }
                    }

                    this.OnExecutingCommand(eventArgs);
                    return;
                }

                return;
            }

            // Reached for a Collaboration. GetElement flushes the editors, and the result is cast
            // to Collaboration for the general-properties command.
            if (this._context.Diagram != null)
            {
                var args = new DiagramEventArgs(CommandType.GeneralPropertiesChanged.ToString(), (PrireNor.PM.BusinessEntities.BPMN20.Collaboration)this.GetElement());
                this.OnExecutingCommand(args);
            }
        }

        /// <summary>
        /// Has side effects: UpdateProperties writes the current editor values into _element before
        /// it is returned. With the view read-only, it returns the element unchanged.
        /// </summary>
        public GraphicalElementBase GetElement()
        {
            this.UpdateProperties();

            return this._element;
        }


        /// <summary>
        /// A null element is ignored, and the previously shown element and editors stay as they
        /// are. Otherwise the cached editors are reset and rebuilt for the new element.
        /// </summary>
        public void SetElement(GraphicalElementBase element)
        {
            if (element != null)
            {
                this._element = element;
                this.CleanContent();
                this.ShowProperties();
            }
        }

        /// <summary>
        /// Re-enables the basic editor and shows the custom tab again. It does not restore _element
        /// or _context, which SetElement and Context set.
        /// </summary>
        public void EnableBasicPropertiesControl()
        {
            this.basicProperties1.SetBasicPropertiesControlDisability(false);
            tiCustomProperties.Visible = true;
            this.ClearControls();
        }

        /// <summary>
        /// Clearing _element makes ApplyProperties and UpdateProperties no-ops and HasElement
        /// false. Any further commit needs a new SetElement call.
        /// </summary>
        public void DisableBasicPropertiesControl()
        {
            this._element = null;
            this._context = null;

            basicProperties1.SetBasicPropertiesControlDisability(true);
            this.tiAction.Visible = false;
            this.tiBPMNProperties.Visible = false;
            this.tiCustomProperties.Visible = false;
            this.ClearControls();
        }

        /// <summary>
        /// Creation and update both go through the editor's UpdateExtendedAttribute.
        /// </summary>
        public void CreateExtendedAttribute(ExtendedAttribute<ElementType> extendedAttribute)
        {
            generateExtendedAttributes.UpdateExtendedAttribute(extendedAttribute);
        }

        public void DeleteExtendedAttribute(ExtendedAttribute<ElementType> extendedAttribute)
        {
            generateExtendedAttributes.RemoveExtendedAttribute(extendedAttribute);
        }

        public void UpdateExtendedAttribute(ExtendedAttribute<ElementType> extendedAttribute)
        {
            generateExtendedAttributes.UpdateExtendedAttribute(extendedAttribute);
        }

        public void ChangenExtendedAttributesOrder(ExtendedAttributeOrder<ElementType> order)
        {
            generateExtendedAttributes.ChangeExtendedAttributesOrder(order);
        }

        /// <summary>
        /// Changes the enabled property to all pages
        /// </summary>
        /// <param name="isEditable">the new value</param>
        public void EnableDisableElementProperties(bool isEditable)
        {
            // Stored so that ApplyProperties and UpdateProperties skip write-back while the view
            // is not editable. Each panel is also enabled or disabled so the user cannot type.
            this._isEnabled = isEditable;
            foreach (Control control in this.panelEx.Controls)
            {
                control.Enabled = isEditable;
            }
            this.panelExBPMNProperties.Enabled = isEditable;
            this.generateExtendedAttributes.IsReadOnly = !isEditable;
            this.tabControlPanel2.Enabled = isEditable;
        }

        /// <summary>
        /// Logical tab names that SetActiveTab maps to the tab items.
        /// </summary>
        public enum ElementPropertiesTab
        {
            Basic,
            Extended,
            Advanced,
            PresentationAction
        }

        /// <summary>
        /// A tab that is hidden for the current element is not selected, and the current selection
        /// stays as it is.
        /// </summary>
        public void SetActiveTab(ElementPropertiesTab tabToSelect)
        {
            switch (tabToSelect)
            {
                case ElementPropertiesTab.Basic:
                    if (this.timGeneral.Visible)
                        this.utcProperties.SelectedTab = this.timGeneral;
                    break;
                case ElementPropertiesTab.Extended:
                    if (this.tiCustomProperties.Visible)
                        this.utcProperties.SelectedTab = this.tiCustomProperties;
                    break;
                case ElementPropertiesTab.Advanced:
                    if (this.tiBPMNProperties.Visible)
                        this.utcProperties.SelectedTab = this.tiBPMNProperties;
                    break;
                case ElementPropertiesTab.PresentationAction:
                    if (this.tiAction.Visible)
                        this.utcProperties.SelectedTab = this.tiAction;
                    break;
            }
        }

        /// <summary>
        /// Virtual so a subclass can host a different custom attribute editor. Layout is suspended
        /// on both controls while the editor is docked into the custom tab. The shared artifact
        /// collection is assigned last, after MergeArtifacts has rebuilt it.
        /// </summary>
        protected virtual void SetExtendedAttributesControl()
        {
            this.generateExtendedAttributes = new GenerateCustomProperties();
            generateExtendedAttributes.SuspendLayout();
            SuspendLayout();

            this.tcpCustomProperties.Controls.Add(this.generateExtendedAttributes);
            this.generateExtendedAttributes.Dock = DockStyle.Fill;
            this.generateExtendedAttributes.Name = "generateExtendedAttributes";

            this.MergeArtifacts();

            this.generateExtendedAttributes.CustomArtifactTypeCollection = _sharedCustomArtifactTypeCollection;

            ResumeLayout();
            generateExtendedAttributes.ResumeLayout();
        }

        /// <summary>
        /// Resets every cached editor to an empty or default value so nothing from the previous
        /// element shows through. Types are compared exactly with GetType(), so a subclass of a
        /// listed editor is not reset. The action tab is made visible here, and ShowProperties
        /// hides it again for element types without actions.
        /// </summary>
        protected virtual void CleanContent()
        {
            tiAction.Visible = true;
            this.SuspendLayout();
            if (this.controls != null)
            {
                // Removes the dynamic editors from their panels first. The cache entries
                // themselves stay, so they can be reused.
                this.ClearControls();

                foreach (KeyValuePair<string, Control> keyValuePair in this.controls)
                {
                    Control control = keyValuePair.Value;

                    if (control.GetType() == typeof(UltraTextEditor))
                    {
                        control.Text = "";
                    }

                    if (control.GetType() == typeof(UltraNumericEditor))
                    {
                        control.Text = "";
                    }

                    if (control.GetType() == typeof(UltraCheckEditor))
                    {
                        ((UltraCheckEditor)control).Checked = false;
                    }

                    if (control.GetType() == typeof(ExpressionEditor))
                    {
                        ((ExpressionEditor)control).setExpression(null);
                    }
                    if (control.GetType() == typeof(UltraComboEditor))
                    {
                        ((UltraComboEditor)control).Items.Clear();
                    }

                    if (control.GetType() == typeof(ChangeParticipants))
                    {
                        ((ChangeParticipants)control).Value = null;
                    }

                    // Quantities reset to 1, not 0, which is the neutral default for an activity's
                    // start and completion quantity.
                    if (control.GetType() == typeof(ActivityProperties))
                    {
                        ((ActivityProperties)control).StartQuantity = 1;
                        ((ActivityProperties)control).CompletionQuantity = 1;
                    }

                    if (control.GetType() == typeof(BusinessProcessDiagramProperties))
                    {
                        ((BusinessProcessDiagramProperties)control).Autor = String.Empty;
                        ((BusinessProcessDiagramProperties)control).Version = String.Empty;
                    }

                    if (control.GetType() == typeof(ImplementationProperty))
                    {
                        ((ImplementationProperty)control).Implementation = Implementation.Unspecified;
                    }

                    if (control.GetType() == typeof(BooleanProperty))
                    {
                        ((BooleanProperty)control).Value = false;
                    }

                    if (control.GetType() == typeof(ScriptProperty))
                    {
                        ((ScriptProperty)control).Value = null;
                    }

                    // A standard loop resets to test-after with a maximum of 0 and no condition.
                    if (control.GetType() == typeof(StandardLoopProperties))
                    {
                        ((StandardLoopProperties)control).TestBefore = false;
                        ((StandardLoopProperties)control).LoopMaximum = 0;
                        ((StandardLoopProperties)control).LoopCondition = null;
                    }

                    // A multi-instance loop resets to sequential with the All behavior and no
                    // conditions.
                    if (control.GetType() == typeof(MultiInstanceLoopProperties))
                    {
                        ((MultiInstanceLoopProperties)control).IsSequential = true;
                        ((MultiInstanceLoopProperties)control).CompletionCondition = null;
                        ((MultiInstanceLoopProperties)control).Behavior = MultiInstanceFlowCondition.All;
                        ((MultiInstanceLoopProperties)control).MIComplexFlowCondition = null;
                    }

                    if (control.GetType() == typeof(GatesEditor))
                    {
                        ((GatesEditor)control).BpmnElement = null;
                    }

                    if (control.GetType() == typeof(ComplexGatewayProperties))
                    {
                        ((ComplexGatewayProperties)control).ActivationCondition = null;
                    }

                    if (control.GetType() == typeof(DataObjectProperties))
                    {
                        ((DataObjectProperties)control).Value = string.Empty;
                    }

                    if (control.GetType() == typeof(SequenceFlowProperties))
                    {
                        ((SequenceFlowProperties)control).SequenceFlow = null;
                    }

                    // Both timer values are nulled before ResetProperties so the editor starts
                    // from an empty definition.
                    if (control.GetType() == typeof(TimerEventDetailProperties))
                    {
                        ((TimerEventDetailProperties)control).TimeCycle = null;
                        ((TimerEventDetailProperties)control).TimeDate = null;
                        ((TimerEventDetailProperties)control).ResetProperties();
                    }

                    if (control.GetType() == typeof(ExpressionProperty))
                    {
                        ExpressionProperty expressionProperty = (ExpressionProperty)control;
                        expressionProperty.Expression = null;
                    }
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Virtual. Removes every editor added for the previous element while keeping the
        /// designer-created parts.
        /// </summary>
        protected virtual void ClearControls()
        {
            // Removed controls - component's tabs.
            foreach (Control control in this.utcProperties.Controls.Cast<Control>().ToList())
            {
                if (control is DevComponents.DotNetBar.TabControlPanel && control.Name == string.Empty)
                {
                    var tabItem = ((DevComponents.DotNetBar.TabControlPanel)control).TabItem;
                    if (tabItem != null)
                    {
                        this.utcProperties.Tabs.Remove(tabItem);
                    }
                    this.utcProperties.Controls.Remove(control);
                }
            }

            // Removes every panelEx child except index 0, which holds basicProperties1 from
            // InitializeComponent. Example: 4 children removes indexes 3, 2 and 1. The Count check
            // skips an index that no longer exists.
            var controlsTotal = this.panelEx.Controls.Count;

            for (int i = controlsTotal - 1; i > 0; i--)
            {
                if (this.panelEx.Controls.Count > i)
                {
                    this.panelEx.Controls.RemoveAt(i);
                }
            }
            // Removes the UltraExpandableGroupBox children of the BPMN panel. SetBPMNAttributes
            // also clears this panel completely when the next element is built.
            foreach (Control control in this.panelExBPMNProperties.Controls)
            {
                if (control is UltraExpandableGroupBox)
                {
                    this.panelExBPMNProperties.Controls.Remove(control);
                }
            }
        }

        /// <summary>
        /// Moving focus out of the panel commits the edits, so the user needs no explicit Apply.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            this.ApplyProperties();
        }

        /// <summary>
        /// Every simple editor is stretched to the panel width, minus the system scrollbar width
        /// when the vertical scrollbar shows. Example: a 400-pixel panel with a 17-pixel scrollbar
        /// gives children 383 pixels. The flow layout is suspended so it does not recompute once
        /// per child.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.ultraFlowLayoutManager1.SuspendLayout();
            base.OnSizeChanged(e);
            foreach (Control control in this.panelEx.Controls)
            {
                control.Width = this.panelEx.Width -
                                (panelEx.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0);
            }
            this.ultraFlowLayoutManager1.ResumeLayout();
        }

        /// <summary>
        /// Virtual. Shows the BPMN tab, builds the reflected editors with GetControls and
        /// SetControls, and then adds the type-specific editors. The description box is hidden for
        /// Activity and SubProcessCollapsed types and shown for all others.
        /// </summary>
        protected virtual void ShowProcessModelerProperties()
        {
            this.tiBPMNProperties.Visible = true;
            this.SetControls(this.GetControls());
            if (this._element.ElementType == ElementType.SubProcessCollapsed || this._element.ElementType == ElementType.Activity)
            {
                basicProperties1.ShowHideDescription(false);
            }
            else
            {
                basicProperties1.ShowHideDescription(true);
            }
            this.SetBPMNAttributes();
        }

        /// <summary>
        /// Write-back order: reflected editors first, then the BPMN editors (only when a model is
        /// set), then custom attribute values and the presentation action. It does nothing while
        /// the view is read-only.
        /// </summary>
        protected virtual void UpdateProperties()
        {
            if (!this._isEnabled)
            {
                return;
            }
            this.UpdateDinamicProperties();

            if (this._model != null)
            {
                this.UpdateBPMNAttributes();
            }
            this.UpdateExtendedAttributes();
            this.UpdateAction();
        }

        /// <summary>
        /// The diagram id comes from the context, so a context with a diagram is required.
        /// SubProcessId defaults to the open subprocess, and ApplyProperties may override it.
        /// </summary>
        private GraphicalElementEventArgs CreateGraphicalElementEventArgs(
            CommandType commandType)
        {
            var eventArgs = new GraphicalElementEventArgs(
                commandType.ToString(),
                this._context.Diagram.Id);

            if (this._context.SubProcess != null)
            {
                eventArgs.SubProcessId = this._context.SubProcess.Id;
            }

            return eventArgs;
        }

        /// <summary>
        /// The action tab is hidden for collaborations, connecting objects, participants, default
        /// processes and boundary events. The custom tab is hidden for assignments and performers.
        /// The custom tab is not re-shown here; EnableBasicPropertiesControl sets it visible.
        /// </summary>
        private void ShowProperties()
        {
            if (this.utcProperties.Tabs != null)
            {
                if (_element.ElementType == ElementType.Collaboration || _element is PrireNor.PM.BusinessEntities.BPMN20.Collaboration ||
                    _element is IConnectingObject
                    || _element.ElementType == ElementType.Participant || _element.ElementType == ElementType.DefaultProcess)
                {
                    this.tiAction.Visible = false;
                }

                if (_element is BoundaryEvent)
                {
                    this.tiAction.Visible = false;
                }
                if (_element.ElementType == ElementType.Assignment || _element.ElementType == ElementType.Performer)
                {
                    this.tiCustomProperties.Visible = false;
                }

                // The tab control is hidden and layout suspended while the editors are built, to
                // avoid intermediate repaints.
                this.utcProperties.Visible = false;
                this.panelEx.SuspendLayout();
                this.SuspendLayout();

                this.ShowProcessModelerProperties();
                this.SetExtendedAttributes();
                this.SetAction();
                // An element for which SetBPMNAttributes added no group leaves the BPMN tab
                // hidden, even though ShowProcessModelerProperties made it visible.
                if (this.panelExBPMNProperties.Controls.Count == 0)
                {
                    this.tiBPMNProperties.Visible = false;
                }
                this.panelEx.ResumeLayout();
                this.ResumeLayout(false);

                this.utcProperties.Visible = true;
                this.panelEx.Visible = true;
            }
        }

        /// <summary>
        /// Returns a cached or new editor for a reflected property, but only when its first
        /// PropertyAttribute has the category "General"; otherwise it returns null. When
        /// PropertyEditorManager has no editor for the property, null is returned and nothing is
        /// cached, so the lookup is retried next time.
        /// </summary>
        protected virtual Control GetControl(PropertyInfo propertyInfo, string propertyType)
        {
            PropertyAttribute[] atts = (PropertyAttribute[])propertyInfo.GetCustomAttributes(typeof(PropertyAttribute), true);

            if (atts.Length > 0 && atts[0].Category == "General")
            {
                Control control = null;

                if (controls.ContainsKey(propertyInfo.Name))
                {
                    control = controls[propertyInfo.Name];
                }

                if (control == null)
                {
                    control = PropertyEditorManager.Default.GetPropertyControl(propertyInfo);
                    if (control != null)
                    {
                        // The editor is named after the property, and UpdateDinamicProperties
                        // later finds it by that name to write its value back.
                        control.Name = propertyInfo.Name;
                        control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        this.controls.Add(propertyInfo.Name, control);
                    }
                }

                return control;
            }

            return null;
        }

        /// <summary>
        /// Copies a reflected value into an editor, choosing by its exact type. A null value leaves
        /// the editor as CleanContent left it. A checkbox only accepts a bool, and any other value
        /// type is ignored.
        /// </summary>
        protected void SetValue(Control control, PropertyInfo propertyInfo, object value)
        {
            if (control != null && value != null)
            {
                if (control.GetType() == typeof(UltraTextEditor))
                {
                    control.Text = value.ToString();
                    return;
                }

                if (control.GetType() == typeof(UltraNumericEditor))
                {
                    control.Text = value.ToString();
                    return;
                }

                if (control.GetType() == typeof(UltraCheckEditor))
                {
                    if (value is bool)
                    {
                        if ((bool)value)
                        {
                            ((UltraCheckEditor)control).Checked = true;
                        }
                        else
                        {
                            ((UltraCheckEditor)control).Checked = false;
                        }
                    }

                    return;
                }

                if (control.GetType() == typeof(Signal))
                {
                    control.Text = value.ToString();
                    return;
                }

                if (control.GetType() == typeof(ExpressionEditor))
                {
                    ((ExpressionEditor)control).setExpression(value as Expression);
                    return;
                }
            }
        }

        /// <summary>
        /// Lazily creates and caches the editor for one of the PROPERTY_ keys. An unknown key
        /// returns null and caches nothing. The performers editor subscribes to ResourcesChanged
        /// only once, when it is created, because the cached instance is reused afterwards.
        /// </summary>
        private Control GetControl(string property)
        {
            Control control = null;

            if (this.controls.ContainsKey(property))
            {
                control = this.controls[property];
            }

            if (control == null)
            {
                switch (property)
                {
                    case PROPERTY_PERFORMERS:
                        control = new ChangeParticipants();
                        ((ChangeParticipants)control).AllParticipants = new List<Resource>(_model.Resources);
                        ((ChangeParticipants)control).Element = this._element;
                        ((ChangeParticipants)control).ResourcesChanged += ChangeParticipants_ResourcesChanged;
                        break;
                    case PROPERTY_BASIC:
                        control = new ActivityProperties();
                        break;
                    case PROPERTY_BUSINESSPROCESSDIAGRAM:
                        control = new BusinessProcessDiagramProperties();
                        break;
                    case PROPERTY_IMPLEMENTATION:
                        control = new ImplementationProperty();
                        break;
                    case PROPERTY_SCRIPT:
                        control = new ScriptProperty();
                        break;
                    case PROPERTY_STANDARDLOOP:
                        var standardLoopProperties = new StandardLoopProperties();
                        // Sized to the BPMN panel minus 20 pixels, the same margin
                        // CreateExpandableGroup applies.
                        standardLoopProperties.Width = this.panelExBPMNProperties.Width - 20;
                        control = standardLoopProperties;
                        break;
                    case PROPERTY_MULTIINSTANCELOOP:
                        control = new MultiInstanceLoopProperties();
                        break;
                    case PROPERTY_GATESEDITOR:
                        control = new GatesEditor();
                        break;
                    case PROPERTY_BOOLEAN:
                        control = new BooleanProperty();
                        ((BooleanProperty)control).TextLabel = PropertiesStrings.Instantiate;
                        ((BooleanProperty)control).TooltipTitle = HelpAttributes.InstantiateTitle;
                        ((BooleanProperty)control).TooltipText = HelpAttributes.InstantiateEventBasedDescription;
                        break;
                    case PROPERTY_COMPLEXGATEWAY:
                        control = new ComplexGatewayProperties();
                        break;
                    case PROPERTY_DATAOBJECT:
                        control = new DataObjectProperties();

                        var dataObject = (DataObjectProperties)control;
                        dataObject.TextLabel = PropertiesStrings.State;
                        dataObject.TooltipText = HelpAttributes.StateDescription;
                        dataObject.TooltipTitle = HelpAttributes.StateTitle;
                        break;
                    case PROPERTY_SEQUENCEFLOW:
                        control = new SequenceFlowProperties();
                        break;
                    case PROPERTY_TIMEREVENTDETAIL:
                        control = new TimerEventDetailProperties();
                        break;
                    case PROPERTY_EXPRESSION:
                        control = new ExpressionProperty();
                        ((ExpressionProperty)control).TextLabel = PropertiesStrings.Condition;
                        ((ExpressionProperty)control).TooltipTitle = PropertiesStrings.Condition;
                        ((ExpressionProperty)control).TooltipText = HelpAttributes.ConditionEventDetail;
                        break;
                }
            }

            if (control != null)
            {
                // A cached performers editor still points at the previous element and resource
                // list, so both are refreshed on every request.
                if (property.CompareTo(PROPERTY_PERFORMERS) == 0)
                {
                    ((ChangeParticipants)control).AllParticipants = new List<Resource>(_model.Resources);
                    ((ChangeParticipants)control).Element = this._element;
                }

                control.Name = property;
                if (!this.controls.ContainsKey(property))
                {
                    this.controls.Add(property, control);
                }
            }

            return control;
        }

        /// <summary>
        /// Builds an editor for each public property of the element's runtime type whose first
        /// PropertyAttribute has ApplicationType Process. The key joins the property name and the
        /// IsSimple flag, e.g. "Documentation|True". SetControls splits that key again, and
        /// bool.Parse reads back the "True" or "False" produced by bool.ToString.
        /// </summary>
        private Dictionary<string, Control> GetControls()
        {
            var elementControls = new Dictionary<string, Control>();

            if (this._element != null)
            {
                var type = this._element.GetType();
                var properties = type.GetProperties();
                foreach (PropertyInfo propertyInfo in properties)
                {
                    var atts = (PropertyAttribute[])propertyInfo.GetCustomAttributes(typeof(PropertyAttribute), true);
                    if (atts.Length > 0 && atts[0].ApplicationType == ApplicationType.Process)
                    {
                        Control control = this.GetControl(propertyInfo, string.Empty);
                        if (control != null)
                        {
                            this.SetValue(
                                control,
                                propertyInfo,
                                propertyInfo.GetValue(this._element, null));
                            elementControls.Add(
                                propertyInfo.Name + "|" + atts[0].IsSimple, control);
                        }
                    }
                }
            }

            return elementControls;
        }

        /// <summary>
        /// Simple properties become labelled rows in panelEx. Others get their own unnamed tab,
        /// which ClearControls removes later. For an event with at most one event definition, such
        /// a tab is created but hidden.
        /// </summary>
        private void SetControls(Dictionary<string, Control> elementControls)
        {
            if (elementControls != null)
            {
                foreach (var control in elementControls)
                {
                    bool isSimpleProperty = false;
                    string key = control.Key;
                    string[] values = key.Split('|');
                    string propertyname = values[0];
                    isSimpleProperty = bool.Parse(values[1]);
                    Control editor = control.Value;

                    string labelName = ChangeName(propertyname);

                    if (editor != null)
                    {
                        if (isSimpleProperty)
                        {
                            var modelerPanel = GetModelerPanel(labelName, editor);
                            this.panelEx.Controls.Add(modelerPanel);
                        }
                        else
                        {
                            var tabPanel = new DevComponents.DotNetBar.TabControlPanel();
                            tabPanel.Dock = DockStyle.Fill;
                            this.utcProperties.Controls.Add(tabPanel);

                            var tab = new DevComponents.DotNetBar.TabItem();
                            tab.Text = labelName;
                            this.utcProperties.Tabs.Add(tab);
                            tabPanel.TabItem = tab;
                            tab.AttachedControl = tabPanel;

                            tabPanel.Controls.Add(editor);
                            // The editor takes the tab panel's size at this moment. It is not
                            // docked, so it does not follow later resizes.
                            editor.Width = tabPanel.Width;
                            editor.Height = tabPanel.Height;

                            if (this._element is Event)
                            {
                                var evt = (Event)this._element;

                                if (evt.EventDefinitions.Count <= 1)
                                {
                                    tab.Visible = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The inner width is the panel width minus 210 pixels, and the row is 150 pixels wider
        /// than that. Example: panelEx at 400 gives setPanelSize(190) and a row width of 340.
        /// ChangeName runs again on the already-translated label, which passes through unchanged
        /// unless it equals one of the case keys.
        /// </summary>
        private ModelerPanel GetModelerPanel(string name, Control control)
        {
            var modelerPanel = new ModelerPanel();
            modelerPanel.Label = ChangeName(name);
            var width = this.panelEx.Width - 180 - 30;
            modelerPanel.setPanelSize(width);
            modelerPanel.Control = control;
            modelerPanel.Width = width + 150;

            return modelerPanel;
        }

        /// <summary>
        /// Writes reflected editors back. For every property with any PropertyAttribute, it
        /// searches the tab control recursively for a control named after the property. It passes
        /// the first match to PropertyEditorManager together with the IsSimple flag.
        /// </summary>
        private void UpdateDinamicProperties()
        {
            if (this._element != null)
            {
                var type = this._element.GetType();
                var properties = type.GetProperties();
                foreach (PropertyInfo propertyInfo in properties)
                {
                    var atts = (PropertyAttribute[])propertyInfo.GetCustomAttributes(typeof(PropertyAttribute), true);
                    if (atts.Length > 0)
                    {
                        Control[] controls = this.utcProperties.Controls.Find(propertyInfo.Name, true);
                        if (controls.Length > 0)
                        {
                            PropertyEditorManager.Default.SetEditorValue(propertyInfo, this._element, controls[0], atts[0].IsSimple);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a property name to its display label. An unknown name is returned unchanged. Both
        /// "Performers" and "ParticipantRef" map to the same Performers label.
        /// </summary>
        protected virtual string ChangeName(string name)
        {
            switch (name)
            {
                case "StartQuantity":
                    name = PropertiesStrings.StartQuantity;
                    break;
                case "CompletionQuantity":
                    name = PropertiesStrings.CompletionQuantity;
                    break;
                case "DiagramRef":
                    name = PropertiesStrings.DiagramRef;
                    break;
                case "ProcessRef":
                    name = PropertiesStrings.ProcessRef;
                    break;
                case "TaskRef":
                    name = PropertiesStrings.TaskRef;
                    break;
                case "SubProcessRef":
                    name = PropertiesStrings.SubProcessRef;
                    break;
                case "Documentation":
                    name = PropertiesStrings.Documentation;
                    break;
                case "DisplayName":
                    name = PropertiesStrings.Name;
                    break;
                case PROPERTY_PERFORMERS:
                    name = PropertiesStrings.Performers;
                    break;
                case "IncomingCondition":
                    name = PropertiesStrings.IncomingCondition;
                    break;
                case "OutgoingCondition":
                    name = PropertiesStrings.OutgoingCondition;
                    break;
                case "Version":
                    name = PropertiesStrings.Version;
                    break;
                case "Author":
                    name = PropertiesStrings.Author;
                    break;
                case "ParticipantRef":
                    name = PropertiesStrings.Performers;
                    break;
                case "Trigger":
                    name = PropertiesStrings.Triggers;
                    break;
                case "DefaultGate":
                    name = PropertiesStrings.DefaultGate;
                    break;
                case "Result":
                    name = PropertiesStrings.Result;
                    break;
            }

            return name;
        }

        /// <summary>
        /// Replaces the element's entry in the diagram's action list. The existing action is
        /// removed first, and the editor's action is added only if its type is not None. Choosing
        /// None therefore deletes the element's action.
        /// </summary>
        protected void UpdateAction()
        {
            if (this._element != null)
            {
                var presentationAction = this.actionEditor.Action;
                var diagActions =
                    _model.PresentationActions.GetDiagramActions(this._context.Diagram.Id);

                if (diagActions.Contains(this._element.Id))
                {
                    diagActions.Remove(this._element.Id);
                }

                if (presentationAction != null && presentationAction.Type != PrireNor.PM.BusinessEntities.ActionType.None)
                {
                    // The action editor works on a clone, so the element id is stamped on again
                    // before the action is stored.
                    presentationAction.ElementId = this._element.Id;

                    diagActions.Add(presentationAction);
                }
            }
        }

        /// <summary>
        /// Gives the action editor the element and the custom attribute values and definitions it
        /// can refer to. It then loads a clone of the stored action, so edits reach the model only
        /// through UpdateAction. When no action exists for the element, the editor gets null.
        /// </summary>
        private void SetAction()
        {
            this.actionEditor.Element = this._element;
            if (this.generateExtendedAttributes != null)
            {
                this.actionEditor.ExtendedAttributeValues = this.generateExtendedAttributes.ExtendedAttributeValues;
                this.actionEditor.ExtendedAttributes = this.generateExtendedAttributes.ExtendedAttributeDefinitions;
            }

            var diagActions =
                            _model.PresentationActions.GetDiagramActions(this._context.Diagram.Id);

            PresentationAction element =
                diagActions[this._element.Id];

            PresentationAction clone = null;
            if (element != null)
            {
                clone = element.Clone() as PresentationAction;
            }

            this.actionEditor.Action = clone;
            this.actionEditor.Refresh();
        }

        /// <summary>
        /// When the user switches to the action tab, the description typed so far is copied into
        /// the element. The action editor is refreshed so it sees the current documentation and
        /// custom attributes before the commit.
        /// </summary>
        protected virtual void utcProperties_SelectedTabChanged(object sender, DevComponents.DotNetBar.TabStripTabChangedEventArgs e)
        {
            var newTab = e.NewTab;

            if (newTab != null && newTab.Name == "tiAction" && this._element != null)
            {
                this._element.Documentation = basicProperties1.DescriptionProperty;
                this.actionEditor.Element = _element;
                if (this.generateExtendedAttributes != null)
                {
                    this.actionEditor.ExtendedAttributeValues = this.generateExtendedAttributes.ExtendedAttributeValues;
                    this.actionEditor.ExtendedAttributes = this.generateExtendedAttributes.ExtendedAttributeDefinitions;
                    this.actionEditor.Refresh();
                }
            }
        }

        /// <summary>
        /// Rewrites the stored custom attribute values for this element from the editor. Existing
        /// values are cleared, and each editor value is added back. The element entry is created on
        /// first use if missing. It assumes SetExtendedAttributes has already added the diagram
        /// entry.
        /// </summary>
        protected void UpdateExtendedAttributes()
        {
            if (this._element != null)
            {
                var extendedAttributes = this.generateExtendedAttributes.ExtendedAttributeValues;
                if (extendedAttributes != null)
                {
                    if (this._model.ExtendedAttributes.Values[_context.Diagram.Id][this._element.Id] != null)
                    {
                        this._model.ExtendedAttributes.Values[_context.Diagram.Id][this._element.Id].Values.Clear();
                    }

                    foreach (ExtendedAttributeValue element in extendedAttributes)
                    {
                        if (!this._model.ExtendedAttributes.Values[this._context.Diagram.Id].Contains(this._element.Id))
                        {
                            var elementValues = new ElementAttributeValues(this._element.Id);
                            this._model.ExtendedAttributes.Values[this._context.Diagram.Id].Add(elementValues);
                        }

                        this._model.ExtendedAttributes.Values[_context.Diagram.Id][this._element.Id].Values.Add(element);
                    }

                }
            }
        }

        /// <summary>
        /// Points the custom attribute editor at the model, diagram and element, with the merged
        /// artifact types and the definitions that apply to this element. It resets the editor's
        /// content before loading values.
        /// </summary>
        private void SetExtendedAttributes()
        {
            this.generateExtendedAttributes.Size = this.Size;
            this.generateExtendedAttributes.Model = this._model;
            this.generateExtendedAttributes.Diagram = this._context.Diagram;
            this.generateExtendedAttributes.Element = this._element;
            MergeArtifacts();
            this.generateExtendedAttributes.CustomArtifactTypeCollection = _sharedCustomArtifactTypeCollection;
            this.generateExtendedAttributes.ExtendedAttributeDefinitions = ExtendedAttributeUtil.GetExtendedAttributes(this._model.ExtendedAttributes, this._element);
            this.generateExtendedAttributes.Dock = DockStyle.Fill;
            this.generateExtendedAttributes.AutoScroll = true;
            this.generateExtendedAttributes.CleanContent();

            // Creates the diagram and element entries when missing, so the indexing that loads the
            // values cannot fail for a new diagram or element.
            if (!this._model.ExtendedAttributes.Values.ContainsKey(_context.Diagram.Id))
            {
                this._model.ExtendedAttributes.Values.Add(_context.Diagram.Id, new DiagramAttributeValues());
            }

            if (!this._model.ExtendedAttributes.Values[_context.Diagram.Id].Contains(_element.Id))
            {
                _model.ExtendedAttributes.Values[_context.Diagram.Id].Add(new ElementAttributeValues(_element.Id));
            }

            this.generateExtendedAttributes.ExtendedAttributeValues = this._model.ExtendedAttributes.Values[_context.Diagram.Id][_element.Id].Values;
            // When the model is shared in collaboration, custom attributes are editable only while
            // the current user holds the diagram lock.
            this.generateExtendedAttributes.IsReadOnly =
                _model.ModelInfo.IsInCollaboration && !_context.Diagram.LockInfo.IsLockedToMe();
        }

        /// <summary>
        /// Rebuilds the shared collection in place, so the editor's existing reference sees the
        /// result. Caller-supplied types come first, then model types whose Id is not already
        /// present. Example: caller {A, B} and model {B, C} give {A, B, C}, with B taken from the
        /// caller's collection.
        /// </summary>
        private void MergeArtifacts()
        {
            if (_sharedCustomArtifactTypeCollection == null)
            {
                _sharedCustomArtifactTypeCollection = new CustomArtifactTypeCollection();
            }
            _sharedCustomArtifactTypeCollection.Clear();
            if (_customArtifactTypeCollection != null)
            {
                _sharedCustomArtifactTypeCollection.AddRange(_customArtifactTypeCollection);
            }
            if(_model != null && _model.CustomArtifactTypes != null)
            {
                foreach (var customArtifactType in _model.CustomArtifactTypes)
                {
                    if (_sharedCustomArtifactTypeCollection[customArtifactType.Id] == null)
                    {
                        _sharedCustomArtifactTypeCollection.Add(customArtifactType);
                    }
                }
            }
        }

        /// <summary>
        /// Returns Unknown when no element is loaded.
        /// </summary>
        private ElementType GetElementType()
        {
            if (this._element != null)
            {
                return this._element.ElementType;
            }

            return ElementType.Unknown;
        }

        /// <summary>
        /// Rebuilds the BPMN tab for the current element. Activities get performers, basic
        /// quantities, a subtype editor and a loop editor. Other kinds are matched in a fixed
        /// order: gateway, data, connecting object, participant, collaboration, event. Each group
        /// is inserted at child index 0, so the group added last appears at the top.
        /// </summary>
        private void SetBPMNAttributes()
        {
            this.panelExBPMNProperties.Controls.Clear();

            var elementType = _element.ElementType;
            // A DataStoreReference takes its name and description from its DataStore in
            // SetDataObjectProperties instead.
            if (elementType != ElementType.DataStoreReference)
            {
                this.basicProperties1.NameProperty = this._element.DisplayName;
                this.basicProperties1.DescriptionProperty = this._element.Documentation;
            }

            if (_element is Activity)
            {
                this.SetPerformers();
                this.SetBasicProperties();

                if (_element.ElementType == ElementType.ScriptTask)
                {
                    this.SetScriptTaskProperties();
                }
                else if (_element.ElementType == ElementType.ServiceTask || _element.ElementType == ElementType.ReceiveTask || _element.ElementType == ElementType.SendTask)
                {
                    this.SetOthersTaskProperties();
                }
                else if (_element.ElementType == ElementType.AdHoc)
                {
                    var adHocSubprocess = _element as AdHocSubProcess;
                    if (adHocSubprocess != null)
                    {
                        // This editor is created new on each display rather than taken from the
                        // cache.
                        var properties = new EmbeddedSubprocessProperties();
                        properties.Width = this.panelExBPMNProperties.Width - 20;

                        properties.SubProcess = adHocSubprocess;
                        properties.AdHocCompletionCondition = adHocSubprocess.CompletionCondition;
                        var expandibleGroup = this.CreateExpandableGroup(properties);
                        expandibleGroup.GroupText = PrireNor.PM.Resources.General.ShapeTypeStrings.SubProcess;

                        this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                        this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
                    }
                }
                else if (_element.ElementType == ElementType.CallActivity)
                {
                    this.SetReusableSubProcessProperties();
                }

                // The loop editor is added after the subtype editor, so it appears above it.
                if (((Activity)_element).LoopType == LoopType.Standard)
                {
                    this.SetStandardLoopProperties();
                }
                else if (((Activity)_element).LoopType == LoopType.MultiInstance)
                {
                    this.SetMultiInstanceLoopProperties();
                }
            }
            else if (_element is Gateway)
            {
                this.SetGatewaysProperties();
            }
            else if (_element.ElementType == ElementType.DataObject || _element.ElementType == ElementType.DataStoreReference)
            {
                this.SetDataObjectProperties();
            }
            else if (_element is IConnectingObject)
            {
                this.SetConnectingObjectProperties();
            }
            else if (_element.ElementType == ElementType.Participant)
            {
                this.SetPoolProperties();
            }
            else if (_element is PrireNor.PM.BusinessEntities.BPMN20.Collaboration)
            {
                this.SetBusinessProcessDiagramProperties();
            }
            else if (_element is Event)
            {
                this.SetEventDetailProperties();
            }
        }

        /// <summary>
        /// Reads the BPMN editors back into the element. General, pool and collaboration fields
        /// come first. Then each control inside each ExpandableGroupBox is matched to the element's
        /// type and copied back.
        /// </summary>
        private void UpdateBPMNAttributes()
        {
            this.UpdateGeneralProperties();

            if (this._element.ElementType == ElementType.Participant)
            {
                this.UpdatePoolProperties();
            }
            if (this._element is PrireNor.PM.BusinessEntities.BPMN20.Collaboration)
            {
                this.UpdateBusinessProcessDiagramProperties();
            }

            foreach (Control control in this.panelExBPMNProperties.Controls)
            {
                if (control is ExpandableGroupBox)
                {
                    var controlCollection = ((ExpandableGroupBox)control).ModelerControls;
                    if (controlCollection != null)
                    {
                        foreach (Control innerControl in controlCollection)
                        {
                            var activity = _element as Activity;
                            if (activity != null)
                            {
                                // An activity's resource roles are replaced with the performers
                                // editor's list, and this repeats for every inner control visited.
                                activity.ResourceRoles.Clear();
                                activity.ResourceRoles.AddRange(this.GetPerformers());
                                if (innerControl is ActivityProperties)
                                {
                                    this.UpdateBasicPropertiesActivity((ActivityProperties)innerControl);
                                }
                                else if (innerControl is ImplementationProperty || innerControl is BooleanProperty)
                                {
                                    if (this._element.ElementType == ElementType.ServiceTask || _element.ElementType == ElementType.ReceiveTask || _element.ElementType == ElementType.SendTask)
                                    {
                                        this.UpdateOthersTaskProperties(innerControl);
                                    }
                                }
                                else if (innerControl is EmbeddedSubprocessProperties && this._element.ElementType == ElementType.AdHoc)
                                {
                                    var adHocSubProcess = _element as AdHocSubProcess;
                                    if (adHocSubProcess != null)
                                    {
                                        adHocSubProcess.Ordering = ((EmbeddedSubprocessProperties)innerControl).SubProcess.Ordering;
                                        adHocSubProcess.CompletionCondition = ((EmbeddedSubprocessProperties)innerControl).AdHocCompletionCondition;
                                    }
                                }
                                if (innerControl is StandardLoopProperties && ((Activity)_element).LoopType == LoopType.Standard)
                                {
                                    this.UpdateStandardLoopProperties((StandardLoopProperties)innerControl);
                                }
                                else if (innerControl is MultiInstanceLoopProperties && ((Activity)_element).LoopType == LoopType.MultiInstance)
                                {
                                    this.UpdateMultiInstanceLoopProperties((MultiInstanceLoopProperties)innerControl);
                                }
                            }

                            if (_element is Gateway)
                            {
                                if (innerControl is GatesEditor)
                                {
                                    if (_element.ElementType == ElementType.ExclusiveGateway ||
                                        _element.ElementType == ElementType.InclusiveGateway || _element.ElementType == ElementType.ComplexGateway)
                                    {
                                        ((GatesEditor)innerControl).GetProperties();
                                    }
                                }

                                if (innerControl is BooleanProperty && this._element is EventBasedGateway)
                                {
                                    ((EventBasedGateway)this._element).Instantiate = ((BooleanProperty)innerControl).Value;
                                }

                                if (innerControl is ComplexGatewayProperties && _element.ElementType == ElementType.ComplexGateway)
                                {
                                    ((ComplexGateway)this._element).ActivationCondition = ((ComplexGatewayProperties)innerControl).ActivationCondition;
                                }
                            }
                            else if (innerControl is DataObjectProperties && this._element.ElementType == ElementType.DataObject)
                            {
                                ((PrireNor.PM.BusinessEntities.BPMN20.DataObject)this._element).DataState.DisplayName = ((DataObjectProperties)innerControl).Value;
                            }
                            else if (innerControl is DataObjectProperties && this._element.ElementType == ElementType.DataStoreReference)
                            {
                                var dataStoreReference = (DataStoreReference)this._element;
                                var dataObjectProperties = (DataObjectProperties)innerControl;

                                // A data store reference writes name, description and state into
                                // its DataStore instead of into the reference element.
                                dataStoreReference.DataStore.DisplayName = this.basicProperties1.NameProperty;
                                dataStoreReference.DataStore.Documentation = basicProperties1.DescriptionProperty;
                                dataStoreReference.DataStore.DataState.DisplayName = dataObjectProperties.Value;
                            }
                            else if (innerControl is SequenceFlowProperties && _element is IConnectingObject
                                     && _element.ElementType == ElementType.SequenceFlow)
                            {
                                // The sequence flow editor holds the flow object that is
                                // committed, so _element is swapped for it. GetElement then
                                // returns that object.
                                _element = ((SequenceFlowProperties)innerControl).SequenceFlow;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the first ChangeParticipants row in panelEx, or null when the
        /// element has none.
        /// </summary>
        private List<ResourceRole> GetPerformers()
        {
            foreach (Control control in this.panelEx.Controls)
            {
                if (control is ChangeParticipants)
                {
                    return ((ChangeParticipants)control).Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps an editor in an expanded group sized to fit it. The group height is the editor
        /// height plus 25 (22 for the header and 3 extra); e.g. a 100-pixel editor gives a
        /// 125-pixel group. The editor is 20 pixels narrower than the BPMN panel.
        /// </summary>
        private ExpandableGroupBox CreateExpandableGroup(Control control)
        {
            ExpandableGroupBox expandableGroupBox = new ExpandableGroupBox();
            expandableGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            control.Width = this.panelExBPMNProperties.Width - 20;
            control.Dock = DockStyle.Top;
            expandableGroupBox.Height = control.Height + 22 + 3;
            expandableGroupBox.Dock = DockStyle.Top;
            expandableGroupBox.expandablePanel.Controls.Add(control);
            expandableGroupBox.Expanded = true;
            return expandableGroupBox;
        }

        /// <summary>
        /// Adds a second editor into an existing group's inner panel, but only if the group's first
        /// child is that panel. The group height is fixed at 103, and the inner panel grows by the
        /// editor height plus 23.
        /// </summary>
        private void AddControlExpandableGroup(ExpandableGroupBox expandableGroup, Control control)
        {
            if (expandableGroup != null && expandableGroup.Controls.Count > 0)
            {
                Control c = expandableGroup.Controls[0];
                if (c is UltraExpandableGroupBoxPanel)
                {
                    control.Width = this.panelExBPMNProperties.Width - 20;

                    UltraExpandableGroupBoxPanel panel = (UltraExpandableGroupBoxPanel)c;
                    expandableGroup.Height = 78 + 25;
                    panel.Height = panel.Height + control.Height + 23;
                    panel.Controls.Add(control);
                    panel.Refresh();
                    expandableGroup.Refresh();
                }
            }
        }

        /// <summary>
        /// Does nothing without a model. The editor shows the activity's own ResourceRoles and sits
        /// in panelEx as a simple row.
        /// </summary>
        private void SetPerformers()
        {
            if (this._model != null)
            {
                ChangeParticipants performers = this.GetControl(PROPERTY_PERFORMERS) as ChangeParticipants;

                performers.PersistenceManager = this._persistenceManager;
                performers.Model = _model;

                performers.Value = (((Activity)_element).ResourceRoles);
                performers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                performers.Width = this.panelEx.Width - 20;
                this.panelEx.Controls.Add(performers);
            }
        }

        /// <summary>
        /// The activity's quantities are converted to int for the numeric editors.
        /// </summary>
        private void SetBasicProperties()
        {
            var basicProperties = this.GetControl(PROPERTY_BASIC) as ActivityProperties;
            if (basicProperties != null)
            {
                basicProperties.StartQuantity = Convert.ToInt32(((Activity)_element).StartQuantity);
                basicProperties.CompletionQuantity = Convert.ToInt32(((Activity)_element).CompletionQuantity);
                var expandibleGroup = this.CreateExpandableGroup(basicProperties);
                expandibleGroup.GroupText = CaptionStrings.GroupBox_BasicProperties;

                this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);

            }
        }

        /// <summary>
        /// The editor shows the roles of the participant's process. When the participant has no
        /// process, the editor keeps the null that CleanContent set.
        /// </summary>
        private void SetPoolProperties()
        {
            var performers = this.GetControl(PROPERTY_PERFORMERS) as ChangeParticipants;
            if (performers != null)
            {
                if (((Participant)_element).Process != null)
                {
                    performers.Value = ((Participant)_element).Process.ResourceRoles;
                }

                performers.Model = _model;
                performers.PersistenceManager = _persistenceManager;
                performers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                performers.Width = this.panelEx.Width - 20;
                this.panelEx.Controls.Add(performers);
            }
        }

        /// <summary>
        /// Loads the collaboration's author and version into its editor, which goes into panelEx
        /// rather than into a BPMN group.
        /// </summary>
        private void SetBusinessProcessDiagramProperties()
        {
            var businessProcessDiagramProperties =
                this.GetControl(PROPERTY_BUSINESSPROCESSDIAGRAM) as BusinessProcessDiagramProperties;
            if (businessProcessDiagramProperties != null)
            {
                businessProcessDiagramProperties.Autor = ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)_element).Author;
                businessProcessDiagramProperties.Version = ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)_element).Version;
                businessProcessDiagramProperties.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                businessProcessDiagramProperties.Width = this.panelEx.Width - 20;

                businessProcessDiagramProperties.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                businessProcessDiagramProperties.Width = this.panelEx.Width - 20;
                this.panelEx.Controls.Add(businessProcessDiagramProperties);
            }
        }

        /// <summary>
        /// Service and send tasks load their implementation text as an enum value. A receive task
        /// does the same after the group exists, and also gets a new Instantiate checkbox added
        /// into that group.
        /// </summary>
        private void SetOthersTaskProperties()
        {
            var implementation = this.GetControl(PROPERTY_IMPLEMENTATION) as ImplementationProperty;
            if (implementation != null)
            {
                if (_element.ElementType == ElementType.ServiceTask)
                {
                    implementation.Implementation = BPMN20ModelUtil.GetImplementationFromText(((ServiceTask)_element).Implementation);
                }
                else if (_element.ElementType == ElementType.SendTask)
                {
                    implementation.Implementation = BPMN20ModelUtil.GetImplementationFromText(((SendTask)_element).Implementation);
                }

                var expandibleGroup = this.CreateExpandableGroup(implementation);
                expandibleGroup.GroupText = CaptionStrings.GroupBox_Others;

                if (_element.ElementType == ElementType.ReceiveTask)
                {
                    implementation.Implementation = BPMN20ModelUtil.GetImplementationFromText(((ReceiveTask)_element).Implementation);

                    var instantiate = new BooleanProperty();
                    instantiate.TextLabel = PropertiesStrings.Instantiate;
                    instantiate.Value = ((ReceiveTask)_element).Instantiate;
                    instantiate.TooltipText = HelpAttributes.InstantiateReceiveTaskDescription;
                    instantiate.TooltipTitle = HelpAttributes.InstantiateTitle;
                    this.AddControlExpandableGroup(expandibleGroup, instantiate);
                }

                this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
            }
        }

        /// <summary>
        /// The script text goes into a simple row in panelEx rather than into a BPMN group.
        /// </summary>
        private void SetScriptTaskProperties()
        {
            var script = (ScriptProperty)this.GetControl(PROPERTY_SCRIPT);
            if (script != null)
            {
                script.Value = ((ScriptTask)_element).Script.Text;
                script.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                script.Width = this.panelEx.Width - 20;
                this.panelEx.Controls.Add(script);
            }
        }

        /// <summary>
        /// Fills a combo of processes keyed by id. When the called process is not in the list from
        /// GetProcesses, every diagram's participants are searched for it. If found, it is added as
        /// "&lt;diagram&gt; - &lt;participant&gt;" so it can still be preselected.
        /// </summary>
        private void SetReusableSubProcessProperties()
        {
            Dictionary<string, string> processes = BPMN20ModelUtil.GetProcesses(this._model, this._context.Diagram);
            var processId = string.Empty;
            if (((CallActivity)_element).CalledElementRef != null)
            {
                processId = ((CallActivity)_element).CalledElementRef.Id.ToString();

                if (!processes.ContainsKey(processId))
                {
                    // Search the process
                    PrireNor.PM.BusinessEntities.BPMN20.Collaboration collaboration = null;
                    var processName = string.Empty;
                    foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration col in _model.Diagrams)
                    {
                        var participant =
                            col.Participants.Find(
                                candidate => candidate.Process != null && candidate.Process.Id.ToString().CompareTo(processId) == 0);
                        if (participant != null)
                        {
                            collaboration = col;
                            processName = participant.DisplayName;
                            break;
                        }
                    }
                    if (collaboration != null)
                    {
                        processes.Add(processId, collaboration.DisplayName + " - " + processName);
                    }
                }
            }

            // Created new on each display rather than cached, so ClearControls disposes of it with
            // the other panelEx rows.
            var comboProperty = new ComboProperty(processes);
            comboProperty.Title = PropertiesStrings.ProcessRef;
            if (((CallActivity)_element).CalledElementRef != null)
            {
                comboProperty.SelectedKey = processId;
            }

            comboProperty.Width = this.panelEx.Width - (panelEx.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0);
            comboProperty.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelEx.Controls.Add(comboProperty);
        }

        private void SetStandardLoopProperties()
        {
            // Missing loop characteristics are created here, so displaying a standard-loop
            // activity gives it a default StandardLoop.
            if (((Activity)_element).StandardLoop == null)
            {
                ((Activity)_element).StandardLoop = new StandardLoopCharacteristics();
            }
            var standard = (StandardLoopProperties)this.GetControl(PROPERTY_STANDARDLOOP);
            if (standard != null)
            {
                standard.TestBefore = ((Activity)_element).StandardLoop.TestBefore;
                standard.LoopMaximum = ((Activity)_element).StandardLoop.LoopMaximum;
                standard.LoopCondition = ((Activity)_element).StandardLoop.LoopCondition;
                var expandibleGroup = this.CreateExpandableGroup(standard);
                expandibleGroup.GroupText = CaptionStrings.GroupBox_StandardLoop;

                this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
            }
        }

        /// <summary>
        /// Creates missing multi-instance characteristics, then loads them. Behavior is loaded only
        /// for parallel loops. The complex condition comes from the first complex behavior
        /// definition, and only when the behavior is Complex and at least one definition exists.
        /// </summary>
        private void SetMultiInstanceLoopProperties()
        {
            if (((Activity)_element).MultiInstanceLoop == null)
            {
                ((Activity)_element).MultiInstanceLoop = new MultiInstanceLoopCharacteristics();
            }

            var multiInstanceLoop = (MultiInstanceLoopProperties)this.GetControl(PROPERTY_MULTIINSTANCELOOP);
            if (multiInstanceLoop != null)
            {
                // Heights above 115 are reduced by 25 before the group is sized; for example, 140
                // becomes 115.
                if (multiInstanceLoop.Height > 115)
                {
                    multiInstanceLoop.Height = multiInstanceLoop.Height - 25;
                }
                var expandibleGroup = this.CreateExpandableGroup(multiInstanceLoop);
                expandibleGroup.GroupText = CaptionStrings.GroupBox_MultipleInstance;

                multiInstanceLoop.Width = this.panelExBPMNProperties.Width - 20;
                multiInstanceLoop.IsSequential = ((Activity)_element).MultiInstanceLoop.IsSequential;
                multiInstanceLoop.CompletionCondition = ((Activity)_element).MultiInstanceLoop.CompletionCondition;
                if (!((Activity)_element).MultiInstanceLoop.IsSequential)
                {
                    multiInstanceLoop.Behavior = ((Activity)_element).MultiInstanceLoop.Behavior;
                    if (((Activity)_element).MultiInstanceLoop.Behavior == MultiInstanceFlowCondition.Complex && ((Activity)_element).MultiInstanceLoop.ComplexBehaviorDefinition != null &&
                        ((Activity)_element).MultiInstanceLoop.ComplexBehaviorDefinition.Count > 0)
                    {
                        multiInstanceLoop.MIComplexFlowCondition = ((Activity)_element).MultiInstanceLoop.ComplexBehaviorDefinition[0].Condition;
                    }
                }

                this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
            }
        }

        /// <summary>
        /// Exclusive, inclusive and complex gateways get the gates editor. A complex gateway also
        /// gets an activation-condition group, inserted above the gates.
        /// </summary>
        private void SetGatewaysProperties()
        {
            if (_element.ElementType == ElementType.ExclusiveGateway ||
                _element.ElementType == ElementType.InclusiveGateway ||
                _element.ElementType == ElementType.ComplexGateway)
            {
                var gates = (GatesEditor)this.GetControl(PROPERTY_GATESEDITOR);
                if (gates != null)
                {
                    gates.BpmnElement = _element;

                    var expandibleGroup = this.CreateExpandableGroup(gates);
                    expandibleGroup.GroupText = CaptionStrings.GroupBox_DataBasedGateway;
                    this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                    this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
                }
            }

            if (_element.ElementType == ElementType.ComplexGateway)
            {
                var complex = this.GetControl(PROPERTY_COMPLEXGATEWAY) as ComplexGatewayProperties;

                if (complex != null)
                {
                    complex.ActivationCondition = ((ComplexGateway)this._element).ActivationCondition;

                    var expandibleGroup = this.CreateExpandableGroup(complex);
                    expandibleGroup.GroupText = CaptionStrings.GroupBox_ComplexGateway;
                    this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                    this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
                }
            }
        }

        /// <summary>
        /// Loads the state name. For a data store reference, name and description also come from
        /// its DataStore, overwriting the values that SetBPMNAttributes skipped for this type.
        /// </summary>
        private void SetDataObjectProperties()
        {
            var dataObjectProperties = (DataObjectProperties)this.GetControl(PROPERTY_DATAOBJECT);

            if (dataObjectProperties == null)
            {
                return;
            }

            if (this._element.ElementType == ElementType.DataObject)
            {
                dataObjectProperties.Value = ((PrireNor.PM.BusinessEntities.BPMN20.DataObject)this._element).DataState.DisplayName;
            }
            else if (this._element.ElementType == ElementType.DataStoreReference)
            {
                var dataStoreReference = (DataStoreReference)this._element;
                if (dataStoreReference.DataStore != null)
                {
                    this.basicProperties1.NameProperty = dataStoreReference.DataStore.DisplayName;
                    this.basicProperties1.DescriptionProperty = dataStoreReference.DataStore.Documentation;
                    if (dataStoreReference.DataStore.DataState != null)
                    {
                        dataObjectProperties.Value = dataStoreReference.DataStore.DataState.DisplayName;
                    }
                }
            }

            var expandibleGroup = this.CreateExpandableGroup(dataObjectProperties);
            expandibleGroup.GroupText = CaptionStrings.GroupBox_DataObject;
            this.panelExBPMNProperties.Controls.Add(expandibleGroup);
            this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
        }

        /// <summary>
        /// Only sequence flows get an editor; other connecting objects add nothing to the BPMN tab.
        /// </summary>
        private void SetConnectingObjectProperties()
        {
            if (_element.ElementType == ElementType.SequenceFlow)
            {
                var sequenceFlow = (SequenceFlowProperties)this.GetControl(PROPERTY_SEQUENCEFLOW);
                if (sequenceFlow != null)
                {
                    sequenceFlow.SequenceFlow = (SequenceFlow)_element;
                    var expandibleGroup = this.CreateExpandableGroup(sequenceFlow);
                    expandibleGroup.GroupText = CaptionStrings.GroupBox_SequenceFlow;
                    this.panelExBPMNProperties.Controls.Add(expandibleGroup);
                    this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
                }
            }
        }

        /// <summary>
        /// Writes name and description unless the element is a DataStoreReference. For events,
        /// basicProperties1 is always at child index 0, so UpdateEventDetailProperties runs on the
        /// first iteration and the loop ends. A call activity's combo key is parsed as a Guid to
        /// look up the process, and an empty key clears the reference.
        /// </summary>
        private void UpdateGeneralProperties()
        {
            if (this._element.ElementType != ElementType.DataStoreReference)
            {
                this._element.DisplayName = this.basicProperties1.NameProperty;
                this._element.Documentation = this.basicProperties1.DescriptionProperty;
            }

            foreach (Control control in this.panelEx.Controls)
            {
                if (_element.ElementType == ElementType.ScriptTask && control is ScriptProperty)
                {
                    ((ScriptTask)_element).Script.Text = ((ScriptProperty)control).Value;
                    break;
                }
                if (_element is Event)
                {
                    this.UpdateEventDetailProperties();
                    break;
                }

                if (control is ComboProperty && this._element.ElementType == ElementType.CallActivity)
                {
                    var processId = ((ComboProperty)control).SelectedKey;
                    if (!string.IsNullOrEmpty(processId))
                    {
                        ((CallActivity)_element).CalledElementRef = BPMN20ModelUtil.GetProcess(_model, new Guid(processId));
                    }
                    else
                    {
                        ((CallActivity)_element).CalledElementRef = null;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the start and completion quantities from the basic group back to the activity.
        /// </summary>
        private void UpdateBasicPropertiesActivity(ActivityProperties control)
        {
            if (control != null)
            {
                ((Activity)_element).StartQuantity = control.StartQuantity;
                ((Activity)_element).CompletionQuantity = control.CompletionQuantity;
            }
        }

        /// <summary>
        /// Converts the chosen implementation enum back to text for service, receive and send
        /// tasks. A receive task also stores the Instantiate checkbox.
        /// </summary>
        private void UpdateOthersTaskProperties(Control control)
        {
            if (control is ImplementationProperty)
            {
                if (_element.ElementType == ElementType.ServiceTask)
                {
                    ((ServiceTask)_element).Implementation =
                        BPMN20ModelUtil.GetImplementationTextFromImplementation(
                            ((ImplementationProperty)control).Implementation);
                }
                else if (_element is ReceiveTask)
                {
                    ((ReceiveTask)_element).Implementation =
                        BPMN20ModelUtil.GetImplementationTextFromImplementation(
                            ((ImplementationProperty)control).Implementation);
                }
                else if (_element is SendTask)
                {
                    ((SendTask)_element).Implementation =
                        BPMN20ModelUtil.GetImplementationTextFromImplementation(
                            ((ImplementationProperty)control).Implementation);
                }
            }
            else if (control is BooleanProperty && _element.ElementType == ElementType.ReceiveTask)
            {
                ((ReceiveTask)_element).Instantiate = ((BooleanProperty)control).Value;
            }
        }

        /// <summary>
        /// Recreates the standard loop characteristics if they are missing, then copies all three
        /// loop fields.
        /// </summary>
        private void UpdateStandardLoopProperties(StandardLoopProperties standard)
        {
            if (standard != null)
            {
                if (((Activity)_element).StandardLoop == null)
                {
                    ((Activity)_element).StandardLoop = new StandardLoopCharacteristics();
                }
                ((Activity)_element).StandardLoop.TestBefore = standard.TestBefore;
                ((Activity)_element).StandardLoop.LoopMaximum = standard.LoopMaximum;
                ((Activity)_element).StandardLoop.LoopCondition = standard.LoopCondition;
            }
        }

        /// <summary>
        /// Behavior and the complex condition are stored only for parallel loops. For Complex, a
        /// definition with an empty FormalExpression is added when none exists, and the editor's
        /// condition text is then copied into the first definition.
        /// </summary>
        private void UpdateMultiInstanceLoopProperties(MultiInstanceLoopProperties multiInstance)
        {
            if (multiInstance != null)
            {
                if (((Activity)_element).MultiInstanceLoop == null)
                {
                    ((Activity)_element).MultiInstanceLoop = new MultiInstanceLoopCharacteristics();
                }

                ((Activity)_element).MultiInstanceLoop.IsSequential = multiInstance.IsSequential;
                ((Activity)_element).MultiInstanceLoop.CompletionCondition = multiInstance.CompletionCondition;
                if (!((Activity)_element).MultiInstanceLoop.IsSequential)
                {
                    ((Activity)_element).MultiInstanceLoop.Behavior = multiInstance.Behavior;
                    if (((Activity)_element).MultiInstanceLoop.Behavior == MultiInstanceFlowCondition.Complex)
                    {
                        if (((Activity)this._element).MultiInstanceLoop.ComplexBehaviorDefinition.Count == 0)
                        {
                            var complexBehaviorDefinition = new ComplexBehaviorDefinition();
                            complexBehaviorDefinition.Condition = new FormalExpression();
                            ((Activity)_element).MultiInstanceLoop.ComplexBehaviorDefinition.Add(complexBehaviorDefinition);
                        }
                        ((Activity)_element).MultiInstanceLoop.ComplexBehaviorDefinition[0].Condition.Text = multiInstance.MIComplexFlowCondition.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the process's ResourceRoles with a new collection built from the performers
        /// editor's list.
        /// </summary>
        private void UpdatePoolProperties()
        {
            if (_element.ElementType == ElementType.Participant)
            {
                foreach (Control control in this.panelEx.Controls)
                {
                    if (control is ChangeParticipants && ((Participant)_element).Process != null)
                    {
                        ((Participant)_element).Process.ResourceRoles = new ElementCollection<ResourceRole>(((ChangeParticipants)control).Value);
                    }
                }
            }
        }

        /// <summary>
        /// Copies author and version from the collaboration editor back into the collaboration.
        /// </summary>
        private void UpdateBusinessProcessDiagramProperties()
        {
            if (this._element is PrireNor.PM.BusinessEntities.BPMN20.Collaboration)
            {
                foreach (Control control in this.panelEx.Controls)
                {
                    if (control is BusinessProcessDiagramProperties)
                    {
                        ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)_element).Author = ((BusinessProcessDiagramProperties)control).Autor;
                        ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)_element).Version = ((BusinessProcessDiagramProperties)control).Version;
                    }
                }
            }
        }

        /// <summary>
        /// True only when int.Parse accepts the text: "12" and "-3" pass, while "1.5", "" and
        /// values beyond the int range fail.
        /// </summary>
        private bool IsInt(Control control)
        {
            try
            {
                int.Parse(control.Text);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool ValidateValue()
        {
            return this.ValidateElementProperties();
        }

        /// <summary>
        /// Checks the panelEx rows whose Tag holds a PropertyInfo. An int property must parse. A
        /// collaboration's DisplayName must be non-empty, free of file-name characters and free of
        /// either reserved phrase. Every failing row shows its own message, so one call can show
        /// several messages.
        /// </summary>
        private bool ValidateElementProperties()
        {
            bool isValid = true;
            foreach (Control control in this.panelEx.Controls)
            {
                if (control != null && control.Tag is PropertyInfo)
                {
                    var propertyInfo = (PropertyInfo)control.Tag;
                    if (propertyInfo.PropertyType == typeof(int))
                    {
                        if (!IsInt(control))
                        {
                            MessageBoxPrireNor.Show(
                                this,
                                Messages.ElementProperties_NotNumberError,
                                "Error",
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error);

                            control.Focus();
                            isValid = false;
                        }
                    }
                    else if (propertyInfo.PropertyType == typeof(string))
                    {
                        if (propertyInfo.Name == "DisplayName" && _element is PrireNor.PM.BusinessEntities.BPMN20.Collaboration)
                        {
                            if (control.Text == string.Empty || !ValidateName(control.Text))
                            {
                                MessageBoxPrireNor.Show(
                                    this,
                                    Messages.ElementProperties_EmptyNameError,
                                    "Error",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Error);
                                isValid = false;
                            }
                            else
                            {
                                string reservedWordLanguage = null;
                                // Case-insensitive match: "My DEFAULT DIAGRAM copy" is rejected
                                // because it contains "default diagram" once lower-cased.
                                if (control.Text.ToLower().Contains("Default diagram".ToLower()))
                                {
                                    reservedWordLanguage = "Default diagram";
                                }
                                else if (control.Text.ToLower().Contains("Diagrama por defecto".ToLower()))
                                {
                                    reservedWordLanguage = "Diagrama por defecto";
                                }
                                if (reservedWordLanguage != null)
                                {
                                    MessageBoxPrireNor.Show(
                                    this,
                                    string.Format(Messages.ElementProperties_ReservedWord, reservedWordLanguage),
                                    "Error",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Error);
                                    isValid = false;
                                }
                            }
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Rejects a name that contains any of / \ * : " ? &lt; &gt; |; e.g. "Q1/Q2" fails. An
        /// empty name passes here, and the caller tests for empty text separately.
        /// </summary>
        private static bool ValidateName(string name)
        {
            var chars = name.ToCharArray();
            foreach (var c in chars)
            {
                switch (c)
                {
                    case '/':
                    case '\\':
                    case '*':
                    case ':':
                    case '"':
                    case '?':
                    case '<':
                    case '>':
                    case '|':
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reacts only to commands for this diagram and the same subprocess scope: both top level,
        /// or the same open subprocess id. If the command's element is the one shown, a clone is
        /// loaded. Spell-checking runs for any element in scope, even one that is not shown.
        /// </summary>
        private void DoElementPropertiesChanged(GraphicalElementEventArgs args)
        {
            if (_context == null || _context.Diagram == null || _context.Diagram.Id.CompareTo(args.DiagramId) != 0)
            {
                return;
            }

            if (args.SubProcessId == null && (this._context.SubProcess != null))
            {
                return;
            }

            if (args.SubProcessId != null && (this._context.SubProcess == null || this._context.SubProcess.Id.CompareTo(args.SubProcessId) != 0))
            {
                return;
            }

            if (this._element != null && this._element.Id.CompareTo(args.GraphicalElement.Id) == 0)
            {
                var element = (GraphicalElementBase)args.GraphicalElement.Clone();
                // A participant's clone receives the original process's ResourceRoles collection,
                // so both refer to the same roles.
                if (element.ElementType == ElementType.Participant && ((Participant)element).Process != null && ((Participant)args.GraphicalElement).Process != null)
                {
                    ((Participant)element).Process.ResourceRoles = ((Participant)args.GraphicalElement).Process.ResourceRoles;
                }
                SetElement(element);
            }
            Speller.SpellElement(_model, args.GraphicalElement);
        }

        /// <summary>
        /// Reloads only when the collaboration being shown has the same id as the changed diagram.
        /// </summary>
        private void DoDiagramPropertiesChanged(DiagramEventArgs args)
        {
            var process = this._element as PrireNor.PM.BusinessEntities.BPMN20.Collaboration;
            if (process != null && (process.Id.CompareTo(args.Diagram.Id) == 0))
            {
                SetElement(args.Diagram);
            }
        }

        /// <summary>
        /// Repaints the whole control and the panel after a scroll, so the custom-painted rows
        /// redraw at their new positions.
        /// </summary>
        protected void panelEx_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate(true);
            this.panelEx.Invalidate(true);
        }

        /// <summary>
        /// Every control added to the BPMN panel is set 15 pixels narrower than the panel.
        /// </summary>
        private void panelExBPMNProperties_ControlAdded(object sender, ControlEventArgs e)
        {
            var control = (Control)sender;
            e.Control.Width = control.Width - 15;
        }

        /// <summary>
        /// Replaces the model's resources with the editor's full list. Changes and removals are
        /// applied through the BPMN utility service. Performers are persisted, and then
        /// UpdateProperties writes the editors into the element.
        /// </summary>
        private void ChangeParticipants_ResourcesChanged(object sender, ResourcesEventArgs e)
        {
            this._model.Resources.Clear();
            this._model.Resources.AddRange(e.AllResources);
            if (e.ResourcesChanged != null)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IBpmn20UtilFacade>.Service.UpdateModelResourcesChanged(_model, e.ResourcesChanged);
            }

            if (e.ResourcesRemoved != null)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IBpmn20UtilFacade>.Service.UpdateModelResourcesRemoved(_model, e.ResourcesRemoved);
            }
            this._persistenceManager.PersistPerformers(_model);
            this.UpdateProperties();
        }
        #endregion Methods

        #region IValidable Members

        /// <summary>
        /// Runs the field checks on the simple rows and returns false when any fails.
        /// </summary>
        bool IValidable.Validate()
        {
            return ValidateValue();
        }

        #endregion IValidable Members

        #region IView Members

        /// <summary>
        /// Always true; this view never refuses a cancel.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }

        #endregion IView Members

        #region Events

        // Command events.
        public event EventHandler<BaseCommandEventArgs> ExecutingCommand;
        /// <summary>
        /// Raises ExecutingCommand with this control as sender. With no subscribers, the command is
        /// dropped.
        /// </summary>
        protected virtual void OnExecutingCommand(BaseCommandEventArgs args)
        {
            if (this.ExecutingCommand != null)
            {
                this.ExecutingCommand(this, args);
            }
        }

        /// <summary>
        /// Ignores command names that are not CommandType members. Property changes from elsewhere
        /// are reloaded only while this control lacks focus, so edits in progress are not
        /// overwritten. A presentation-action change always reloads. Any element deletion empties
        /// and disables the view.
        /// </summary>
        public virtual void OnCommandExecuted(BaseCommandEventArgs args)
        {
            if (!Enum.IsDefined(typeof(CommandType), args.CommandName))
            {
                return;
            }

            var commandType = (CommandType)Enum.Parse(typeof(CommandType), args.CommandName);
            switch (commandType)
            {
                case CommandType.GeneralPropertiesChanged:
                    if (!this.Focused)
                    {
                        this.DoDiagramPropertiesChanged((DiagramEventArgs)args);
                    }
                    break;
                case CommandType.ChangeElementProperties:
                    if (!this.Focused)
                    {
                        this.DoElementPropertiesChanged((GraphicalElementEventArgs)args);
                    }
                    break;
                case CommandType.SetPresentationAction:
                    this.DoElementPropertiesChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.DeleteElement:
                    DisableBasicPropertiesControl();
                    break;
            }
        }

        #endregion Events

        #region Disposing

        /// <summary>
        /// Disposes the component container that owns the tab items and layout managers, then the
        /// control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposing

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementProperties));
            this.utcProperties = new DevComponents.DotNetBar.TabControl();
            this.tcpBasic = new DevComponents.DotNetBar.TabControlPanel();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.basicProperties1 = new PrireNor.PM.UI.Controls.Property.BPMNProperties.BasicProperties();
            this.timGeneral = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel2 = new DevComponents.DotNetBar.TabControlPanel();
            this.panelExAction = new DevComponents.DotNetBar.PanelEx();
            this.actionEditor = new PrireNor.PM.UI.Controls.Property.Controls.ActionEditor();
            this.tiAction = new DevComponents.DotNetBar.TabItem(this.components);
            this.tcpBPMNProperties = new DevComponents.DotNetBar.TabControlPanel();
            this.panelExBPMNProperties = new DevComponents.DotNetBar.PanelEx();
            this.tiBPMNProperties = new DevComponents.DotNetBar.TabItem(this.components);
            this.tcpCustomProperties = new DevComponents.DotNetBar.TabControlPanel();
            this.tiCustomProperties = new DevComponents.DotNetBar.TabItem(this.components);
            this.ugbPrireNorProperties = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.ultraFlowLayoutManager2 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.utcProperties)).BeginInit();
            this.utcProperties.SuspendLayout();
            this.tcpBasic.SuspendLayout();
            this.panelEx.SuspendLayout();
            this.tabControlPanel2.SuspendLayout();
            this.panelExAction.SuspendLayout();
            this.tcpBPMNProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbPrireNorProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager2)).BeginInit();
            this.SuspendLayout();
            // utcProperties
            this.utcProperties.BackColor = System.Drawing.Color.Transparent;
            this.utcProperties.CanReorderTabs = true;
            this.utcProperties.Controls.Add(this.tcpBasic);
            this.utcProperties.Controls.Add(this.tabControlPanel2);
            this.utcProperties.Controls.Add(this.tcpBPMNProperties);
            this.utcProperties.Controls.Add(this.tcpCustomProperties);
            resources.ApplyResources(this.utcProperties, "utcProperties");
            this.utcProperties.Name = "utcProperties";
            this.utcProperties.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.utcProperties.SelectedTabIndex = 0;
            this.utcProperties.Style = DevComponents.DotNetBar.eTabStripStyle.Metro;
            this.utcProperties.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.utcProperties.Tabs.Add(this.timGeneral);
            this.utcProperties.Tabs.Add(this.tiCustomProperties);
            this.utcProperties.Tabs.Add(this.tiBPMNProperties);
            this.utcProperties.Tabs.Add(this.tiAction);
            this.utcProperties.SelectedTabChanged += new DevComponents.DotNetBar.TabStrip.SelectedTabChangedEventHandler(this.utcProperties_SelectedTabChanged);
            // tcpBasic
            resources.ApplyResources(this.tcpBasic, "tcpBasic");
            this.tcpBasic.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.tcpBasic.Controls.Add(this.panelEx);
            this.tcpBasic.Name = "tcpBasic";
            this.tcpBasic.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.tcpBasic.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tcpBasic.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(157)))), ((int)(((byte)(189)))));
            this.tcpBasic.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tcpBasic.Style.GradientAngle = 90;
            this.tcpBasic.TabItem = this.timGeneral;
            // panelEx
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.panelEx.Controls.Add(this.basicProperties1);
            this.panelEx.MinimumSize = new System.Drawing.Size(350, 0);
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panelEx_Scroll);
            // basicProperties1
            this.basicProperties1.DescriptionProperty = "<p>&nbsp;</p>";
            resources.ApplyResources(this.basicProperties1, "basicProperties1");
            this.basicProperties1.Name = "basicProperties1";
            this.basicProperties1.NameProperty = "";
            // timGeneral
            this.timGeneral.AttachedControl = this.tcpBasic;
            this.timGeneral.Name = "timGeneral";
            resources.ApplyResources(this.timGeneral, "timGeneral");
            // tabControlPanel2
            this.tabControlPanel2.Controls.Add(this.panelExAction);
            resources.ApplyResources(this.tabControlPanel2, "tabControlPanel2");
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.tabControlPanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(157)))), ((int)(((byte)(189)))));
            this.tabControlPanel2.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel2.Style.GradientAngle = 90;
            this.tabControlPanel2.TabItem = this.tiAction;
            // panelExAction
            this.panelExAction.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExAction.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExAction.Controls.Add(this.actionEditor);
            resources.ApplyResources(this.panelExAction, "panelExAction");
            this.panelExAction.Name = "panelExAction";
            this.panelExAction.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExAction.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelExAction.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelExAction.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExAction.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExAction.Style.GradientAngle = 90;
            // actionEditor
            resources.ApplyResources(this.actionEditor, "actionEditor");
            this.actionEditor.Name = "actionEditor";
            // tiAction
            this.tiAction.AttachedControl = this.tabControlPanel2;
            this.tiAction.Name = "tiAction";
            resources.ApplyResources(this.tiAction, "tiAction");
            // tcpBPMNProperties
            this.tcpBPMNProperties.Controls.Add(this.panelExBPMNProperties);
            resources.ApplyResources(this.tcpBPMNProperties, "tcpBPMNProperties");
            this.tcpBPMNProperties.Name = "tcpBPMNProperties";
            this.tcpBPMNProperties.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.tcpBPMNProperties.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tcpBPMNProperties.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(157)))), ((int)(((byte)(189)))));
            this.tcpBPMNProperties.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tcpBPMNProperties.Style.GradientAngle = 90;
            this.tcpBPMNProperties.TabItem = this.tiBPMNProperties;
            // panelExBPMNProperties
            this.panelExBPMNProperties.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExBPMNProperties.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            resources.ApplyResources(this.panelExBPMNProperties, "panelExBPMNProperties");
            this.panelExBPMNProperties.Name = "panelExBPMNProperties";
            this.panelExBPMNProperties.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelExBPMNProperties.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelExBPMNProperties.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExBPMNProperties.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExBPMNProperties.Style.GradientAngle = 90;
            this.panelExBPMNProperties.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelExBPMNProperties_ControlAdded);
            // tiBPMNProperties
            this.tiBPMNProperties.AttachedControl = this.tcpBPMNProperties;
            this.tiBPMNProperties.Name = "tiBPMNProperties";
            resources.ApplyResources(this.tiBPMNProperties, "tiBPMNProperties");
            // tcpCustomProperties
            resources.ApplyResources(this.tcpCustomProperties, "tcpCustomProperties");
            this.tcpCustomProperties.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.tcpCustomProperties.Name = "tcpCustomProperties";
            this.tcpCustomProperties.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.tcpCustomProperties.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tcpCustomProperties.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(157)))), ((int)(((byte)(189)))));
            this.tcpCustomProperties.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tcpCustomProperties.Style.GradientAngle = 90;
            this.tcpCustomProperties.TabItem = this.tiCustomProperties;
            // tiCustomProperties
            this.tiCustomProperties.AttachedControl = this.tcpCustomProperties;
            this.tiCustomProperties.Name = "tiCustomProperties";
            resources.ApplyResources(this.tiCustomProperties, "tiCustomProperties");
            // ugbPrireNorProperties
            resources.ApplyResources(this.ugbPrireNorProperties, "ugbPrireNorProperties");
            this.ugbPrireNorProperties.Name = "ugbPrireNorProperties";
            this.ugbPrireNorProperties.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
            // ultraFlowLayoutManager1
            this.ultraFlowLayoutManager1.ContainerControl = this.panelEx;
            this.ultraFlowLayoutManager1.HorizontalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Center;
            this.ultraFlowLayoutManager1.HorizontalGap = 0;
            this.ultraFlowLayoutManager1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ultraFlowLayoutManager1.VerticalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Center;
            this.ultraFlowLayoutManager1.VerticalGap = 0;
            this.ultraFlowLayoutManager1.WrapItems = false;
            // ultraFlowLayoutManager2
            this.ultraFlowLayoutManager2.ContainerControl = this.panelExBPMNProperties;
            this.ultraFlowLayoutManager2.HorizontalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Center;
            this.ultraFlowLayoutManager2.VerticalGap = 2;
            // ElementProperties
            this.Controls.Add(this.utcProperties);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "ElementProperties";
            ((System.ComponentModel.ISupportInitialize)(this.utcProperties)).EndInit();
            this.utcProperties.ResumeLayout(false);
            this.tcpBasic.ResumeLayout(false);
            this.panelEx.ResumeLayout(false);
            this.tabControlPanel2.ResumeLayout(false);
            this.panelExAction.ResumeLayout(false);
            this.tcpBPMNProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbPrireNorProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
        /// <summary>
        /// Hosts the fixed tabs and the dynamic tabs that SetControls adds and ClearControls
        /// removes.
        /// </summary>
        protected DevComponents.DotNetBar.TabControl utcProperties;
        private DevComponents.DotNetBar.TabControlPanel tcpBasic;
        private DevComponents.DotNetBar.TabItem timGeneral;
        private DevComponents.DotNetBar.TabControlPanel tcpCustomProperties;
        private DevComponents.DotNetBar.TabItem tiCustomProperties;
        /// <summary>
        /// Holds the simple property rows. basicProperties1 stays at child index 0, which
        /// ClearControls and UpdateGeneralProperties rely on.
        /// </summary>
        public DevComponents.DotNetBar.PanelEx panelEx;
        protected UltraFlowLayoutManager ultraFlowLayoutManager1;
        private DevComponents.DotNetBar.TabControlPanel tcpBPMNProperties;
        protected DevComponents.DotNetBar.TabItem tiBPMNProperties;
        /// <summary>
        /// Holds the expandable BPMN groups; its ControlAdded handler sets the width of each new
        /// child.
        /// </summary>
        private DevComponents.DotNetBar.PanelEx panelExBPMNProperties;
        private UltraFlowLayoutManager ultraFlowLayoutManager2;
        /// <summary>
        /// Name and description editor, shared by all element types and never removed.
        /// </summary>
        private BasicProperties basicProperties1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel2;
        private DevComponents.DotNetBar.TabItem tiAction;
        private DevComponents.DotNetBar.PanelEx panelExAction;
        /// <summary>
        /// Edits a clone of the element's presentation action; UpdateAction stores the result.
        /// </summary>
        protected ActionEditor actionEditor;
        private UltraGroupBox ugbPrireNorProperties;
    }
}
