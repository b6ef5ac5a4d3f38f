/*
 * Lets the user pick one parameter value type from a combo box and edit the value in a per-type
 * editor shown beneath it. Setting ParameterValueType, a flags mask, resets the cached editors and
 * refills the combo with one item for each set flag, then selects the first item. The combo's
 * SelectionChanged handler builds or reuses the editor for that type, keeps it in a dictionary and
 * resizes the control to fit it. GetParameterValue and SetParameterValue both go through whichever
 * editor is currently the single child of pnlSelectedControl. SetParameterValue selects the
 * matching combo item first, so the right editor is in place before the value is passed to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Prirenor.PM.BusinessEntities.PAF;
using PrireNor.PM.Resources.PAF;
using DevComponents.DotNetBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Hosts a type selector row on top and a swappable value editor below; at most one editor is
    /// shown at a time.
    /// </summary>
    public class GenericParameterControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Bit mask of allowed types; each flag that is set becomes one combo item in
        /// ShowParameterComboOptions.
        /// </summary>
        private ParameterValueType _parameterValueType;
        /// <summary>
        /// Editors created so far, keyed by type and filled lazily by the selection handler.
        /// Instances are kept, so switching back to a type shows the same editor with its previous
        /// state unless Clean has reset it. A null factory result is never stored, so such a type
        /// is asked of the factory again on every selection.
        /// </summary>
        private Dictionary<ParameterValueType, UserControl> _controls;

        private IContainer components;
        private PanelEx pnlGenericParameter;
        private UltraComboEditor uceParameterType;
        private LabelX lblParameterType;
        /// <summary>
        /// Holds the current editor as Controls[0]; GetParameterValue and SetParameterValue read
        /// only that index.
        /// </summary>
        private PanelEx pnlSelectedControl;
        private PanelEx pnlParameterType;

        #endregion Fields

        #region Contructors

        public GenericParameterControl()
        {
            InitializeComponent();
            // Items are only added later by the ParameterValueType setter, by which time this
            // dictionary exists for the handler.
            _controls = new Dictionary<ParameterValueType, UserControl>();
        }

        #endregion Contructors

        #region Public properties

        /// <summary>
        /// Use to select the parameter type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public ParameterValueType ParameterValueType
        {
            get
            {
                return _parameterValueType;
            }
            // Order matters: the mask is stored, the cached editors are reset, the old items are
            // removed, and then the list is rebuilt for the new mask.
            set
            {
                _parameterValueType = value;
                Clean();
                uceParameterType.Items.Clear();
                //set combo options.
                ShowParameterComboOptions ();
            }
        }

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        [Category("Misc"),
        Localizable(true),
        Browsable(true)]
        public string ParameterName
        {
            // Only the label text, default "Type"; it is not part of any ParameterValue.
            get { return lblParameterType.Text; }
            set { lblParameterType.Text = value; }
        }

        #endregion Public properties

        #region Methods

        /// <summary>
        /// Cleans the control
        /// </summary>
        public void Clean()
        {
            // Resets every cached editor, not just the one on screen. Entries that are not
            // ParameterValueUserControl instances are skipped.
            foreach(KeyValuePair<ParameterValueType,UserControl> kvp in _controls)
            {
                ParameterValueUserControl control = kvp.Value as ParameterValueUserControl;
                if (control != null)
                {
                    control.Clean();
                }
            }
        }

        /// <summary>
        /// Gets the correct parameter value. 
        /// </summary>
        public ParameterValue GetParameterValue()
        {
            // Null when no editor is shown, for example before any selection or after the factory
            // returned null and the panel was emptied.
            if (pnlSelectedControl.Controls.Count == 0)
                return null;

            // A child that is not a ParameterValueUserControl also yields null.
            ParameterValueUserControl control = pnlSelectedControl.Controls[0] as ParameterValueUserControl;

            if (control == null)
                return null;

            return control.GetParameterValue();
        }

        /// <summary>
        /// Sets the parameter values.
        /// </summary>
        public void SetParameterValue(ParameterValue parameterValue)
        {
            // A null value leaves the current selection and editor unchanged.
            if (parameterValue == null)
                return;

            // Finds the combo item whose DataValue equals the value's type. Selecting it lets the
            // SelectionChanged handler place that type's editor in the panel before the value is
            // passed below. If the mask does not include the type, nothing is selected and the
            // value goes to whichever editor is already shown.
            foreach (ValueListItem item in uceParameterType.Items)
            {
                if (item.DataValue != null)
                {
                    ParameterValueType currentType = (ParameterValueType)item.DataValue;
                    if (currentType == parameterValue.ParameterValueType)
                    {
                        uceParameterType.SelectedItem = item;
                        break;
                    }
                }
            }

            if (pnlSelectedControl.Controls.Count == 0)
                return;

            ParameterValueUserControl control = pnlSelectedControl.Controls[0] as ParameterValueUserControl;

            if (control == null)
                return;

            // Distribution editors get their DistributionType before SetParameterValue, so the
            // value is loaded under the distribution that matches its type.
            CommonDistributions distributionControl = control as CommonDistributions;

            if (distributionControl != null)
            {
                distributionControl.DistributionType =
                    GetDistributionType(parameterValue.ParameterValueType);
            }
                // Runs for every editor, distribution or not.
                control.SetParameterValue(parameterValue);
        }

        /// <summary>
        /// Shows the combo options.
        /// </summary>
        private void ShowParameterComboOptions()
        {
            // Each test requires the whole flag to be present in the mask. The order of these
            // checks fixes the order of the combo items. Example: a mask of String | Beta lists
            // Beta first, then String, and selects Beta.
            ValueListItem item = null;
            //beta
            if ((_parameterValueType & ParameterValueType.Beta) == ParameterValueType.Beta)
            {
                item = new ValueListItem(ParameterValueType.Beta, ParameterValueTypesStrings.Beta);
                uceParameterType.Items.Add(item);
            }

            //binomial.
            if ((_parameterValueType & ParameterValueType.Binomial) == ParameterValueType.Binomial)
            {
                item = new ValueListItem(ParameterValueType.Binomial, ParameterValueTypesStrings.Binomial);
                uceParameterType.Items.Add(item);
            }

            //boolean.
            if ((_parameterValueType & ParameterValueType.Boolean) == ParameterValueType.Boolean)
            {
                item = new ValueListItem(ParameterValueType.Boolean, ParameterValueTypesStrings.Boolean);
                uceParameterType.Items.Add(item);
            }

            //Date.
            if ((_parameterValueType & ParameterValueType.DateTime) == ParameterValueType.DateTime)
            {
                item = new ValueListItem(ParameterValueType.DateTime, ParameterValueTypesStrings.DateTime);
                uceParameterType.Items.Add(item);
            }

            //Duration.
            if ((_parameterValueType & ParameterValueType.Duration) == ParameterValueType.Duration)
            {
                item = new ValueListItem(ParameterValueType.Duration, ParameterValueTypesStrings.Duration);
                uceParameterType.Items.Add(item);
            }

            //Enumeration.
            if ((_parameterValueType & ParameterValueType.Enum) == ParameterValueType.Enum)
            {
                item = new ValueListItem(ParameterValueType.Enum, ParameterValueTypesStrings.Enum);
                uceParameterType.Items.Add(item);
            }

            //Erlang.
            if ((_parameterValueType & ParameterValueType.Erlang) == ParameterValueType.Erlang)
            {
                item = new ValueListItem(ParameterValueType.Erlang, ParameterValueTypesStrings.Erlang);
                uceParameterType.Items.Add(item);
            }

            //Expression.
            if ((_parameterValueType & ParameterValueType.Expression) == ParameterValueType.Expression)
            {
                item = new ValueListItem(ParameterValueType.Expression, ParameterValueTypesStrings.Expression);
                uceParameterType.Items.Add(item);
            }

            //Floating.
            if ((_parameterValueType & ParameterValueType.Floating) == ParameterValueType.Floating)
            {
                item = new ValueListItem(ParameterValueType.Floating, ParameterValueTypesStrings.Floating);
                uceParameterType.Items.Add(item);
            }

            //Gamma.
            if ((_parameterValueType & ParameterValueType.Gamma) == ParameterValueType.Gamma)
            {
                item = new ValueListItem(ParameterValueType.Gamma, ParameterValueTypesStrings.Gamma);
                uceParameterType.Items.Add(item);
            }

            //Log-Normal
            if ((_parameterValueType & ParameterValueType.LogNormal) == ParameterValueType.LogNormal)
            {
                item = new ValueListItem(ParameterValueType.LogNormal, ParameterValueTypesStrings.LogNormal);
                uceParameterType.Items.Add(item);
            }

            //Negative Exponential
            if ((_parameterValueType & ParameterValueType.NegativeExponential) == ParameterValueType.NegativeExponential)
            {
                item = new ValueListItem(ParameterValueType.NegativeExponential, ParameterValueTypesStrings.NegativeExponential);
                uceParameterType.Items.Add(item);
            }

            //Normal
            if ((_parameterValueType & ParameterValueType.Normal) == ParameterValueType.Normal)
            {
                item = new ValueListItem(ParameterValueType.Normal, ParameterValueTypesStrings.Normal);
                uceParameterType.Items.Add(item);
            }

            //Numeric.
            if ((_parameterValueType & ParameterValueType.Numeric) == ParameterValueType.Numeric)
            {
                item = new ValueListItem(ParameterValueType.Numeric, ParameterValueTypesStrings.Numeric);
                uceParameterType.Items.Add(item);
            }

            //Poisson
            if ((_parameterValueType & ParameterValueType.Poisson) == ParameterValueType.Poisson)
            {
                item = new ValueListItem(ParameterValueType.Poisson, ParameterValueTypesStrings.Poisson);
                uceParameterType.Items.Add(item);
            }

            //String.
            if ((_parameterValueType & ParameterValueType.String) == ParameterValueType.String)
            {
                item = new ValueListItem(ParameterValueType.String, ParameterValueTypesStrings.String);
                uceParameterType.Items.Add(item);
            }

            //Triangular
            if ((_parameterValueType & ParameterValueType.Triangular) == ParameterValueType.Triangular)
            {
                item = new ValueListItem(ParameterValueType.Triangular, ParameterValueTypesStrings.Triangular);
                uceParameterType.Items.Add(item);
            }

            //Truncated Normal
            if ((_parameterValueType & ParameterValueType.TruncatedNormal) == ParameterValueType.TruncatedNormal)
            {
                item = new ValueListItem(ParameterValueType.TruncatedNormal, ParameterValueTypesStrings.TruncatedNormal);
                uceParameterType.Items.Add(item);
            }

            //Uniform
            if ((_parameterValueType & ParameterValueType.Uniform) == ParameterValueType.Uniform)
            {
                item = new ValueListItem(ParameterValueType.Uniform, ParameterValueTypesStrings.Uniform);
                uceParameterType.Items.Add(item);
            }

            //User
            if ((_parameterValueType & ParameterValueType.User) == ParameterValueType.User)
            {
                item = new ValueListItem(ParameterValueType.User, ParameterValueTypesStrings.User);
                uceParameterType.Items.Add(item);
            }

            //Weibull
            if ((_parameterValueType & ParameterValueType.Weibull) == ParameterValueType.Weibull)
            {
                item = new ValueListItem(ParameterValueType.Weibull, ParameterValueTypesStrings.Weibull);
                uceParameterType.Items.Add(item);
            }

            // Selecting index 0 shows the first type's editor at once. With a mask that matches no
            // flag, the list stays empty and the handler's null check leaves the panel as it was.
            if (uceParameterType.Items.Count > 0)
            {
                uceParameterType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Gets the type of the distribution.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        private DistributionType GetDistributionType(ParameterValueType parameterType)
        {
            // Maps only the distribution members of ParameterValueType. It is called only for
            // CommonDistributions editors.
            switch (parameterType)
            {
                case ParameterValueType.Beta:
                    return DistributionType.Beta;
                case ParameterValueType.Binomial:
                    return DistributionType.Binomial;
                case ParameterValueType.Erlang:
                    return DistributionType.Erlang;
                case ParameterValueType.Gamma:
                    return DistributionType.Gamma;
                case ParameterValueType.LogNormal:
                    return DistributionType.LogNormal;
                case ParameterValueType.NegativeExponential:
                    return DistributionType.NegativeExponential;
                case ParameterValueType.Normal:
                    return DistributionType.Normal;
                case ParameterValueType.Poisson:
                    return DistributionType.Poisson;
                case ParameterValueType.Triangular:
                    return DistributionType.Triangular;
                case ParameterValueType.TruncatedNormal:
                    return DistributionType.TruncatedNormal;
                case ParameterValueType.Uniform:
                    return DistributionType.Uniform;
                case ParameterValueType.User:
                    return DistributionType.User;
                case ParameterValueType.Weibull:
                    return DistributionType.Weibull;
            }
            // Any other type, such as Boolean, String or Numeric, falls back to Beta.
            return DistributionType.Beta;
        }

        #endregion Methods

        #region Events

        private void uceParameterType_SelectionChanged(object sender, EventArgs e)
        {
            // Guards against a cleared list or an item without a DataValue, which the cast below
            // could not handle.
            if (uceParameterType.SelectedItem == null || uceParameterType.SelectedItem.DataValue == null)
                return;
            ParameterValueType type = (ParameterValueType)uceParameterType.SelectedItem.DataValue;
            UserControl control = null;
            // Reuses a cached editor; otherwise the factory builds one, and only a non-null result
            // is cached.
            if (_controls.ContainsKey(type))
            {
                control = _controls[type];
            }
            else
            {
                control = ParameterValueUserControl.CreateParameterValueTypeControl(type);
                if (control != null)
                {
                    _controls.Add(type, control);
                }
            }

            // No editor for this type: the panel is emptied, so GetParameterValue returns null and
            // SetParameterValue does nothing.
            if (control == null)
                pnlSelectedControl.Controls.Clear();
            else
            {
                // Layout is suspended while sizes and children change together. The panel takes
                // the editor's height, and the control becomes the type row height plus that
                // height plus 5. Example: type row 30, editor 83 gives 30 + 83 + 5 = 118, the
                // designer size.
                this.SuspendLayout();
                pnlSelectedControl.Height = control.Height;
                Height = pnlParameterType.Height + pnlSelectedControl.Height + 5;
                // Clearing before adding keeps exactly one child, which GetParameterValue and
                // SetParameterValue expect at index 0.
                pnlSelectedControl.Controls.Clear();
                pnlSelectedControl.Controls.Add(control); 
                this.ResumeLayout();
            }
        }

        #endregion Events

        #region Dispose

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; cached editors not currently in the
            // panel are not reached by this method.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: pnlGenericParameter fills the control. pnlParameterType is docked on
        /// top, 30 pixels high, with the label on the left and the combo at x 130.
        /// pnlSelectedControl starts at (130, 31) and stretches with the width. This is also where
        /// SelectionChanged is wired to the handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlGenericParameter = new PanelEx();
            this.pnlParameterType = new PanelEx();
            this.lblParameterType = new LabelX();
            this.uceParameterType = new UltraComboEditor();
            this.pnlSelectedControl = new PanelEx();
            this.pnlGenericParameter.SuspendLayout();
            this.pnlParameterType.SuspendLayout();
            ((ISupportInitialize)(this.uceParameterType)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlGenericParameter
            // 
            this.pnlGenericParameter.CanvasColor = SystemColors.Control;
            this.pnlGenericParameter.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.pnlGenericParameter.Controls.Add(this.pnlParameterType);
            this.pnlGenericParameter.Controls.Add(this.pnlSelectedControl);
            this.pnlGenericParameter.Dock = DockStyle.Fill;
            this.pnlGenericParameter.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pnlGenericParameter.Location = new Point(0, 0);
            this.pnlGenericParameter.Name = "pnlGenericParameter";
            this.pnlGenericParameter.Size = new Size(277, 118);
            this.pnlGenericParameter.Style.Alignment = StringAlignment.Center;
            this.pnlGenericParameter.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlGenericParameter.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlGenericParameter.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.pnlGenericParameter.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.pnlGenericParameter.Style.GradientAngle = 90;
            this.pnlGenericParameter.TabIndex = 0;
            // 
            // pnlParameterType
            // 
            this.pnlParameterType.CanvasColor = SystemColors.Control;
            this.pnlParameterType.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.pnlParameterType.Controls.Add(this.lblParameterType);
            this.pnlParameterType.Controls.Add(this.uceParameterType);
            this.pnlParameterType.Dock = DockStyle.Top;
            this.pnlParameterType.Location = new Point(0, 0);
            this.pnlParameterType.Name = "pnlParameterType";
            this.pnlParameterType.Size = new Size(277, 30);
            this.pnlParameterType.Style.Alignment = StringAlignment.Center;
            this.pnlParameterType.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlParameterType.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlParameterType.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.pnlParameterType.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.pnlParameterType.Style.GradientAngle = 90;
            this.pnlParameterType.TabIndex = 3;
            // 
            // lblParameterType
            // 
            this.lblParameterType.BackgroundStyle.Class = "";
            this.lblParameterType.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblParameterType.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblParameterType.Location = new Point(0, 4);
            this.lblParameterType.Name = "lblParameterType";
            this.lblParameterType.Size = new Size(124, 23);
            this.lblParameterType.TabIndex = 1;
            this.lblParameterType.Text = "Type";
            this.lblParameterType.TextAlignment = StringAlignment.Far;
            // 
            // uceParameterType
            // 
            this.uceParameterType.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.uceParameterType.DropDownStyle = DropDownStyle.DropDown;
            this.uceParameterType.Location = new Point(130, 4);
            this.uceParameterType.Name = "uceParameterType";
            this.uceParameterType.Size = new Size(142, 24);
            this.uceParameterType.TabIndex = 0;
            this.uceParameterType.SelectionChanged += new EventHandler(this.uceParameterType_SelectionChanged);
            // 
            // pnlSelectedControl
            // 
            this.pnlSelectedControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlSelectedControl.CanvasColor = SystemColors.Control;
            this.pnlSelectedControl.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.pnlSelectedControl.Location = new Point(130, 31);
            this.pnlSelectedControl.Name = "pnlSelectedControl";
            this.pnlSelectedControl.Size = new Size(144, 83);
            this.pnlSelectedControl.Style.Alignment = StringAlignment.Center;
            this.pnlSelectedControl.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlSelectedControl.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.pnlSelectedControl.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.pnlSelectedControl.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.pnlSelectedControl.Style.GradientAngle = 90;
            this.pnlSelectedControl.TabIndex = 2;
            // 
            // GenericParameterControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlGenericParameter);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GenericParameterControl";
            this.Size = new Size(277, 118);
            this.pnlGenericParameter.ResumeLayout(false);
            this.pnlParameterType.ResumeLayout(false);
            this.pnlParameterType.PerformLayout();
            ((ISupportInitialize)(this.uceParameterType)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
