/*
 * A property editor for a BPMN timer definition that switches between a fixed date and a repeating
 * cycle through a two-item option set. ultraOptionSet_ValueChanged shows the editors that belong
 * to the checked option and records TimerType. The TimeDate and TimeCycle getters each return an
 * Expression only when their own option is checked and null otherwise, so at most one of them
 * yields a value. Their setters check their option and then load the editors from the expression
 * text. The constructor fills the cycle unit combo from EnumStrings.ComboTimerCycle and tags each
 * item with its enum value, so SelectItemComboTimerCycle can find it later.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using PrireNor.PM.Resources;

using Infragistics.Win.UltraWinToolTip;
using ToolTipImage = Infragistics.Win.ToolTipImage;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public partial class TimerEventDetailProperties : UserControl
    {

        #region Properties

        public Expression TimeDate
        {
            get
            {

                // Index 0 is the date option.
                if (ultraOptionSet.CheckedIndex == 0)
                {
                    Expression timeDate = new Expression();
                    string value = udeTimerDate.Text;
                    // When the editor text equals the unfilled mask "__/__/____", an empty string
                    // goes to the ISO 8601 conversion instead of the mask characters.
                    if (udeTimerDate.Text == "__/__/____")
                    {
                        value = "";                        
                    }

                    // The converted string is split on newlines into the expression's text lines.
                    timeDate.Text = BPMN20ModelUtil.GetISO8601DateTime(value).Split(delimiterChars);

                    return timeDate;                    
                }
                return null;
            }

            set
            {
                // A null expression, or one without text, leaves the editor untouched. Otherwise
                // the lines are joined with newlines and parsed as a date. A parsed date is
                // clamped to the editor's MinDate to MaxDate range before it is shown, and a date
                // that does not parse clears the editor. An empty joined string only checks the
                // date option.
                if (value != null && value.Text != null)
                {
                    ultraOptionSet.CheckedIndex = 0;
                    string sDate = string.Join("\n", value.Text);
                    if (!string.IsNullOrEmpty(sDate))
                    {
                        DateTime date;
                        if (DateTime.TryParse(sDate, out date))
                        {
                            if (date > this.udeTimerDate.MaxDate) date = udeTimerDate.MaxDate;
                            if (date < this.udeTimerDate.MinDate) date = udeTimerDate.MinDate;

                            udeTimerDate.Text = date.ToString();

                        }
                        else
                        {
                            this.udeTimerDate.Text = String.Empty;
                        }
                    }
                }
            }
        }

        public Expression TimeCycle
        {
            get
            {
                // Index 1 is the cycle option. A null numeric value counts as 0, and the unit is
                // the DataValue of the selected combo item. Both go to GetISO8601TimeSpan, and the
                // result is split on newlines. The constructor and ResetProperties both select
                // combo index 0.
                if (ultraOptionSet.CheckedIndex == 1)
                {
                    string timeCycle = BPMN20ModelUtil.GetISO8601TimeSpan((uneTimerCycle.Value ?? 0).ToString(), uceTimerCycle.SelectedItem.DataValue.ToString());
                    Expression _cycle = new Expression();
                    _cycle.Text = timeCycle.Split(delimiterChars);
                    return _cycle;
                }

                return null;
            }

            set
            {
                if (value != null && value.Text != null)
                {


                    ultraOptionSet.CheckedIndex = 1;
                    // Only the first text line is used. It is converted by GetDurationInOldFormat
                    // and split on a space.
                    string[] _cycleSplit = BPMN20ModelUtil.GetDurationInOldFormat(string.Join("\n", new string[] { value.Text[0] })).Split(' ');

                    // Exactly two parts are expected: a number and a unit name. A result such as
                    // "5 <unit>" sets the value 5 and selects the combo item whose tag matches the
                    // parsed unit. Any other part count leaves the editors unchanged.
                    if (_cycleSplit.Length == 2)
                    {
                        string _cycleValue = _cycleSplit[0];
                        uneTimerCycle.Value = _cycleValue;
                        SelectItemComboTimerCycle(EnumStrings.GetTimerCycleFromString(_cycleSplit[1]));
                    }
                }
            }
        }

        /// <summary>
        /// Holds the kind chosen last in ultraOptionSet_ValueChanged. It starts as timeDate, which
        /// matches the default checked index 0.
        /// </summary>
        public TimerDefinitionType TimerType { get { return _timerType; } }

        #endregion

        /// <summary>
        /// Separator used to split converted strings into Expression text lines. The setters join
        /// with the same character.
        /// </summary>
        private char[] delimiterChars = { '\n' };
        private TimerDefinitionType _timerType = TimerDefinitionType.timeDate;

        #region Contructor

        public TimerEventDetailProperties()
        {
            InitializeComponent();
            // Each enum member becomes one combo item, with its data value from GetValueTimerCycle
            // and its display text from GetTimerCycle. The enum member is kept in Tag for reverse
            // lookup.
            foreach (EnumStrings.ComboTimerCycle item in Enum.GetValues(typeof(EnumStrings.ComboTimerCycle)))
            {
                Infragistics.Win.ValueListItem value = this.uceTimerCycle.Items.Add(EnumStrings.GetValueTimerCycle(item), EnumStrings.GetTimerCycle(item));
                value.Tag = item;
            }

            uceTimerCycle.SelectedIndex = 0;
            ultraOptionSet.CheckedIndex = 0;
            // Replaces the display texts of the two designer items: index 0 is the date option and
            // index 1 the cycle option.
            this.ultraOptionSet.Items[0].DisplayText = PrireNor.PM.Resources.General.PropertiesStrings.TimerDate;
            this.ultraOptionSet.Items[1].DisplayText = PrireNor.PM.Resources.General.PropertiesStrings.TimerCycle;
        }


        #endregion
        #region Public Methods

        /// <summary>
        /// Restores the defaults: first unit, date option, zero cycle value and an empty date.
        /// </summary>
        public void ResetProperties()
        {
            uceTimerCycle.SelectedIndex = 0;
            ultraOptionSet.CheckedIndex = 0;
            uneTimerCycle.Value = 0;            
            udeTimerDate.ResetValue();
        }

        #endregion
        #region Methods

        private void CreateTooltip(Control control, string textTitle, string text)
        {
            HelpAttribute attribute = new HelpAttribute(text, ToolTipImage.Information, textTitle, panelEx1.Style.BackColor1.Color, panelEx1.Style.BackColor2.Color);
            this.ultraToolTipManager1.SetUltraToolTip(control, attribute);
        }


        /// <summary>
        /// Scans every item without stopping at a match, so with duplicate tags the last matching
        /// item ends up selected. When nothing matches, the selection stays as it was.
        /// </summary>
        private void SelectItemComboTimerCycle(EnumStrings.ComboTimerCycle value)
        {
            foreach (Infragistics.Win.ValueListItem item in uceTimerCycle.Items)
            {
                if (((EnumStrings.ComboTimerCycle)item.Tag) == value)
                {
                    uceTimerCycle.SelectedItem = item;
                }
            }

        }
        #endregion
        #region Events
        private void upbTimer_MouseClick(object sender, MouseEventArgs e)
        {
            CreateTooltip((Control)sender, PrireNor.PM.Resources.UI.Controls.HelpAttributes.TimerTitle, PrireNor.PM.Resources.UI.Controls.HelpAttributes.TimerDescription);
        }
        #endregion

        /// <summary>
        /// Shows only the editors of the checked option and places them at x 150, y 26. For a
        /// cycle, the unit combo sits 5 pixels right of the number editor; a 60-wide editor puts
        /// the combo at x 215. Any other index changes nothing.
        /// </summary>
        private void ultraOptionSet_ValueChanged(object sender, EventArgs e)
        {
            var uos = (Infragistics.Win.UltraWinEditors.UltraOptionSet)sender;

            if (uos.CheckedIndex == 0)
            {
                this.udeTimerDate.Visible = true;
                this.udeTimerDate.Location = new System.Drawing.Point(150, 26);
                this.uceTimerCycle.Visible = false;
                this.uneTimerCycle.Visible = false;
                this._timerType = TimerDefinitionType.timeDate;
            }
            else
                if (uos.CheckedIndex == 1)
                {
                    this.udeTimerDate.Visible = false;
                    this.uceTimerCycle.Visible = true;
                    this.uneTimerCycle.Visible = true;

                    this.uneTimerCycle.Location = new System.Drawing.Point(150, 26);
                    this.uceTimerCycle.Location = new System.Drawing.Point(150 + this.uneTimerCycle.Width + 5, 26);
                    this._timerType = TimerDefinitionType.timeDuration;
                }
        }
    }
}
