/*
 * Windows Forms control that edits a simulation Scenario: its name, description, author and
 * version, plus the start date, duration, base time and currency units, replication count and seed
 * in its ScenarioParameters. SetModel clears the editors, keeps a reference to the given scenario
 * and copies its values into the editors. GetModel calls UpdateModel, which writes the editor
 * values back into that same referenced scenario, creating a Scenario or ScenarioParameters when
 * absent. The _scenario field is the state both directions share. Clean sets it to null, so a
 * later GetModel builds a new Scenario. When the chosen base time unit differs from the stored
 * one, the scenario and new unit go to a simulation facade before the unit is written.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq.Expressions;

using PrireNor.Commons;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessLogic.Util.BPSim;

using Infragistics.Win.UltraWinEditors;
using Microsoft.VisualBasic;

namespace PrireNor.PM.UI.Controls.Simulation
{
    public class ScenarioParametersControl : UserControl
    {
        private const string USD = "USD";
        private const string EUR = "EUR";
        private const string GBP = "GBP";

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx pnlParameters;
        private PrireNor.PM.UI.Controls.CustomProperties.DateProperty _startEditor;
        private DevComponents.DotNetBar.LabelX _labStart;
        private DevComponents.DotNetBar.LabelX _labDuration;
        private DurationParametersControl _durationEditor;
        private DevComponents.DotNetBar.LabelX _labBaseTimeUnit;
        private UltraComboEditor _baseUnitCombo;
        private DevComponents.DotNetBar.LabelX _labBaseCurrencyUnit;
        private UltraComboEditor _baseCurrencyUnitCombo;
        private UltraTextEditor _txbName;
        private DevComponents.DotNetBar.LabelX _labName;
        private UltraTextEditor _txbDescription;
        private DevComponents.DotNetBar.LabelX _labDescription;
        private UltraTextEditor _txbVersion;
        private DevComponents.DotNetBar.LabelX _labVersion;
        private UltraTextEditor _txbAuthor;
        private DevComponents.DotNetBar.LabelX _labAuthor;
        private UltraTextEditor _seedEditor;
        private DevComponents.DotNetBar.LabelX _labSeed;
        private UltraTextEditor _replicationEditor;
        private DevComponents.DotNetBar.LabelX _labReplication;

        /// <summary>
        /// Scenario being edited, null after Clean. It holds the object passed to SetModel itself,
        /// so UpdateModel changes the caller's instance in place and GetModel returns that same
        /// instance.
        /// </summary>
        private Scenario _scenario;

        /// <summary>
        /// Releases the components container only on the disposing path, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and label texts are not set here; ApplyResources loads them from the
        /// resource file for this control. BeginInit/EndInit and SuspendLayout/ResumeLayout bracket
        /// the property setting so the editors and the panel lay out once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioParametersControl));
            this.pnlParameters = new DevComponents.DotNetBar.PanelEx();
            this._seedEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._labSeed = new DevComponents.DotNetBar.LabelX();
            this._replicationEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._labReplication = new DevComponents.DotNetBar.LabelX();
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
            this._durationEditor = new DurationParametersControl();
            this._labDuration = new DevComponents.DotNetBar.LabelX();
            this._labStart = new DevComponents.DotNetBar.LabelX();
            this._startEditor = new PrireNor.PM.UI.Controls.CustomProperties.DateProperty();
            this.pnlParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._seedEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._replicationEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbAuthor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseCurrencyUnitCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseUnitCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlParameters
            // 
            resources.ApplyResources(this.pnlParameters, "pnlParameters");
            this.pnlParameters.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlParameters.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlParameters.Controls.Add(this._seedEditor);
            this.pnlParameters.Controls.Add(this._labSeed);
            this.pnlParameters.Controls.Add(this._replicationEditor);
            this.pnlParameters.Controls.Add(this._labReplication);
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
            this.pnlParameters.Controls.Add(this._durationEditor);
            this.pnlParameters.Controls.Add(this._labDuration);
            this.pnlParameters.Controls.Add(this._labStart);
            this.pnlParameters.Controls.Add(this._startEditor);
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlParameters.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlParameters.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlParameters.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlParameters.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlParameters.Style.GradientAngle = 90;
            // 
            // _seedEditor
            // 
            resources.ApplyResources(this._seedEditor, "_seedEditor");
            this._seedEditor.Name = "_seedEditor";
            // 
            // _labSeed
            // 
            resources.ApplyResources(this._labSeed, "_labSeed");
            this._labSeed.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._labSeed.Name = "_labSeed";
            this._labSeed.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _replicationEditor
            // 
            resources.ApplyResources(this._replicationEditor, "_replicationEditor");
            this._replicationEditor.Name = "_replicationEditor";
            // 
            // _labReplication
            // 
            resources.ApplyResources(this._labReplication, "_labReplication");
            this._labReplication.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._labReplication.Name = "_labReplication";
            this._labReplication.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _txbVersion
            // 
            resources.ApplyResources(this._txbVersion, "_txbVersion");
            this._txbVersion.Name = "_txbVersion";
            // 
            // _labVersion
            // 
            resources.ApplyResources(this._labVersion, "_labVersion");
            this._labVersion.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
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
            resources.ApplyResources(this._labAuthor, "_labAuthor");
            this._labAuthor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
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
            resources.ApplyResources(this._labDescription, "_labDescription");
            this._labDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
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
            resources.ApplyResources(this._labName, "_labName");
            this._labName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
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
            resources.ApplyResources(this._labBaseCurrencyUnit, "_labBaseCurrencyUnit");
            this._labBaseCurrencyUnit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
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
            resources.ApplyResources(this._labBaseTimeUnit, "_labBaseTimeUnit");
            this._labBaseTimeUnit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._labBaseTimeUnit.Name = "_labBaseTimeUnit";
            this._labBaseTimeUnit.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _durationEditor
            // 
            resources.ApplyResources(this._durationEditor, "_durationEditor");
            this._durationEditor.BackColor = System.Drawing.Color.Transparent;
            this._durationEditor.Name = "_durationEditor";
            // 
            // _labDuration
            // 
            resources.ApplyResources(this._labDuration, "_labDuration");
            this._labDuration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._labDuration.Name = "_labDuration";
            this._labDuration.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _labStart
            // 
            resources.ApplyResources(this._labStart, "_labStart");
            this._labStart.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._labStart.Name = "_labStart";
            this._labStart.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _startEditor
            // 
            resources.ApplyResources(this._startEditor, "_startEditor");
            this._startEditor.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this._startEditor.BackColor = System.Drawing.Color.Transparent;
            this._startEditor.Cursor = System.Windows.Forms.Cursors.Default;
            this._startEditor.DateTime = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this._startEditor.MinimumSize = new System.Drawing.Size(0, 21);
            this._startEditor.Name = "_startEditor";
            // 
            // ScenarioParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlParameters);
            this.MinimumSize = new System.Drawing.Size(0, 315);
            this.Name = "ScenarioParametersControl";
            this.pnlParameters.ResumeLayout(false);
            this.pnlParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._seedEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._replicationEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbAuthor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txbName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseCurrencyUnitCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseUnitCombo)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioParametersControl"/> class.
        /// </summary>
        public ScenarioParametersControl()
        {
            // The combos must be filled before any selection can be made. Clean runs last and sets
            // both SelectedItem values to null, so the default indexes chosen in the two
            // initializers do not survive the constructor.
            InitializeComponent();
            InitializeTimeUnits();
            InitializeCurrencyUnits();
            Clean();
        }

        /// <summary>
        /// Clean this instance.
        /// </summary>
        public void Clean()
        {
            // Drops only the reference to the edited scenario; the scenario object itself is not
            // changed.
            _scenario = null;
            _txbName.Text = string.Empty;
            _txbDescription.Text = string.Empty;
            _txbAuthor.Text = string.Empty;
            _txbVersion.Text = string.Empty;
            _startEditor.Text = string.Empty;
            _durationEditor.Clean();
            // Replication and seed are reset to their editors' NullText instead of string.Empty.
            _replicationEditor.Text = _replicationEditor.NullText;
            _seedEditor.Text = _seedEditor.NullText;
            _baseUnitCombo.SelectedItem = null;
            _baseCurrencyUnitCombo.SelectedItem = null;
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <returns></returns>
        public Scenario GetModel()
        {
            // UpdateModel always runs first, so the result reflects the editors even when SetModel
            // was never called. In that case a new Scenario is created from the editor contents.
            UpdateModel();
            return _scenario;
        }

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        public void SetModel(Scenario scenario)
        {
            // Clearing first keeps values from a previous scenario from staying in editors for
            // fields the new one lacks, such as a missing Start or an unspecified Seed.
            Clean();
            _scenario = scenario;
            ShowModel();
        }

        /// <summary>
        /// Shows the model.
        /// </summary>
        private void ShowModel()
        {
            // With a null scenario the editors stay as Clean left them.
            if (_scenario != null)
            {
                _txbName.Text = _scenario.Name;
                _txbDescription.Text = _scenario.Description;
                _txbAuthor.Text = _scenario.Author;
                _txbVersion.Text = _scenario.Version;

                // Without ScenarioParameters only the four general text fields are filled; the
                // parameter editors stay cleared.
                if (_scenario.ScenarioParameters != null)
                {
                    SuspendLayout();

                    //Start
                    ShowStartParameter();

                    //Duration
                    ShowDurationParameter();

                    //Currency
                    ShowBaseCurrencyUnit();

                    //Time
                    ShowBaseTimeUnit();

                    //Replication
                    if (_scenario.ScenarioParameters.ReplicationSpecified)
                    {
                        // Written only when the Specified flag is set; otherwise the editor keeps
                        // the NullText set by Clean.
                        _replicationEditor.Text = _scenario.ScenarioParameters.Replication.ToString();
                    }

                    //Seed
                    if (_scenario.ScenarioParameters.SeedSpecified)
                    {
                        _seedEditor.Text = _scenario.ScenarioParameters.Seed.ToString();
                    }

                    ResumeLayout();
                }
            }
        }

        #region Update Model

        /// <summary>
        /// Copies the editors into _scenario in this order: general texts, start, duration,
        /// currency, time unit, replication, seed. The Scenario and ScenarioParameters objects are
        /// created here if they are missing, so the helpers below can dereference them.
        /// </summary>
        public void UpdateModel()
        {
            if (_scenario == null)
            {
                _scenario = new Scenario();
            }

            //General
            _scenario.Name = _txbName.Text;
            _scenario.Description = _txbDescription.Text;
            _scenario.Author = _txbAuthor.Text;
            _scenario.Version = _txbVersion.Text;

            if (_scenario.ScenarioParameters == null)
            {
                _scenario.ScenarioParameters = new ScenarioParameters();
            }

            //Start
            UpdateStartParameter();

            //Duration
            UpdateDurationParameter();

            
            //Currency
            if (_baseCurrencyUnitCombo.SelectedItem != null)
            {
                // The stored value is the item's DataValue, which is the resource member name from
                // GetNameOf (for example "EUR"), not the localized display text.
                _scenario.ScenarioParameters.BaseCurrencyUnit = _baseCurrencyUnitCombo.SelectedItem.DataValue.ToString();
            }
            else
            {
                _scenario.ScenarioParameters.BaseCurrencyUnit = null;
            }

            //Time
            if (_baseUnitCombo.SelectedItem != null)
            {
                // The comparison uses BaseTimeUnit whether or not BaseTimeUnitSpecified is set.
                // Example: stored min and user picks hour, so the facade is called with hour while
                // the scenario still holds min, then hour is stored. With hour stored and hour
                // picked, no call is made.
                var newBaseTimeUnit = (TimeUnit)_baseUnitCombo.SelectedItem.DataValue;
                if (_scenario.ScenarioParameters.BaseTimeUnit != newBaseTimeUnit)
                {
                    UpdateParametersTimeUnitChanged(newBaseTimeUnit);
                }

                _scenario.ScenarioParameters.BaseTimeUnit = (TimeUnit) _baseUnitCombo.SelectedItem.DataValue;
                _scenario.ScenarioParameters.BaseTimeUnitSpecified = true;
            }
            else
            {
                // Only the flag is cleared; the previous BaseTimeUnit value stays in the object.
                _scenario.ScenarioParameters.BaseTimeUnitSpecified = false;
            }

            //Replication
            if (!string.IsNullOrEmpty(_replicationEditor.Text))
            {
                var replication = 0;
                // Text that does not parse as an Int32, such as "abc" or "3.5", leaves Replication
                // and ReplicationSpecified exactly as they were.
                if (Int32.TryParse(_replicationEditor.Text, out replication))
                {
                    _scenario.ScenarioParameters.Replication = replication;
                    _scenario.ScenarioParameters.ReplicationSpecified = true;
                }
            }
            else
            {
                _scenario.ScenarioParameters.Replication = 0;
                _scenario.ScenarioParameters.ReplicationSpecified = false;
            }


            //Seed
            if (!string.IsNullOrEmpty(_seedEditor.Text))
            {
                // Seed is parsed as Int64, so "12345678901" is accepted here although it would not
                // fit the replication field's Int32. Unparsable text again leaves the old values
                // unchanged.
                var seed = 0L;
                if (Int64.TryParse(_seedEditor.Text, out seed))
                {
                    _scenario.ScenarioParameters.Seed = seed;
                    _scenario.ScenarioParameters.SeedSpecified = true;
                }
            }
            else
            {
                _scenario.ScenarioParameters.Seed = 0;
                _scenario.ScenarioParameters.SeedSpecified = false;
            }            
        }

        /// <summary>
        /// Updates the duration parameter.
        /// </summary>
        private void UpdateDurationParameter()
        {
            // A null result from the duration editor removes the Duration parameter entirely.
            // Otherwise the item list is replaced by this single value.
            var duration = _durationEditor.GetParameterValue();
            if (duration == null)
            {
                _scenario.ScenarioParameters.Duration = null;
                return;
            }

            if (_scenario.ScenarioParameters.Duration == null)
            {
                _scenario.ScenarioParameters.Duration = new Parameter();
            }

            _scenario.ScenarioParameters.Duration.Items.Clear();
            _scenario.ScenarioParameters.Duration.Items.Add(duration);
        }

        /// <summary>
        /// Updates the start parameter.
        /// </summary>
        private void UpdateStartParameter()
        {
            // An empty start editor removes the Start parameter rather than storing an empty date.
            if (string.IsNullOrEmpty(_startEditor.Text))
            {
                _scenario.ScenarioParameters.Start = null;
                return;
            }

            if (_scenario.ScenarioParameters.Start == null)
            {
                _scenario.ScenarioParameters.Start = new Parameter();
            }

            // An existing DateTimeParameter in the first slot is reused. If the list is empty or
            // starts with another type, the list is cleared and a new one is inserted, which drops
            // any other items.
            var paramDate = (_scenario.ScenarioParameters.Start.Items.Count > 0) ? _scenario.ScenarioParameters.Start.Items[0] as DateTimeParameter : null;
            if (paramDate == null)
            {
                paramDate = new DateTimeParameter();
                _scenario.ScenarioParameters.Start.Items.Clear();
                _scenario.ScenarioParameters.Start.Items.Add(paramDate);
            }

            // The "o" round-trip format keeps the DateTimeKind and offset. ShowStartParameter
            // parses it back with RoundtripKind.
            paramDate.Value = _startEditor.DateTime.ToString("o");
            paramDate.ValueSpecified = true;
        }

        /// <summary>
        /// Updates the parameters time unit changed.
        /// </summary>
        /// <param name="newTimeUnit">New time unit.</param>
        private void UpdateParametersTimeUnitChanged(TimeUnit newTimeUnit)
        {
            // The facade is looked up through the service locator on every call and receives the
            // whole scenario while its BaseTimeUnit still holds the old unit.
            ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service
                .UpdateParametersTimeUnitChanged(_scenario, newTimeUnit);
        }

        #endregion Update Model

        #region Show Model
               
            
        /// <summary>
        /// Shows the duration parameter.
        /// </summary>
        private void ShowDurationParameter()
        {
            // Only the first item is shown, and only when it is a DurationParameter. Anything else
            // leaves the duration editor cleared.
            if (_scenario.ScenarioParameters.Duration == null || _scenario.ScenarioParameters.Duration.Items.Count == 0)
            {
                return;
            }

            var durationDef = _scenario.ScenarioParameters.Duration.Items[0] as DurationParameter;
            if (durationDef == null)
            {
                return;
            }

            _durationEditor.SetParameterValue(durationDef);
        }

        /// <summary>
        /// Shows the start parameter.
        /// </summary>
        private void ShowStartParameter()
        {
            if (_scenario.ScenarioParameters.Start == null || _scenario.ScenarioParameters.Start.Items.Count == 0)
            {
                return;
            }

            // Same rule as duration: only a DateTimeParameter in the first slot is shown.
            var start = _scenario.ScenarioParameters.Start.Items[0] as DateTimeParameter;
            if (start == null)
            {
                return;
            }

            // A null or unparsable Value makes DateTime.Parse throw, and the exception propagates
            // out of SetModel.
            _startEditor.DateTime = DateTime.Parse(start.Value, null, System.Globalization.DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Shows the base currency unit.
        /// </summary>
        private void ShowBaseCurrencyUnit()
        {
            // An empty code leaves the currency combo with no selection, as Clean left it.
            if (string.IsNullOrEmpty(_scenario.ScenarioParameters.BaseCurrencyUnit))
            {
                return;
            }

            foreach (var item in _baseCurrencyUnitCombo.Items)
            {
                // Matches the stored code against each item's member-name DataValue. The loop does
                // not stop, so the last match wins. A code not among the items leaves the combo
                // unselected.
                if (item.DataValue.ToString().CompareTo(_scenario.ScenarioParameters.BaseCurrencyUnit) == 0)
                {
                    _baseCurrencyUnitCombo.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Shows the base time unit.
        /// </summary>
        private void ShowBaseTimeUnit()
        {
            // Showing a scenario writes into it: an unspecified base time unit is set to min and
            // marked specified. A later UpdateModel that keeps min sees no change and does not
            // call the facade.
            if (!_scenario.ScenarioParameters.BaseTimeUnitSpecified)
            {
                _scenario.ScenarioParameters.BaseTimeUnit = TimeUnit.min;
                _scenario.ScenarioParameters.BaseTimeUnitSpecified = true;
            }

            foreach (var item in _baseUnitCombo.Items)
            {
                // The cast holds because InitializeTimeUnits adds only TimeUnit values as data
                // values.
                var oValue = (TimeUnit)item.DataValue;

                if (oValue == _scenario.ScenarioParameters.BaseTimeUnit)
                {
                    _baseUnitCombo.SelectedItem = item;
                }
            }
        }

        #endregion Show Model

        #region Initialize

        /// <summary>
        /// Initializes the time units.
        /// </summary>
        private void InitializeTimeUnits()
        {
            // Each item's data value is the TimeUnit enum member, and its display text is the
            // localized resource string.
            _baseUnitCombo.Items.Add(TimeUnit.ms, PrireNor.PM.Resources.Simulation.BaseTimeUnits.Milliseconds);
            _baseUnitCombo.Items.Add(TimeUnit.s, PrireNor.PM.Resources.Simulation.BaseTimeUnits.Seconds);
            _baseUnitCombo.Items.Add(TimeUnit.min, PrireNor.PM.Resources.Simulation.BaseTimeUnits.Minutes);
            _baseUnitCombo.Items.Add(TimeUnit.hour, PrireNor.PM.Resources.Simulation.BaseTimeUnits.Hours);
            _baseUnitCombo.Items.Add(TimeUnit.day, PrireNor.PM.Resources.Simulation.BaseTimeUnits.Days);
            _baseUnitCombo.Items.Add(TimeUnit.year, PrireNor.PM.Resources.Simulation.BaseTimeUnits.Years);

            // Index 2 is the third item added, TimeUnit.min.
            _baseUnitCombo.SelectedIndex = 2;
        }

        /// <summary>
        /// Initializes the currency units.
        /// </summary>
        private void InitializeCurrencyUnits()
        {            
            // Each item's data value is the name of the resource property, for example "ARS", so
            // the code saved in the model does not depend on the UI language. The display text is
            // the resource's localized value.
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.ARS),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.ARS);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.AUD),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.AUD);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.BRL),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.BRL);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CAD),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CAD);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CHF),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CHF);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CLP),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CLP);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CNY),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.CNY);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.COP),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.COP);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.EUR),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.EUR);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.GBP),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.GBP);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.JPY),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.JPY);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.MXN),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.MXN);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.NZD),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.NZD);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.PEN),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.PEN);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.USD),
               PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.USD);
            _baseCurrencyUnitCombo.Items.Add(GetNameOf(() => PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.VEF),
                PrireNor.PM.Resources.Simulation.BaseCurrencyUnits.VEF);

            // Index 0 is the first item added, ARS.
            _baseCurrencyUnitCombo.SelectedIndex = 0;
        }

        #endregion Initialize

        /// <summary>
        /// Reads the member name from a lambda such as () =&gt; BaseCurrencyUnits.USD, returning
        /// "USD". A lambda whose body is not a member access fails the cast with
        /// InvalidCastException.
        /// </summary>
        private static string GetNameOf<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
