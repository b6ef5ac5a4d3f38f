/*
 * Presents a dictionary of key and display text pairs as a drop-down list headed by a "None"
 * entry, and exposes the key of the chosen entry. The constructor fills the list, SelectedKey
 * reads or selects by the key stored in each item's Tag, and clicking the help picture attaches an
 * info tooltip to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using PrireNor.PM.Resources.General;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win.UltraWinToolTip;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public partial class ComboProperty : UserControl
    {

        #region Properties
        
        /// <summary>
        /// The "None" entry gets no Tag, so selecting it, or having nothing selected, yields an
        /// empty string.
        /// </summary>
        public string SelectedKey
        {
            get
            {
                if (this.uceOptions.SelectedItem == null || this.uceOptions.SelectedItem.Tag == null)
                    return String.Empty;
                else
                    return this.uceOptions.SelectedItem.Tag.ToString();
            }
            set
            {
                // Starts from "None" so an empty or unmatched key ends there; otherwise the first
                // item whose Tag string equals value under String.CompareTo is selected.
                this.uceOptions.SelectedIndex = 0;
                if (string.IsNullOrEmpty(value) == false)
                {
                    foreach (ValueListItem item in this.uceOptions.Items)
                    {
                        if (item.Tag != null && item.Tag.ToString().CompareTo(value) == 0)
                        {
                            this.uceOptions.SelectedItem = item;
                            break;
                        }
                    }
                }
            }
        }
        public string Title
        {
            set { this.ulTitle.Text = value; }
        }

        #endregion

        #region Constructors
        
        /// <summary>
        /// options must not be null; each key becomes item data and Tag, each value the display
        /// text.
        /// </summary>
        public ComboProperty(Dictionary<string, string> options)
        {
            this.InitializeComponent();
            this.ShowOptions(options);
        }

        #endregion

        #region Private methods
       
        /// <summary>
        /// Loads the given options into the combo
        /// </summary>
        private void ShowOptions(Dictionary<string, string> options)
        {
            // Added before the dictionary items so that index 0 is always the "None" entry.
            this.uceOptions.Items.Add("", PropertiesStrings.None);            
            foreach(KeyValuePair<string, string> item in options)
                this.uceOptions.Items.Add(item.Key, item.Value).Tag = item.Key;
            
            this.uceOptions.SelectedIndex = 0;
        }

        private void CreateTooltip(Control control, string textTitle, string text)
        {
            using (HelpAttribute tooltip = new HelpAttribute(
                                text,
                                ToolTipImage.Info,
                                textTitle
                                , this.panelEx.Style.BackColor1.Color
                                , this.panelEx.Style.BackColor2.Color))
            {

                this.ultraToolTipManager1.SetUltraToolTip(control, tooltip);
            }
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Each click sets the tooltip again on the clicked picture, using the process reference
        /// caption and description.
        /// </summary>
        private void upbHelp_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender, PropertiesStrings.ProcessRef, HelpAttributes.ProcessRefDescription);
        }
        #endregion



    }
}
