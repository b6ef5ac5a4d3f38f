/*
 * Edits the parameter sets of one diagram element. SetModel stores the element, its
 * ElementParameters and a DiagramContext, then rebuilds a panel with one collapsible group for
 * each parameter kind that the context allows for that element. Each kind has an editor that is
 * created on first use, kept across SetModel calls, and moved into a new group box on every
 * rebuild. A group starts expanded only when the model already holds a value of that kind.
 * GetElementParameters writes the editors' values back into the same ElementParameters object
 * before returning it, and returns null if SetModel was never called.
 */
#region Using Directives
using System.Collections.Generic;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;
using PrireNor.PM.Resources.PAF;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Property.BPMNProperties;
#endregion

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public class ElementParametersControl : UserControl
    {
        #region Fields
        /// <summary>
        /// Element whose parameters are edited; passed to the context's IsValid checks and to the
        /// control editor.
        /// </summary>
        private GraphicalElementBase _element;
        /// <summary>
        /// Model object the editors read from; UpdateModel writes back into it in place.
        /// </summary>
        private ElementParameters _elementParameters;
        /// <summary>
        /// Decides through IsValid which parameter kinds apply to _element; it must be set before
        /// UpdateView or CanAddParameter run.
        /// </summary>
        private DiagramContext _context;
        /// <summary>
        /// Editor fields stay null until their Add method first runs, and then the same instance is
        /// reused for later models.
        /// </summary>
        private ControlParametersControl _controlParametersEditor;
        private CostParametersControl _costParametersEditor;
        private PriorityParametersControl _priorityParametersEditor;
        private PropertyParametersListControl _propertyParametersEditor;
        private TimeParametersControls _timeParametersEditor;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx _panMain;
        private DevComponents.DotNetBar.PanelEx _panParameters;
        #endregion

        #region Constructor
        public ElementParametersControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Resets the contents of every editor created so far, but leaves the group boxes in the
        /// panel.
        /// </summary>
        public void Clean()
        {
            CleanControls();
        }

        /// <summary>
        /// The returned instance is the one given to SetModel, updated from the editors currently
        /// shown; kinds with no shown editor keep their earlier values.
        /// </summary>
        public ElementParameters GetElementParameters()
        {
            UpdateModel();
            return _elementParameters;
        }

        /// <summary>
        /// The old groups are torn down and new ones are built, so editors from a previous model
        /// are cleared before they get the new data.
        /// </summary>
        public void SetModel(GraphicalElementBase element, ElementParameters elementParameters, DiagramContext context)
        {
            _element = element;
            _elementParameters = elementParameters;
            _context = context;
            CleanControls();
            UpdateView();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Covers only Control, Cost, Priority and Time; any other kind, such as Property or
        /// Resource, falls through and adds nothing.
        /// </summary>
        private void AddElementParameterEditor(ElementParameterType elementParameterType)
        {
            switch (elementParameterType)
            {
                case ElementParameterType.Control:
                    AddControlParametersEditor();
                    break;
                case ElementParameterType.Cost:
                    AddCostParametersEditor();
                    break;
                case ElementParameterType.Priority:
                    AddPriorityParametersEditor();
                    break;
                case ElementParameterType.Time:
                    AddTimeParametersEditor();
                    break;
            }
        }

        private void AddControlParametersEditor()
        {
            // The name is set once at creation, because ExistControlInPanel finds the editor by
            // this name.
            if (_controlParametersEditor == null)
            {
                _controlParametersEditor = new ControlParametersControl();
                _controlParametersEditor.Name = ParameterFields.ElementParameterType_Control;
            }
            _controlParametersEditor.SetModel(_element, _elementParameters.ControlParameters);
            // The group is expanded only when the control parameters hold at least one value.
            ShowParameterControl(_controlParametersEditor, ParameterFields.ElementParameterType_Control, ContainsControlParameterValue());
        }

        private void AddCostParametersEditor()
        {
            if (_costParametersEditor == null)
            {
                _costParametersEditor = new CostParametersControl();
                _costParametersEditor.Name = ParameterFields.ElementParameterType_Cost;
            }
            _costParametersEditor.SetCostParameters(_elementParameters.CostParameters);
            ShowParameterControl(_costParametersEditor, ParameterFields.ElementParameterType_Cost, ContainsCostParameterValue());
        }

        private void AddPriorityParametersEditor()
        {
            if (_priorityParametersEditor == null)
            {
                _priorityParametersEditor = new PriorityParametersControl();
                _priorityParametersEditor.Name = ParameterFields.ElementParameterType_Priority;
            }
            _priorityParametersEditor.SetPriorityParameters(_elementParameters.PriorityParameters);
            ShowParameterControl(_priorityParametersEditor, ParameterFields.ElementParameterType_Priority, ContainsPriorityParameterValue());
        }

        private void AddPropertyParametersEditor()
        {
            if (_propertyParametersEditor == null)
            {
                _propertyParametersEditor = new PropertyParametersListControl();
                _propertyParametersEditor.Name = ParameterFields.ElementParameterType_Property;
            }
            // Starts expanded and collapses when the instance list is missing or empty.
            bool expanded = true;
            if (_elementParameters.InstanceParameters == null)
            {
                // A null list is replaced in the model itself, so the editor always gets a
                // non-null list to work on.
                _elementParameters.InstanceParameters = new List<InstanceParameters>();
                expanded = false;
            }
            if (_elementParameters.InstanceParameters.Count == 0)
            {
                expanded = false;
            }
            _propertyParametersEditor.SetInstanceParameters(_elementParameters.InstanceParameters);
            ShowParameterControl(_propertyParametersEditor, ParameterFields.ElementParameterType_Property, expanded);
        }

        private void AddTimeParametersEditor()
        {
            if (_timeParametersEditor == null)
            {
                _timeParametersEditor = new TimeParametersControls();
                _timeParametersEditor.Name = ParameterFields.ElementParameterType_Time;
            }
            _timeParametersEditor.SetTimeParameters(_elementParameters.TimeParameters);
            ShowParameterControl(_timeParametersEditor, ParameterFields.ElementParameterType_Time, ContainsTimeParameterValue());
        }

        /// <summary>
        /// True when at least one of the five kinds, Resource included, is still null in the model
        /// and the context allows it for the element. For example, if TimeParameters is null and
        /// Time is valid, the result is true whatever the other kinds are.
        /// </summary>
        private bool CanAddParameter()
        {
            return (_elementParameters.TimeParameters == null && _context.IsValid(ElementParameterType.Time, _element)) ||
                (_elementParameters.ControlParameters == null && _context.IsValid(ElementParameterType.Control, _element)) ||
                (_elementParameters.ResourceParameters == null && _context.IsValid(ElementParameterType.Resource, _element)) ||
                (_elementParameters.CostParameters == null && _context.IsValid(ElementParameterType.Cost, _element)) ||
                (_elementParameters.PriorityParameters == null && _context.IsValid(ElementParameterType.Priority, _element));
        }

        private void CleanControls()
        {
            // Editors that were never created are skipped, so this is safe before the first
            // SetModel.
            if (_controlParametersEditor != null) _controlParametersEditor.Clean();
            if (_costParametersEditor != null) _costParametersEditor.Clean();
            if (_priorityParametersEditor != null) _priorityParametersEditor.Clean();
            if (_propertyParametersEditor != null) _propertyParametersEditor.Clean();
            if (_timeParametersEditor != null) _timeParametersEditor.Clean();
        }

        /// <summary>
        /// Both the group and its editor dock to the top, so groups stack vertically and each
        /// editor fills its group's width.
        /// </summary>
        private ExpandableGroupBox CreateExpandableGroup(Control control)
        {
            ExpandableGroupBox expandableGroup = new ExpandableGroupBox();
            expandableGroup.Dock = DockStyle.Top;
            expandableGroup.expandablePanel.Controls.Add(control);
            control.Dock = DockStyle.Top;
            return expandableGroup;
        }

        private bool ExistControlInPanel(Control control)
        {
            // The search covers all nested controls, because editors sit inside group boxes and
            // not directly in the panel.
            Control[] found = _panParameters.Controls.Find(control.Name, true);
            // Counts as present only with exactly one match; zero matches, or two controls sharing
            // the name, give false.
            if (found != null && found.Length == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces any existing time parameters with a new set in which all seven time values are
        /// non-null Parameter objects. After this, ContainsTimeParameterValue returns true even
        /// though nothing has been entered.
        /// </summary>
        private void InitializeTimeParameters()
        {
            _elementParameters.TimeParameters = new TimeParameters();
            _elementParameters.TimeParameters.TransferTime = new Parameter();
            _elementParameters.TimeParameters.QueueTime = new Parameter();
            _elementParameters.TimeParameters.ProcessingTime = new Parameter();
            _elementParameters.TimeParameters.ReworkTime = new Parameter();
            _elementParameters.TimeParameters.SetUpTime = new Parameter();
            _elementParameters.TimeParameters.ValidationTime = new Parameter();
            _elementParameters.TimeParameters.WaitTime = new Parameter();
        }

        private void ReorderControls()
        {
            // The index goes up only for editors found in the panel. For example, with no cost
            // editor present, property gets 0, priority 1 and control 2. The time editor is not
            // reordered.
            int index = 0;
            ReorderControl(_propertyParametersEditor, ref index);
            ReorderControl(_priorityParametersEditor, ref index);
            ReorderControl(_costParametersEditor, ref index);
            ReorderControl(_controlParametersEditor, ref index);
        }

        private void ReorderControl(Control control, ref int index)
        {
            if (control != null && ExistControlInPanel(control))
            {
                _panParameters.Controls.SetChildIndex(control, index);
                index++;
            }
        }

        /// <summary>
        /// A new group box is built on every call, and adding the editor to it takes the editor out
        /// of any earlier parent.
        /// </summary>
        private void ShowParameterControl(Control control, string title, bool expand)
        {
            _panParameters.SuspendLayout();

            ExpandableGroupBox expandableGroup = CreateExpandableGroup(control);
            expandableGroup.GroupText = title;
            // The group is added only when no control with the editor's name is already found in
            // the panel. This stops a second group for the same kind.
            if (!ExistControlInPanel(control))
            {
                _panParameters.Controls.Add(expandableGroup);
                // Each group that is added is moved to child index 0, which sets its docking
                // position relative to the groups added before it.
                _panParameters.Controls.SetChildIndex(expandableGroup, 0);
            }
            expandableGroup.Expanded = expand;

            _panParameters.ResumeLayout();
            _panParameters.Refresh();
        }

        private void UpdateModel()
        {
            // Before SetModel there is no model, so nothing is written.
            if (_elementParameters == null) return;
            // Only editors present in the panel are read back; a kind the context did not allow
            // leaves its model value untouched.
            if (_timeParametersEditor != null && ExistControlInPanel(_timeParametersEditor))
            {
                _elementParameters.TimeParameters = _timeParametersEditor.GetTimeParameters();
            }
            if (_controlParametersEditor != null && ExistControlInPanel(_controlParametersEditor))
            {
                _elementParameters.ControlParameters = _controlParametersEditor.GetControlParameters();
            }
            if (_costParametersEditor != null && ExistControlInPanel(_costParametersEditor))
            {
                _elementParameters.CostParameters = _costParametersEditor.GetCostParameters();
            }
            if (_priorityParametersEditor != null && ExistControlInPanel(_priorityParametersEditor))
            {
                _elementParameters.PriorityParameters = _priorityParametersEditor.GetPriorityParameters();
            }
            if (_propertyParametersEditor != null && ExistControlInPanel(_propertyParametersEditor))
            {
                _elementParameters.InstanceParameters = _propertyParametersEditor.GetInstanceParameters();
            }
        }

        private void UpdateView()
        {
            _panParameters.SuspendLayout();
            // The old groups are removed before any editor is added again, so ExistControlInPanel
            // finds nothing and each allowed kind gets a new group.
            ClearAndDisposeGroups();
            CleanControls();

            // The editors are added in the order Time, Control, Cost, Priority, Property.
            if (_context.IsValid(ElementParameterType.Time, _element))
            {
                AddTimeParametersEditor();
            }
            if (_context.IsValid(ElementParameterType.Control, _element))
            {
                AddControlParametersEditor();
            }
            if (_context.IsValid(ElementParameterType.Cost, _element))
            {
                AddCostParametersEditor();
            }
            if (_context.IsValid(ElementParameterType.Priority, _element))
            {
                AddPriorityParametersEditor();
            }
            if (_context.IsValid(ElementParameterType.Property, _element))
            {
                AddPropertyParametersEditor();
            }
            _panParameters.ResumeLayout();
        }

        private void ClearAndDisposeGroups()
        {
            // Each editor is taken out of its group box first, so disposing the groups below does
            // not dispose the editors, which are reused.
            Control[] editors = { _controlParametersEditor, _costParametersEditor, _priorityParametersEditor, _propertyParametersEditor, _timeParametersEditor };
            foreach (Control editor in editors)
            {
                if (editor != null && editor.Parent != null) editor.Parent.Controls.Remove(editor);
            }
            List<Control> groups = new List<Control>();
            // The groups are copied to a list before Clear, because Clear empties the collection
            // that would otherwise be used to find them for disposal.
            foreach (Control group in _panParameters.Controls) groups.Add(group);
            _panParameters.Controls.Clear();
            foreach (Control group in groups) group.Dispose();
        }

        private bool ContainsControlParameterValue()
        {
            if (_elementParameters.ControlParameters == null) return false;
            // The control parameters count as having a value if any one of the three fields is
            // non-null.
            if (_elementParameters.ControlParameters.InterTriggerTimer == null && _elementParameters.ControlParameters.MaxTriggerCount == null && _elementParameters.ControlParameters.Probability == null)
            {
                return false;
            }
            return true;
        }

        private bool ContainsCostParameterValue()
        {
            if (_elementParameters.CostParameters == null) return false;
            // For example, FixedCost null with UnitCost set counts as a value, and the cost group
            // opens expanded.
            if (_elementParameters.CostParameters.FixedCost == null && _elementParameters.CostParameters.UnitCost == null)
            {
                return false;
            }
            return true;
        }

        private bool ContainsPriorityParameterValue()
        {
            if (_elementParameters.PriorityParameters == null) return false;
            if (_elementParameters.PriorityParameters.Interruptible == null && _elementParameters.PriorityParameters.Priority == null)
            {
                return false;
            }
            return true;
        }

        private bool ContainsTimeParameterValue()
        {
            if (_elementParameters.TimeParameters == null) return false;
            // The time parameters count as empty only when all seven time fields are null.
            if (_elementParameters.TimeParameters.ProcessingTime == null &&
                _elementParameters.TimeParameters.QueueTime == null &&
                _elementParameters.TimeParameters.ReworkTime == null &&
                _elementParameters.TimeParameters.SetUpTime == null &&
                _elementParameters.TimeParameters.TransferTime == null &&
                _elementParameters.TimeParameters.ValidationTime == null &&
                _elementParameters.TimeParameters.WaitTime == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Component Designer
        /// <summary>
        /// The components container is disposed only on an explicit Dispose, and then the base
        /// control's own disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, size and similar values come from the resource file, applied under each
        /// control's resource key.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementParametersControl));
            _panMain = new DevComponents.DotNetBar.PanelEx();
            _panParameters = new DevComponents.DotNetBar.PanelEx();
            _panMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panMain
            // 
            _panMain.CanvasColor = System.Drawing.SystemColors.Control;
            _panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            _panMain.Controls.Add(_panParameters);
            resources.ApplyResources(_panMain, "_panMain");
            _panMain.Name = "_panMain";
            _panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            _panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            _panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            _panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            _panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            _panMain.Style.GradientAngle = 90;
            // 
            // _panParameters
            // 
            resources.ApplyResources(_panParameters, "_panParameters");
            _panParameters.CanvasColor = System.Drawing.SystemColors.Control;
            _panParameters.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            _panParameters.Name = "_panParameters";
            _panParameters.Style.Alignment = System.Drawing.StringAlignment.Center;
            _panParameters.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            _panParameters.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            _panParameters.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            _panParameters.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            // 
            // ElementParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_panMain);
            this.Name = "ElementParametersControl";
            _panMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
