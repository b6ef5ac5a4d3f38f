/*
 * A WinForms user control that shows and edits a Scenario: its name, description, author and
 * version, plus its start date, duration, base time unit, base currency, replication count and
 * seed. SetModel clears the form, keeps a reference to the given scenario and copies its values
 * into the editors. GetModel and UpdateModel write the editor values back into that same object,
 * creating the Scenario and its ScenarioParameters when they are absent. The constructor fills
 * both unit combos and then clears the form. Optional numbers travel with Specified flags, which
 * UpdateModel sets true only when the matching editor holds text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.CustomProperties;
using DevComponents.DotNetBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Control for show and edit scenario
    /// </summary>
    public class ScenarioParametersControl : System.Windows.Forms.UserControl
    {

        #region Constants

        /// <summary>
        /// Constant of United States dollar
        /// </summary>
        private const String USD = "USD";
        
        /// <summary>
        /// Constant of Euro
        /// </summary>
        private const String EUR = "EUR";

        /// <summary>
        /// Constant of Pound Sterling
        /// </summary>
        private const String GBP = "GBP";

        #endregion

        #region UI components

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Panel parameters
        /// </summary>
        private PanelEx pnlParameters;

        /// <summary>
        /// Date property used to edit start parameter
        /// </summary>
        private DateProperty _startEditor;

        /// <summary>
        /// Lab start
        /// </summary>
        private LabelX _labStart;

        /// <summary>
        /// Lab duration
        /// </summary>
        private LabelX _labDuration;

        /// <summary>
        /// Duration parameter editor
        /// </summary>
        private DurationParametersControl _durationEditor;

        /// <summary>
        /// Lab replication
        /// </summary>
        private LabelX _labReplication;

        /// <summary>
        /// Replication editor
        /// </summary>
        private UltraNumericEditor _replicationEditor;

        /// <summary>
        /// Seed editor
        /// </summary>
        private UltraNumericEditor _seedEditor;

        /// <summary>
        /// Lab seed
        /// </summary>
        private LabelX _labSeed;

        /// <summary>
        /// Lab base time unit
        /// </summary>
        private LabelX _labBaseTimeUnit;

        /// <summary>
        /// Combo editor to base time unit
        /// </summary>
        private UltraComboEditor _baseUnitCombo;

        /// <summary>
        /// Lab base currency unit
        /// </summary>
        private LabelX _labBaseCurrencyUnit;

        /// <summary>
        /// Combo editor to base currency unit
        /// </summary>
        private UltraComboEditor _baseCurrencyUnitCombo;

        /// <summary>
        /// Name editor
        /// </summary>
        private UltraTextEditor _txbName;

        /// <summary>
        /// Lab name
        /// </summary>
        private LabelX _labName;

        /// <summary>
        /// Description editor
        /// </summary>
        private UltraTextEditor _txbDescription;

        /// <summary>
        /// Lab description
        /// </summary>
        private LabelX _labDescription;

        /// <summary>
        /// Version editor
        /// </summary>
        private UltraTextEditor _txbVersion;

        /// <summary>
        /// Lab version
        /// </summary>
        private LabelX _labVersion;

        /// <summary>
        /// Author editor
        /// </summary>
        private UltraTextEditor _txbAuthor;

        /// <summary>
        /// Lab author
        /// </summary>
        private LabelX _labAuthor;

        /// <summary>
        /// Scenario
        /// </summary>
        private Prirenor.PM.BusinessEntities.PAF.Scenario _scenario;

        #endregion

        /// <summary>
        /// Clean resources
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are disposed only on an explicit Dispose call, not when called from
            // a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScenarioParametersControl));
            this.pnlParameters = new DevComponents.DotNetBar.PanelEx();
            this._txbVersion = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._labVersion = new DevComponents.DotNetBar.LabelX();
            this._txbAuthor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._labAuthor = new DevComponents.DotNetBar.LabelX();
            this._txbDescription = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._labDescription = new DevComponents.DotNetBar.LabelX();
            this._txbName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._labName = new DevComponents.DotNetBar.LabelX();
            this._baseCurrencyUnitCombo = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._labBaseCurrencyUnit = new DevComponents.DotNetBar.LabelX();
            this._baseUnitCombo = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._labBaseTimeUnit = new DevComponents.DotNetBar.LabelX();
            this._seedEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._labSeed = new DevComponents.DotNetBar.LabelX();
            this._replicationEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._labReplication = new DevComponents.DotNetBar.LabelX();
            this._durationEditor = new PrireNor.PM.UI.Controls.Property.PAF.DurationParametersControl();
            this._labDuration = new DevComponents.DotNetBar.LabelX();
            this._labStart = new DevComponents.DotNetBar.LabelX();
            this._startEditor = new PrireNor.PM.UI.Controls.CustomProperties.DateProperty();
            this.pnlParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txbVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbAuthor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseCurrencyUnitCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseUnitCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._seedEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._replicationEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlParameters
            // 
            this.pnlParameters.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlParameters.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlParameters.Controls.Add(this._txbVersion);
            this.pnlParameters.Controls.Add(this._labVersion);
            this.pnlParameters.Controls.Add(this._txbAuthor);
            this.pnlParameters.Controls.Add(this._labAuthor);
            this.pnlParameters.Controls.Add(this._txbDescription);
            this.pnlParameters.Controls.Add(this._labDescription);
            this.pnlParameters.Controls.Add(this._txbName);
            this.pnlParameters.Controls.Add(this._labName);
            this.pnlParameters.Controls.Add(this._baseCurrencyUnitCombo);
            this.pnlParameters.Controls.Add(this._labBaseCurrencyUnit);
            this.pnlParameters.Controls.Add(this._baseUnitCombo);
            this.pnlParameters.Controls.Add(this._labBaseTimeUnit);
            this.pnlParameters.Controls.Add(this._seedEditor);
            this.pnlParameters.Controls.Add(this._labSeed);
            this.pnlParameters.Controls.Add(this._replicationEditor);
            this.pnlParameters.Controls.Add(this._labReplication);
            this.pnlParameters.Controls.Add(this._durationEditor);
            this.pnlParameters.Controls.Add(this._labDuration);
            this.pnlParameters.Controls.Add(this._labStart);
            this.pnlParameters.Controls.Add(this._startEditor);
            resources.ApplyResources(this.pnlParameters, "pnlParameters");
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlParameters.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlParameters.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlParameters.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlParameters.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlParameters.Style.GradientAngle = 90;
            // 
            // _txbVersion
            // 
            resources.ApplyResources(this._txbVersion, "_txbVersion");
            this._txbVersion.Name = "_txbVersion";
            // 
            // _labVersion
            // 
            this._labVersion.BackgroundStyle.Class = "";
            this._labVersion.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labVersion, "_labVersion");
            this._labVersion.Name = "_labVersion";
            this._labVersion.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _txbAuthor
            // 
            resources.ApplyResources(this._txbAuthor, "_txbAuthor");
            this._txbAuthor.Name = "_txbAuthor";
            // 
            // _labAuthor
            // 
            this._labAuthor.BackgroundStyle.Class = "";
            this._labAuthor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labAuthor, "_labAuthor");
            this._labAuthor.Name = "_labAuthor";
            this._labAuthor.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _txbDescription
            // 
            resources.ApplyResources(this._txbDescription, "_txbDescription");
            this._txbDescription.Name = "_txbDescription";
            // 
            // _labDescription
            // 
            this._labDescription.BackgroundStyle.Class = "";
            this._labDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labDescription, "_labDescription");
            this._labDescription.Name = "_labDescription";
            this._labDescription.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _txbName
            // 
            resources.ApplyResources(this._txbName, "_txbName");
            this._txbName.Name = "_txbName";
            // 
            // _labName
            // 
            this._labName.BackgroundStyle.Class = "";
            this._labName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labName, "_labName");
            this._labName.Name = "_labName";
            this._labName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _baseCurrencyUnitCombo
            // 
            resources.ApplyResources(this._baseCurrencyUnitCombo, "_baseCurrencyUnitCombo");
            this._baseCurrencyUnitCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this._baseCurrencyUnitCombo.Name = "_baseCurrencyUnitCombo";
            // 
            // _labBaseCurrencyUnit
            // 
            this._labBaseCurrencyUnit.BackgroundStyle.Class = "";
            this._labBaseCurrencyUnit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labBaseCurrencyUnit, "_labBaseCurrencyUnit");
            this._labBaseCurrencyUnit.Name = "_labBaseCurrencyUnit";
            this._labBaseCurrencyUnit.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _baseUnitCombo
            // 
            resources.ApplyResources(this._baseUnitCombo, "_baseUnitCombo");
            this._baseUnitCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this._baseUnitCombo.Name = "_baseUnitCombo";
            // 
            // _labBaseTimeUnit
            // 
            this._labBaseTimeUnit.BackgroundStyle.Class = "";
            this._labBaseTimeUnit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labBaseTimeUnit, "_labBaseTimeUnit");
            this._labBaseTimeUnit.Name = "_labBaseTimeUnit";
            this._labBaseTimeUnit.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _seedEditor
            // 
            resources.ApplyResources(this._seedEditor, "_seedEditor");
            this._seedEditor.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this._seedEditor.MaskInput = "nnnnnnnnn";
            this._seedEditor.MinValue = 0;
            this._seedEditor.Name = "_seedEditor";
            this._seedEditor.Nullable = true;
            this._seedEditor.PromptChar = ' ';
            // 
            // _labSeed
            // 
            this._labSeed.BackgroundStyle.Class = "";
            this._labSeed.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labSeed, "_labSeed");
            this._labSeed.Name = "_labSeed";
            this._labSeed.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _replicationEditor
            // 
            this._replicationEditor.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            resources.ApplyResources(this._replicationEditor, "_replicationEditor");
            this._replicationEditor.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this._replicationEditor.MaskInput = "nnnnnnnnn";
            this._replicationEditor.MinValue = 0;
            this._replicationEditor.Name = "_replicationEditor";
            this._replicationEditor.Nullable = true;
            this._replicationEditor.PromptChar = ' ';
            // 
            // _labReplication
            // 
            this._labReplication.BackgroundStyle.Class = "";
            this._labReplication.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labReplication, "_labReplication");
            this._labReplication.Name = "_labReplication";
            this._labReplication.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _durationEditor
            // 
            resources.ApplyResources(this._durationEditor, "_durationEditor");
            this._durationEditor.BackColor = System.Drawing.Color.Transparent;
            this._durationEditor.Name = "_durationEditor";
            // 
            // _labDuration
            // 
            this._labDuration.BackgroundStyle.Class = "";
            this._labDuration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labDuration, "_labDuration");
            this._labDuration.Name = "_labDuration";
            this._labDuration.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _labStart
            // 
            this._labStart.BackgroundStyle.Class = "";
            this._labStart.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labStart, "_labStart");
            this._labStart.Name = "_labStart";
            this._labStart.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _startEditor
            // 
            this._startEditor.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this._startEditor.BackColor = System.Drawing.Color.Transparent;
            this._startEditor.Cursor = System.Windows.Forms.Cursors.Default;
            this._startEditor.DateTime = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            resources.ApplyResources(this._startEditor, "_startEditor");
            this._startEditor.MinimumSize = new System.Drawing.Size(0, 21);
            this._startEditor.Name = "_startEditor";
            // 
            // ScenarioParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlParameters);
            this.MinimumSize = new System.Drawing.Size(0, 307);
            this.Name = "ScenarioParametersControl";
            this.pnlParameters.ResumeLayout(false);
            this.pnlParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txbVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbAuthor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseCurrencyUnitCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseUnitCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._seedEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._replicationEditor)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public ScenarioParametersControl()
        {
            // This must run first, because the unit initializers and Clean use the editors it
            // creates.
            InitializeComponent();

            // Each initializer selects a default item: index 2 here, and the first currency there.
            // Clean then sets both selections to null, so a new control starts with no unit
            // chosen.
            InitializeTimeUnits();
            InitializeCurrencyUnits();
            
            Clean();
        }

        /// <summary>
        /// Clean parameters
        /// </summary>
        public void Clean()
        {
            // Dropping the reference means a later UpdateModel without SetModel builds a new
            // Scenario instead of changing the previous one.
            _scenario = null;
            _txbName.Text = string.Empty;
            _txbDescription.Text = string.Empty;
            _txbAuthor.Text = string.Empty;
            _txbVersion.Text = string.Empty;
            // UpdateStartParameter reads empty start text as no start and sets Start to null.
            _startEditor.Text = string.Empty;

            _durationEditor.Clean();

            // Both numeric editors are nullable and are reset to their null display.
            _replicationEditor.Text = _replicationEditor.NullText;
            _seedEditor.Text = _seedEditor.NullText;

            // With no selection, UpdateModel writes a null BaseCurrencyUnit and sets
            // BaseTimeUnitSpecified to false.
            _baseUnitCombo.SelectedItem = null;
            _baseCurrencyUnitCombo.SelectedItem = null;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Gets the scenario with form parameters updated
        /// </summary>
        public Scenario GetModel()
        {
            // The result is never null: when no scenario was set, UpdateModel creates one.
            UpdateModel();

            return _scenario;
        }

        /// <summary>
        /// Set an scenario to edit
        /// </summary>
        public void SetModel(Scenario scenario)
        {
            // Clean has to come before the assignment, because it nulls _scenario. It also resets
            // editors that ShowModel leaves alone, such as unspecified values, so nothing from a
            // previous scenario stays on screen.
            Clean();

            _scenario = scenario;
            ShowModel();
        }

        /// <summary>
        /// Refresh parameters
        /// </summary>
        private void ShowModel()
        {
            // A null scenario leaves the form as Clean left it.
            if (_scenario == null)
                return;

            _txbName.Text = _scenario.Name;
            _txbDescription.Text = _scenario.Description;
            _txbAuthor.Text = _scenario.Author;
            _txbVersion.Text = _scenario.Version;

            // Without ScenarioParameters, only the four text fields are filled.
            if (_scenario.ScenarioParameters == null)
                return;

            // Layout is suspended while several editors change at once.
            this.SuspendLayout();
            ShowStartParameter();
            ShowDurationParameter();
            ShowBaseCurrencyUnit();
            ShowBaseTimeUnit();

            // An unspecified replication or seed keeps the null display that Clean set.
            if (_scenario.ScenarioParameters.ReplicationSpecified)
                _replicationEditor.Text = _scenario.ScenarioParameters.Replication.ToString();

            if (_scenario.ScenarioParameters.SeedSpecified)
                _seedEditor.Text = _scenario.ScenarioParameters.Seed.ToString();
            this.ResumeLayout();

        }

        /// <summary>
        /// Update model with value of parameters
        /// </summary>
        public void UpdateModel()
        {
            // GetModel relies on this step to return a usable object even when no scenario was
            // ever set.
            if (_scenario == null)
            {
                _scenario = new Scenario();
            }

            _scenario.Name = _txbName.Text;
            _scenario.Description = _txbDescription.Text;
            _scenario.Author = _txbAuthor.Text;
            _scenario.Version = _txbVersion.Text;

            // The Update helpers below dereference ScenarioParameters, so it must exist first.
            if (_scenario.ScenarioParameters == null)
            {
                _scenario.ScenarioParameters = new ScenarioParameters();
            }

            UpdateStartParameter();
            UpdateDurationParameter();

            // The stored value is the item's data value, which is the id attribute read from the
            // currency XML, not the display text.
            if (_baseCurrencyUnitCombo.SelectedItem != null)
            {
                _scenario.ScenarioParameters.BaseCurrencyUnit = _baseCurrencyUnitCombo.SelectedItem.DataValue.ToString();
            }
            else
            {
                _scenario.ScenarioParameters.BaseCurrencyUnit = null;                
            }

            if (_baseUnitCombo.SelectedItem != null)
            {
                // This cast holds because InitializeTimeUnits adds TimeUnit values as the data
                // values of every item.
                _scenario.ScenarioParameters.BaseTimeUnit = (TimeUnit)_baseUnitCombo.SelectedItem.DataValue;
                _scenario.ScenarioParameters.BaseTimeUnitSpecified = true;
            }
            else
            {
                _scenario.ScenarioParameters.BaseTimeUnitSpecified = false;
            }

            // Convert.ToInt32 throws on text that is not an integer. The nine-digit input mask
            // caps entries at 999999999, which fits in Int32.
            if (!string.IsNullOrEmpty(_replicationEditor.Text))
            {
                _scenario.ScenarioParameters.Replication = Convert.ToInt32(_replicationEditor.Text);
                _scenario.ScenarioParameters.ReplicationSpecified = true;
            }
            else
            {
                // An empty editor resets the value to 0 and clears the flag, which marks the
                // replication as absent.
                _scenario.ScenarioParameters.Replication = 0;
                _scenario.ScenarioParameters.ReplicationSpecified = false;
            }

            // The seed is parsed as Int64 and follows the same empty-text rule as replication.
            if (!string.IsNullOrEmpty(_seedEditor.Text))
            {
                _scenario.ScenarioParameters.Seed = Int64.Parse(_seedEditor.Text);
                _scenario.ScenarioParameters.SeedSpecified = true;
            }
            else
            {
                _scenario.ScenarioParameters.Seed = 0;
                _scenario.ScenarioParameters.SeedSpecified = false;
            }
        }

        /// <summary>
        /// Update duration parameter
        /// </summary>
        private void UpdateDurationParameter()
        {
            // A null value from the duration editor means no duration, so the Duration parameter
            // is removed entirely.
            ParameterValue value = _durationEditor.GetParameterValue();

            if (value == null)
            {
                _scenario.ScenarioParameters.Duration = null;
                return;
            }

            if (_scenario.ScenarioParameters.Duration == null)
            {
                _scenario.ScenarioParameters.Duration = new Parameter();
            }

            // Duration always ends with exactly one item. For example, a Parameter that held two
            // items is left holding only the new value.
            _scenario.ScenarioParameters.Duration.Items.Clear();
            _scenario.ScenarioParameters.Duration.Items.Add(value);
        }

        /// <summary>
        /// Update start parameter
        /// </summary>
        private void UpdateStartParameter()
        {
            // Empty start text removes Start rather than keeping an old date.
            if (string.IsNullOrEmpty(_startEditor.Text))
            {
                _scenario.ScenarioParameters.Start = null;
                return;
            }

            if (_scenario.ScenarioParameters.Start == null)
            {
                _scenario.ScenarioParameters.Start = new Parameter();
            }

            DateTimeParameter start = null;
            // An existing DateTimeParameter at index 0 is reused and updated in place. Any other
            // first item causes the list to be replaced by a new DateTimeParameter.
            if (_scenario.ScenarioParameters.Start.Items.Count > 0)
            {
                start = _scenario.ScenarioParameters.Start.Items[0] as DateTimeParameter;
            }

            if (start == null)
            {
                start = new DateTimeParameter();
                _scenario.ScenarioParameters.Start.Items.Clear();
                _scenario.ScenarioParameters.Start.Items.Add(start);
            }

            // ValueSpecified is set because a start date was entered.
            start.Value = _startEditor.DateTime;
            start.ValueSpecified = true;
        }

        /// <summary>
        /// Show duration parameter
        /// </summary>
        private void ShowDurationParameter()
        {
            // Only the first item is read, and only when it is a DurationParameter. Otherwise the
            // editor stays as Clean left it.
            if (_scenario.ScenarioParameters.Duration == null || _scenario.ScenarioParameters.Duration.Items.Count == 0)
                return;

            DurationParameter duration = _scenario.ScenarioParameters.Duration.Items[0] as DurationParameter;
            if (duration == null)
                return;

            _durationEditor.SetParameterValue(duration);
        }

        /// <summary>
        /// Show start parameter
        /// </summary>
        private void ShowStartParameter()
        {
            // The same first-item and type rule applies to the start parameter.
            if (_scenario.ScenarioParameters.Start == null || _scenario.ScenarioParameters.Start.Items.Count == 0)
                return;

            DateTimeParameter start = _scenario.ScenarioParameters.Start.Items[0] as DateTimeParameter;
            if (start == null)
                return;

            _startEditor.DateTime = start.Value;
        }

        /// <summary>
        /// Show base currency unit parameter
        /// </summary>
        private void ShowBaseCurrencyUnit()
        {
            // A null or empty currency code leaves the combo without a selection.
            if (string.IsNullOrEmpty(_scenario.ScenarioParameters.BaseCurrencyUnit))
                return;

            foreach (ValueListItem item in _baseCurrencyUnitCombo.Items)
            {
                // The loop does not stop at a match, so if several items match, the last one is
                // selected. No match leaves the selection null.
                if (item.DataValue.ToString().CompareTo(_scenario.ScenarioParameters.BaseCurrencyUnit) == 0)
                {
                    _baseCurrencyUnitCombo.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Show base time unit parameter
        /// </summary>
        private void ShowBaseTimeUnit()
        {
            // The value in BaseTimeUnit is ignored unless its Specified flag is set.
            if (!_scenario.ScenarioParameters.BaseTimeUnitSpecified)
                return;

            foreach (ValueListItem item in _baseUnitCombo.Items)
            {
                TimeUnit unit = (TimeUnit)item.DataValue;

                if (unit == _scenario.ScenarioParameters.BaseTimeUnit)
                {
                    _baseUnitCombo.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Initialize time units editor
        /// </summary>
        private void InitializeTimeUnits()
        {
            // Each item stores the TimeUnit as its data value and resource text as its display.
            // The add order fixes the indexes: millisecond 0, second 1, hour 2, day 3, year 4.
            _baseUnitCombo.Items.Add(TimeUnit.millisecond, PrireNor.PM.Resources.PAF.BaseTimeUnits.Milliseconds);
            _baseUnitCombo.Items.Add(TimeUnit.second, PrireNor.PM.Resources.PAF.BaseTimeUnits.Seconds);
            _baseUnitCombo.Items.Add(TimeUnit.hour, PrireNor.PM.Resources.PAF.BaseTimeUnits.Hours);
            _baseUnitCombo.Items.Add(TimeUnit.day, PrireNor.PM.Resources.PAF.BaseTimeUnits.Days);
            _baseUnitCombo.Items.Add(TimeUnit.year, PrireNor.PM.Resources.PAF.BaseTimeUnits.Years);

            // Index 2 is hour, given the add order above.
            _baseUnitCombo.SelectedIndex = 2;            
        }


        /// <summary>
        /// Initialize Currency units
        /// </summary>
        private void InitializeCurrencyUnits()
        {
            // The resource string is parsed as XML. Each child of the root element becomes one
            // item, with its id attribute as the data value and its inner text as the display
            // text.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(PrireNor.PM.Resources.PAF.BaseCurrencyUnits.ISOCurrencyCodes);

            foreach (System.Xml.XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                _baseCurrencyUnitCombo.Items.Add(node.Attributes["id"].Value, node.InnerText);
            }

            // The first currency is preselected, but the constructor's Clean call then clears this
            // selection.
            _baseCurrencyUnitCombo.SelectedIndex = 0;            
        }

        #endregion
    }
}
