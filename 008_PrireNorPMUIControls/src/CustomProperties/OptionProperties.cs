/*
 * Shows a list of option strings as a grid of radio buttons (single choice) or check editors
 * (multiple choice), four per row, and converts the checked ones to and from one DIV-separated
 * string. ControlType picks the kind of control and must be set before Options, which rebuilds the
 * grid through generateOptions. Message, also set beforehand, becomes a tooltip on each generated
 * option. CheckedItems reads the checked state back from the grid controls, and its setter either
 * checks the listed texts through setValues or unchecks every option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Documentation;
using DevComponents.DotNetBar;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win.UltraWinEditors;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class OptionProperties : UserControl
    {

        #region Variables

        /// <summary>
        /// Compared against the names of ExtendedAttributeType.OneOption and ManyOption; for any
        /// other value CheckedItems returns an empty string and setValues changes nothing.
        /// </summary>
        private string controlType;
        /// <summary>
        /// Tooltip text given to each generated option; when it is unset or empty no tooltips are
        /// created.
        /// </summary>
        private string message;
        /// <summary>
        /// Separator written by the CheckedItems getter and split on by setValues; OLDDIV is
        /// accepted on input only and is turned into DIV before splitting.
        /// </summary>
        private const char DIV = ';';
        private const char OLDDIV = '|';
        #endregion

        #region Properties

        /// <summary>
        /// Null is ignored, so an earlier message stays in place; it only reaches options generated
        /// after it is set.
        /// </summary>
        public string Message
        {
            set
            {
                if (value != null)
                    this.message = value;
            }
        }
        public string ControlType
        {
            set { this.controlType = value; }
        }
        /// <summary>
        /// The grid is cleared first, so a null list or a missing control type leaves the control
        /// with no options.
        /// </summary>
        public List<string> Options
        {
            set
            {
                this.tableLayout.Controls.Clear();
                if (value != null && controlType != null && controlType != "")
                    this.generateOptions(value);
            }
        }
        /// <summary>
        /// Collects the Text of each checked option in grid order joined with DIV; e.g. checked "A"
        /// and "C" give "A;C", and nothing checked gives an empty string.
        /// </summary>
        public string CheckedItems
        {
            get
            {
                string checkItems = "";
                ControlCollection controls = this.tableLayout.Controls;
                if (controls != null && controls.Count > 0)
                {
                    // Casting every grid control relies on all of them being of the class
                    // generateOptions created for this controlType.
                    if (controlType == ExtendedAttributeType.OneOption.ToString())
                    {
                        foreach (RadioButton control in controls)
                        {
                            if (control.Checked)
                                checkItems += control.Text + DIV;
                        }
                    }
                    else if (controlType == ExtendedAttributeType.ManyOption.ToString())
                    {
                        foreach (UltraCheckEditor control in controls)
                        {
                            if (control.Checked)
                                checkItems += control.Text + DIV;
                        }
                    }
                }
                // Drops the separator added after the last checked item.
                if (!string.IsNullOrEmpty(checkItems))
                    return checkItems.Remove(checkItems.Length - 1, 1);
                else
                    return checkItems;
            }
            // A non-empty value only checks matching options and never unchecks the others; null
            // or empty unchecks all of them.
            set
            {
                if (value != null && value != "")
                {
                    this.setValues(value);
                }
                else
                {
                    ControlCollection controls = this.tableLayout.Controls;
                    if (controls != null && controls.Count > 0)
                    {
                        if (controlType == ExtendedAttributeType.OneOption.ToString())
                        {
                            foreach (RadioButton control in controls)
                                control.Checked = false;
                        }
                        else if (controlType == ExtendedAttributeType.ManyOption.ToString())
                        {
                            foreach (UltraCheckEditor control in controls)
                                control.Checked = false;
                        }
                    }
                }             
            }
        }

        #endregion

        #region Constructors

        public OptionProperties()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods
        /// <summary>
        ///     Builds a option control with all the possible values that the attribute can have
        /// </summary>
        /// <param name="list">List of options</param>
        private void generateOptions(List<string> list)
        {
            if (list != null)
            {
                this.tableLayout.Controls.Clear();
                // Layout stays suspended while controls are added and resumes only after the final
                // size is set, so the grid is laid out once.
                tableLayout.SuspendLayout();
                this.SuspendLayout();
                int row = 0;
                // Rows are added as each row of four fills; e.g. six options put four in row 0,
                // and placing the fourth finds 4 < 6 and adds a second row for the last two, while
                // eight options stop at two rows because the eighth finds the count equal to the
                // list length.
                this.tableLayout.RowCount = 1;
                int colum = 0;
                Control control = new Control();
                foreach (string option in list)
                {
                    string text = option;
                    if (controlType == ExtendedAttributeType.ManyOption.ToString())
                    {
                        control = new UltraCheckEditor();
                        ((UltraCheckEditor)control).Appearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
                        ((UltraCheckEditor)control).Style = Infragistics.Win.EditCheckStyle.Standard;

                        // Check editor captions pass through changeText, so the Text shown and
                        // later compared in setValues can differ from the list entry.
                        text = this.changeText(text);
                    }
                    else if (controlType == ExtendedAttributeType.OneOption.ToString())
                    {
                        control = new RadioButton();
                    }
                    control.Text = text;
                    control.Dock = DockStyle.Fill;
                    this.tableLayout.Controls.Add(control, colum, row);
                    colum++;
                    if (colum == 4)
                    {
                        if (tableLayout.Controls.Count < list.Count)
                            tableLayout.RowCount++;
                        colum = 0;
                        row++;
                    }

                    // Each option gets its own ControlTooltip carrying the same message.
                    if (this.message != null && this.message != "")
                    {
                        PrireNor.PM.UI.Controls.Common.ControlTooltip tooltip = new PrireNor.PM.UI.Controls.Common.ControlTooltip();
                        tooltip.Text = this.message;
                        tooltip.Control = control;
                    }
                }
                // Gives each row 30 pixels of height; e.g. two rows make the minimum height 60.
                this.MinimumSize = new Size(0, 30 * tableLayout.RowCount);
                this.Size = new Size(tableLayout.Width, this.MinimumSize.Height);
                tableLayout.ResumeLayout();
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        ///     Sets all the selected values
        /// </summary>
        /// <param name="value">List of selected values separated by ; (or the old separator |)</param>
        private void setValues(string value)
        {
            // Values stored with OLDDIV are converted first, so "A|B" and "A;B" select the same
            // options.
            if (value.Contains(OLDDIV.ToString()))
                value = value.Replace(OLDDIV, DIV);
            string[] values = value.Split(DIV);
            ControlCollection controls = this.tableLayout.Controls;
            if (controls != null && controls.Count > 0)
            {
                if (controlType == ExtendedAttributeType.OneOption.ToString())
                {
                    // An option is checked when its Text equals any listed value exactly; listed
                    // values with no matching option are skipped.
                    foreach (RadioButton control in controls)
                        foreach (string val in values)
                            if (val == control.Text)
                                control.Checked = true;
                }
                else if (controlType == ExtendedAttributeType.ManyOption.ToString())
                {
                    foreach (UltraCheckEditor control in controls)
                        foreach (string val in values)
                            if (val == control.Text)
                                control.Checked = true;
                }
            }
        }

        /// <summary>
        /// Rewrites ampersands in a caption by keeping the previous character in lcector; a pair
        /// "&amp;&amp;" becomes one "&amp;", e.g. "R&amp;&amp;D" gives "R&amp;D".
        /// </summary>
        private string changeText(string text)
        {
            string nText = "";
            string lcector = "";
            char[] charact = text.ToCharArray();
            foreach(char character in charact)
            {
                if (lcector != "&")
                    nText += character;
                // Resetting lcector after the second "&" of a pair is skipped lets the character
                // that follows the pair be kept.
                if (lcector == "&" && nText.Substring(nText.Length - 1) == "&")
                    lcector = "";
                else
                    lcector = character.ToString();
            }
            
            return nText;
        }
        #endregion
    }
}
