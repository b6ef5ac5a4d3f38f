/*
 * Lets the user pick a registration choice from three radio-styled checkboxes and, for registering
 * later, a reminder delay from a combo box. The constructor builds the designer controls, fills
 * the combo with one captioned item per RegisterRemiderDate value, then sets the panel background
 * image. Checking the register-later option enables the combo and selects its first item, and
 * unchecking it disables and clears the combo. The two read-only properties turn the current
 * control state back into enum values.
 */
using System;
using System.Windows.Forms;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Registration
{
    public partial class AskRegistration : UserControl
    {
        public RegistrationType RegisterType
        {
            get
            {
                // If no option is checked, this falls back to RegisterNow, the same result as when
                // RegisterNow is checked.
                if (rbtnRegistered.Checked)
                    return RegistrationType.isRegistered;
                else if (rbtnRegisterLater.Checked)
                    return RegistrationType.RegisterLater;
                else if (rbtnRegisterNow.Checked)
                    return RegistrationType.RegisterNow;
                else
                    return RegistrationType.RegisterNow;
            }
        }

        public RegisterRemiderDate RegisterReminderDate
        {
            get
            {
                // Matches the selected item's Tag by its string name. Any tag that matches none of
                // the three falls back to Tomorrow.
                if (ucmbOptions.SelectedItem.Tag.ToString() == RegisterRemiderDate.Tomorrow.ToString())
                    return RegisterRemiderDate.Tomorrow;
                else if (ucmbOptions.SelectedItem.Tag.ToString() == RegisterRemiderDate.InTwoWeeks.ToString())
                    return RegisterRemiderDate.InTwoWeeks;
                else if (ucmbOptions.SelectedItem.Tag.ToString() == RegisterRemiderDate.InWeek.ToString())
                    return RegisterRemiderDate.InWeek;
                else
                    return RegisterRemiderDate.Tomorrow;
            }
        }

        public AskRegistration()
        {
           
            InitializeComponent();
            fillOptions();
            pnlBackground.Style.BackgroundImage = RegistrationImages.registroFinal;

        }

        private void fillOptions()
        {
            int i = 0;

            // Each item's Tag holds its enum value, which RegisterReminderDate later reads back.
            foreach (RegisterRemiderDate value in Enum.GetValues(typeof(RegisterRemiderDate)))
            {
                if (value == RegisterRemiderDate.InWeek)
                    ucmbOptions.Items.Add(CaptionStrings.AskRegistration_InaWeek);
                else if (value == RegisterRemiderDate.InTwoWeeks)
                    ucmbOptions.Items.Add(CaptionStrings.AskRegistration_In15days);
                else if (value == RegisterRemiderDate.Tomorrow)
                    ucmbOptions.Items.Add(CaptionStrings.AskRegistration_Tomorrow);

                // i is the index of the item just added, so the Tag goes onto that item.
                ucmbOptions.Items[i].Tag = value;
                i++;
            }
        }


        private void rbtnRegisterLater_CheckedChanged(Object sender, EventArgs e)
        {
            DevComponents.DotNetBar.Controls.CheckBoxX radioButton = (DevComponents.DotNetBar.Controls.CheckBoxX)sender;
            if (radioButton.Checked)
            {
                ucmbOptions.Enabled = true;
                // Selects the first item added, which is the first value Enum.GetValues returned.
                ucmbOptions.SelectedIndex = 0;
            }
            else
            {
                ucmbOptions.Enabled = false;
                ucmbOptions.SelectedIndex = -1;
            }
        }



    }
}
