/*
 * A combo box that lists every Implementation enum value under its localized name, next to a
 * picture that attaches a help tooltip to itself when clicked. The constructor fills the combo
 * items, and each item carries its enum value in Tag. The Implementation property reads and writes
 * the selection through those tags.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public partial class ImplementationProperty : UserControl
    {
        #region Attributes
        private string tooltipDescription;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the implementation.
        /// </summary>
        /// <value>The implementation.</value>
        public Implementation Implementation
        {
            get
            {
                // The cast holds because the constructor set every item's Tag to its enum value.
                return (Implementation)this.uceImplementation.SelectedItem.Tag;
            }
            set
            {
                this.SelectImplementation(value);
            }
        }

        /// <summary>
        /// Sets the tooltip text.
        /// </summary>
        /// <value>The text.</value>
        public string TooltipText
        {
            set
            {
                this.tooltipDescription = value;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ImplementationProperty"/> class.
        /// </summary>
        public ImplementationProperty()
        {
			this.InitializeComponent();
            //Llenar implementation types
            foreach (Implementation implementation in System.Enum.GetValues(typeof(Implementation)))
            {
                // The data value is the enum name and the display text is its string from
                // BPMN20EnumStrings. The item that Add returns gets the enum value as its Tag.
                this.uceImplementation.Items.Add(implementation.ToString(), BPMN20EnumStrings.GetImplementation(implementation.ToString())).Tag = implementation;
            }

        }

        private void SelectImplementation(Implementation implementation)
        {
            foreach (ValueListItem listItem in this.uceImplementation.Items)
            {
                // Every item is checked; a value with no matching item leaves the current
                // selection unchanged.
                if ((Implementation)listItem.Tag == implementation)
                {
                    this.uceImplementation.SelectedItem = listItem;
                }
            }
        }

        /// <summary>
        /// Creates a tooltip with the description of the implementation.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="textTitle">The text title.</param>
        /// <param name="text">The text.</param>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            HelpAttribute myInfo = new HelpAttribute(
                text,
                Infragistics.Win.ToolTipImage.Info,
                textTitle,
                this.panelEx.Style.BackColor1.Color,
                this.panelEx.Style.BackColor2.Color);

            // The tooltip is rebuilt on each click, takes its colors from the panel style, and is
            // set on the clicked control.
            this.ultraToolTipManager1.SetUltraToolTip(control, myInfo);
        }

        #region Events
        private void upeImplementation_MouseClick(object sender, MouseEventArgs e)
        {
            // The sender is the picture box, the only control wired to this handler.
            this.CreateTooltip(
                (Control)sender,
                PrireNor.PM.Resources.UI.Controls.HelpAttributes.ImplementationTitle,
                PrireNor.PM.Resources.UI.Controls.HelpAttributes.ImplementationDescription);
        }
        #endregion
    }
}
