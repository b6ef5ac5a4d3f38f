/*
 * A WinForms control for editing one extended attribute: its name, description, type and the
 * options that depend on the type. Choosing a type in uceType rebuilds panelControl around a
 * single child editor, either a NumberEditor or an OtherProperties, and for the table type adds an
 * export checkbox in panelDocumentation. The Value getter copies the text boxes and that first
 * child of panelControl back into the cached _field and returns it, while the setter fills the
 * boxes and selects the type, relying on the selection handler to build the editor before options
 * are pushed into it. Validate checks the name and then a rule for the chosen type, showing one
 * message box on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// User control to edit and see a extended Attribute.
    /// </summary>
    public partial class CustomPropertyEditor : UserControl,IValidable
    {
        /// <summary>
        /// Cached attribute that Value reads into and returns as the same instance; the Value
        /// setter replaces it and CleanFields swaps in a fresh one.
        /// </summary>
        private ExtendedAttribute<ElementType> _field = new ExtendedAttribute<ElementType>();
        /// <summary>
        /// True means export as a table; the export checkbox shows the inverse ("export as a
        /// list"), so it starts checked only when this is false.
        /// </summary>
        private bool _exportTable = true;

        public CustomPropertyEditor()
        {
            InitializeComponent();

            // Each item is keyed by the enum name, shows the localized name and carries the enum
            // value in Tag. Enum.GetValues and Enum.GetNames use the same order, so a combo index
            // equals the index of that name, which the Value setter relies on.
            this.uceType.Items.Clear();
            foreach (ExtendedAttributeType type in Enum.GetValues(typeof(ExtendedAttributeType)))
                this.uceType.Items.Add(type.ToString(), EnumStrings.GetExtendedAttributeTypeName(type)).Tag=type;
        }

        /// <summary>
        /// Value of this control. 
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtendedAttribute<ElementType> Value
        {
            get
            {
                // A null cache is replaced, so the getter never returns null.
                if (_field == null) {
                    _field = new ExtendedAttribute<ElementType>();
                }
                // An Id is assigned only once per attribute, so repeated reads of Value keep the
                // same Id until CleanFields or the setter replaces _field.
                if(_field.Id==Guid.Empty)
                {
                    _field.Id = Guid.NewGuid();
                }
                // Ampersands in the name are doubled, e.g. "R&D" is stored as "R&&D"; the setter
                // reverses this with changeString.
                _field.Name = this.getString(uteName.Text);
                _field.Description = this.uteDescription.Text;
                //From this lines extract each value of control
                string[] tipos= Enum.GetNames(typeof(ExtendedAttributeType));
                for (int i = 0; i < tipos.Length;i++)
                {
                    string tipo = tipos[i];
                    // Tag holds the enum value, so its ToString matches the enum name in tipos;
                    // with no selection the loop finds no match and AttributeType stays as it was.
                    if (uceType.SelectedItem != null && uceType.SelectedItem.Tag.ToString() == tipo)
                    {
                        System.Windows.Forms.Control.ControlCollection controles =this.panelControl.Controls;
                        // Options are rebuilt only when an editor is present; for types that hide
                        // the panel, Options keep whatever they held before.
                        if (controles != null && controles.Count > 0)
                        {
                            _field.Options = new List<string>();
                            // A number attribute stores exactly two strings, first then second
                            // value, in that order, which the setter reads back by index.
                            if (tipo == ExtendedAttributeType.NumberEditor.ToString() && controles[0] is NumberEditor)
                            {
                                NumberEditor numberEditor =(NumberEditor)controles[0];
                                _field.Options.Add(numberEditor.FistValue);
                                _field.Options.Add(numberEditor.SecondValue);
                            }
                            else if (tipo == ExtendedAttributeType.EDropdown.ToString() || tipo == ExtendedAttributeType.EListEditor.ToString() || tipo == ExtendedAttributeType.EGridEditor.ToString())
                            {
                                if (controles[0] is OtherProperties)
                                {
                                    OtherProperties others = (OtherProperties)controles[0];
                                    List<string> ListOthers=others.Value;
                                    _field.Options.Clear();
                                    foreach (string other in ListOthers)
                                    {
                                        _field.Options.Add(other);
                                    }
                                }
                            }
                            else if (tipo == ExtendedAttributeType.ETableEditor.ToString() )
                            {
                                if (controles[0] is OtherProperties)
                                {
                                    OtherProperties others = (OtherProperties)controles[0];
                                    // For the table type Options were just reset to an empty list
                                    // and only TableColumns carry the data.
                                    _field.TableColumns.Clear();
                                    foreach (ExtendedAttribute<ElementType> other in others.Columns)
                                    {
                                        _field.TableColumns.Add(other);
                                    }
                                }
                            }
                        }
                        _field.AttributeType = (ExtendedAttributeType)Enum.Parse(typeof(ExtendedAttributeType), tipo);
                        break;
                    }
                }

                return _field;
            }
            set
            {
                if (value != null)
                {
                    _field = value;
                    this.uteName.Text = changeString(_field.Name);
                    this.uteDescription.Text = _field.Description;
                    this._exportTable = _field.ExportAsTable;
                    // i counts the same positions as j, so it is the combo index of the matching
                    // enum name.
                    int i = 0;
                    string[] tipos = Enum.GetNames(typeof(ExtendedAttributeType));
                    for (int j = 0; j < tipos.Length; j++)
                    {
                        string tipo = tipos[j];
                        if (_field.AttributeType.ToString() == tipo)
                        {
                            // Selecting the item comes before reading panelControl so that
                            // uceType_SelectionChanged has already built the editor for this type.
                            this.uceType.SelectedIndex = i;
                            System.Windows.Forms.Control.ControlCollection controles = this.panelControl.Controls;
                            if (controles != null && controles.Count > 0)
                            {
                                if (tipo == ExtendedAttributeType.NumberEditor.ToString() && controles[0] is NumberEditor)
                                {
                                    NumberEditor numberEditor = (NumberEditor)controles[0];
                                    // Expects Options to hold at least two entries, the first and
                                    // second values written by the getter.
                                    numberEditor.FistValue = _field.Options[0];
                                    numberEditor.SecondValue = _field.Options[1];
                                }
                                else if (tipo == ExtendedAttributeType.EDropdown.ToString() || tipo == ExtendedAttributeType.EListEditor.ToString() || tipo == ExtendedAttributeType.EGridEditor.ToString())
                                {
                                    if (controles[0] is OtherProperties)
                                    {
                                        OtherProperties others = (OtherProperties)controles[0];
                                        others.Value = _field.Options;
                                    }
                                }
                                else if (tipo == ExtendedAttributeType.ETableEditor.ToString())
                                {
                                    if (controles[0] is OtherProperties)
                                    {
                                        OtherProperties others = (OtherProperties)controles[0];
                                        // The table editor receives both the stored options and
                                        // the column definitions.
                                        others.Value = _field.Options;
                                        others.Columns = _field.TableColumns;
                                    }
                                }
                            }
                            break;
                        }
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Export this extended attribute as a xml list or in tag column
        /// </summary>
        public bool ExportTable
        {
            // Reflects either the loaded attribute's ExportAsTable or the checkbox; the Value
            // getter does not write it back into the attribute, so callers read it separately.
            get { return _exportTable; }
        }



        #region Events
        /// <summary>
        /// when change item in combo editor,show it control to edit the extended attribute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uceType_SelectionChanged(object sender, EventArgs e)
        {
            // Clearing all panels first keeps the current type's editor as the only child of
            // panelControl, which is why Value and the validators can read Controls[0].
            this.panelControl.Controls.Clear();
            this.panelExLabel.Controls.Clear();
            this.panelDocumentation.Controls.Clear();
            this.panelDocumentation.Visible = false;
            //if change to number editor
            if (((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.NumberEditor.ToString())
            {
                NumberEditor number = new NumberEditor();
                number.Width = this.panelControl.Width;
                number.Dock = DockStyle.Right;
                this.panelControl.Height = number.Height;
                this.panelControl.Controls.Add(number);
                this.panelControl.Visible = true;
                this.panelExLabel.Visible = false;
            }
            //change to list other
            else if (((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.EDropdown.ToString() ||
                ((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.EListEditor.ToString() ||
                ((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.EGridEditor.ToString() ||
                ((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.ETableEditor.ToString())
            {
                // Dropdown, list and grid types share the list mode; the table type swaps in table
                // mode just below.
                OtherProperties others = new OtherProperties(OptionOtherProperties.ListEditor);
                if ( ((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.ETableEditor.ToString())
                {
                    others = new OtherProperties(OptionOtherProperties.TableEditor);
                }
                others.Dock = DockStyle.Fill;
                others.Width = this.panelControl.Width;
                this.panelControl.Height = others.Height;
                this.panelControl.Controls.Add(others);
                this.panelControl.Visible = true;
                //sets options in controll
                DevComponents.DotNetBar.LabelX label = new DevComponents.DotNetBar.LabelX();
                // The caption says Options for list-like types and Columns for the table type.
                if (((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() != ExtendedAttributeType.ETableEditor.ToString())
                {
                    label.Text = CaptionStrings.CustomPropertyEditor_Options;
                }
                else
                {
                    label.Text = CaptionStrings.CustomPropertyEditor_Columns;
                }
                label.Size = new Size(95, 18);
                label.Dock = DockStyle.Bottom;
                label.TextAlignment = StringAlignment.Far;
                // The label panel is given the editor's height so the bottom-docked label lines up
                // with the bottom of the editor.
                this.panelExLabel.Height = this.panelControl.Height;
                this.panelExLabel.Controls.Add(label);
                this.panelExLabel.Visible = true;
                //if show checkbox to you export Table XML
                if (((Infragistics.Win.UltraWinEditors.UltraComboEditor)sender).SelectedItem.Tag.ToString() == ExtendedAttributeType.ETableEditor.ToString())
                {
                    Infragistics.Win.UltraWinEditors.UltraCheckEditor check = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
                    check.Text = CaptionStrings.CustomPropertyEditor_ExportAsAList;
                    check.GlyphStyle = Infragistics.Win.GlyphStyle.Standard;
                    // The checkbox means "export as a list", so it is the inverse of _exportTable;
                    // check_CheckedChanged keeps the two in step.
                    check.Checked = !_exportTable;
                    check.CheckedChanged += new EventHandler(check_CheckedChanged);
                    check.Size = new System.Drawing.Size(257, 20);
                    // Moves the documentation panel down by the editor's height so the checkbox
                    // appears below the table editor.
                    this.panelDocumentation.Location = new Point(this.panelDocumentation.Location.X,this.panelDocumentation.Location.Y+this.panelControl.Height);
                    this.panelDocumentation.Controls.Add(check);
                    this.panelDocumentation.Height = check.Height;
                    this.panelDocumentation.Visible = true;
                }
            }
            else
            {
                // Types without options show no editor; the panels are already empty from the
                // clearing above.
                this.panelControl.Visible = false;
                this.panelExLabel.Visible = false;
            }
        }
        #endregion
        /// <summary>
        /// clean fields after add extended attribute
        /// </summary>
        public void CleanFields()
        {
            // A fresh attribute means the next Value read gets a new Id instead of reusing the one
            // just added.
            _field = new ExtendedAttribute<ElementType>();
            this.uteName.Text = "";
            this.uteDescription.Text = "";
            // Selecting the first type also fires the selection handler, rebuilding the panels for
            // that type.
            this.uceType.SelectedIndex = 0;
        }


        #region prvate method for strings 
        
        //change a text type 'name&name' to type 'name&&name', this add a '&'
        private string getString(string str)
        {
            // Each character is copied and every '&' is emitted twice, e.g. "A&B" becomes "A&&B";
            // an empty string returns empty.
            string text = "";
            char[] list = str.ToCharArray();
            foreach (char c in list)
            {
                text += c.ToString();
                if (c == '&')
                {
                    text += c.ToString();
                }
            }
            return text;
        }
        //change a text type 'name&&name' to type 'name&name', this remove a '&'
        private string changeString(string str)
        {
            string text = "";
            string acum = "";
            char[] list = str.ToCharArray();
            foreach (char c in list)
            {
                // acum holds "&" right after a kept ampersand, so the next character is skipped.
                // Tracing "A&&B": 'A' kept, first '&' kept and remembered, second '&' skipped and
                // acum reset, 'B' kept, giving "A&B".
                if (acum!="&")
                {
                    text += c.ToString();
                }
                if (c == '&' && acum!="&")
                {
                    acum = c.ToString();
                }
                else
                {
                    acum = "";
                }
            }
            return text;
        }
        #endregion

        #region check events



        /// <summary>
        /// when you change the checkbox for export as table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void check_CheckedChanged(object sender, EventArgs e)
        {
            // Checked means export as a list, so the table flag is its negation.
            this._exportTable = !((Infragistics.Win.UltraWinEditors.UltraCheckEditor)sender).Checked;
        }
        #endregion

        #region IValidable Members

        bool IValidable.Validate()
        {
            bool sw=true;
            // The name check runs first; the type checks below run only if it passed, so at most
            // one message box is shown.
            sw = validateText(uteName.Text);
            if (uceType.SelectedItem != null)
            {
                // Number types need the first value not above the second, and list-like types need
                // at least one option; the table type and all other types have no extra check
                // here.
                if (uceType.SelectedItem.Tag.ToString() == ExtendedAttributeType.NumberEditor.ToString())
                {
                    sw = sw ? validateNumbers() : false;
                }
                else if (uceType.SelectedItem.Tag.ToString() == ExtendedAttributeType.EDropdown.ToString() ||
                        uceType.SelectedItem.Tag.ToString() == ExtendedAttributeType.EGridEditor.ToString() ||
                        uceType.SelectedItem.Tag.ToString() == ExtendedAttributeType.EListEditor.ToString())
                {
                    sw = sw ? validateValues() : false;
                }
            }
            return sw;
        }

        #endregion

        #region Validate private method

        private bool validateText(string name)
        {
            bool sw = true;
            // Only null or empty fails; a name of spaces passes.
            if (name == null || name=="")
            {
                sw = false;
            }

            if (!sw)
            {
                FrmMessageBox frm = new FrmMessageBox(this, Messages.CustomPropertyEditor_EmptyName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                frm.ShowDialog();
            }
            return sw;
        }
        private bool validateNumbers()
        {
            bool sw = true;
            System.Windows.Forms.Control.ControlCollection controles = this.panelControl.Controls;
            if (controles != null && controles.Count > 0 && controles[0] is NumberEditor)
            {
                    NumberEditor numberEditor = (NumberEditor)controles[0];
                    // Both values are parsed as doubles with the current culture; equal values
                    // pass, e.g. 5 and 5 is valid while 10 and 5 is rejected.
                    if (double.Parse(numberEditor.FistValue) > double.Parse(numberEditor.SecondValue))
                    {
                        sw = false;
                        FrmMessageBox frm = new FrmMessageBox(this, Messages.CustomProperty_Numbers, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        frm.ShowDialog();
                    }
            }
            return sw;
        }
        private bool validateValues()
        {
            bool sw = true;
            System.Windows.Forms.Control.ControlCollection controles = this.panelControl.Controls;
            if (controles != null && controles.Count > 0  && controles[0] is OtherProperties)
            {
                OtherProperties others = (OtherProperties)controles[0];
                // An editor with no entries fails, so a dropdown, list or grid attribute must
                // define at least one option.
                if (others.Value.Count == 0)
                {
                    sw = false;
                    FrmMessageBox frm = new FrmMessageBox(this, Messages.CustomPropertyEditor_Error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    frm.ShowDialog();
                }
            }

            return sw;
        }


        #endregion

        /// <summary>
        /// Part of the form's contract; this editor never blocks cancelling.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }
    }
}
