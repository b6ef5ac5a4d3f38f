/*
 * A user control that gathers registration details into a User object and checks them for the
 * IValidable contract. The constructor builds the controls, then loads the industry and country
 * combos from comma-separated resource text. The User getter copies the current control values
 * into one cached User on every read, and the setter pushes a User's values back into the
 * controls. Validation reads User, checks the fields in a fixed order and shows only the first
 * failure in a modal message box. If a BasicForm was attached through Dialog, a failure also
 * relabels that form's accept button.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Resources;
using PrireNor.PM.Resources.UI.Controls;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Properties;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Registration
{
    public partial class Registration : UserControl, IValidable
    {
        #region Public Properties

        /// <summary>
        /// Cached instance: once the setter stores an object here, later reads of User overwrite
        /// that same object's fields rather than creating a new one.
        /// </summary>
        User user = null;
        public User User
        {
            get
            {
                if (user == null)
                {
                    user = new User();
                }

                user.City = txtCity.Text;
                user.Company = txtCompany.Text;
                // Reading this property needs both combos to have a selected item, because
                // SelectedItem is dereferenced directly.
                user.Country = cmbCountry.SelectedItem.DataValue.ToString();
                user.Industry = cmbIndustry.SelectedItem.DataValue.ToString();
                user.Job = txtJobTitle.Text;
                user.Mail = txtEmail.Text;
                user.Name = txtName.Text;
                user.Password = txtPassword.Text;
                user.SuscribeNewletter = uceNewsletter.Checked;

                return user;
            }
            set
            {
                if (value != null)
                {

                    user = value;

                    txtCity.Text = user.City;
                    txtCompany.Text = user.Company;
                    // Matches on the item's DataValue text, so with duplicate codes the last match
                    // wins and with no match the previous selection stays.
                    foreach (ValueListItem country in cmbCountry.Items)
                    {
                        if (country.DataValue.ToString() == user.Country)
                        {
                            cmbCountry.SelectedItem = country;
                        }
                    }
                    foreach (ValueListItem industry in cmbIndustry.Items)
                    {
                        if (industry.DataValue.ToString() == user.Industry)
                        {
                            cmbIndustry.SelectedItem = industry;
                        }
                    }
                    txtJobTitle.Text = user.Job;
                    txtEmail.Text = user.Mail;
                    txtName.Text = user.Name;
                    uceNewsletter.Checked = user.SuscribeNewletter;
                }
            }
        }

        #endregion

        #region Private Attributes

        /// <summary>
        /// Dialog asociado a esta forma
        /// </summary>
        private BasicForm dialog;

        public BasicForm Dialog
        {
            // Null is ignored, so any dialog attached earlier stays in place.
            set
            {
                if (value != null)
                {
                    dialog = value;
                }
            }
        }

        #endregion

        #region Constructors

        public Registration()
        {
            InitializeComponent();
            // These must run after InitializeComponent, because the combos they fill are created
            // there.
            fillIndustry();
            fillCountry();

            panelEx.Style.BackgroundImage = RegistrationImages.registroFinal;
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Valid Mail
        /// </summary>
        /// <param name="email">The mail to validate</param>
        /// <returns>True if, false if not</returns>
        public bool IsMail(string email)
        {
            string pattern = @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";
            return System.Text.RegularExpressions.Regex.IsMatch(email, pattern);
        }

        private bool validateValue()
        {
            bool result = true;
            // Reading User refreshes the cached object from the controls, so the checks below see
            // what is currently typed.
            user = User;
            string errorMessage = string.Empty;

            // Checks run in this order and only the first failure is reported; with an empty name
            // and an empty city, only the name message appears.
            if ((user.Mail.Trim().Length == 0))
            {
                errorMessage = RegisterStrings.Register_EMail;
            }
            else if (!IsMail(user.Mail))
            {
                errorMessage = RegisterStrings.Register_InvalidEmail;
            }
            else if ((user.Password.Trim().Length == 0))
            {
                errorMessage = RegisterStrings.Register_Password;
            }
            else if (user.Password.CompareTo(txtConfirmPassword.Text) != 0)
            {
                // String.CompareTo is culture-sensitive and case-sensitive, so "Abc" and "abc"
                // count as a mismatch.
                errorMessage = RegisterStrings.Register_InvalidPassword;
            }
            else if ((user.Name.Trim().Length == 0))
            {
                errorMessage = RegisterStrings.Register_Name;
            }
            else if ((user.Company.Trim().Length == 0))
            {
                errorMessage = RegisterStrings.Register_Company;
            }
            else if ((user.Job.Trim().Length == 0))
            {
                errorMessage = RegisterStrings.Register_Job;
            }
            else if ((user.City.Trim().Length == 0))
            {
                errorMessage = RegisterStrings.Register_City;
            }

            // Show the Error Message, if this exist
            if (errorMessage != "")
            {
                // ShowDialog blocks until the user closes the message, so the method returns only
                // after that.
                FrmMessageBox msg = new FrmMessageBox(this, errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                msg.ShowDialog();
                if (dialog != null)
                {
                    dialog.TextAcceptButton = CaptionStrings.Register_TryAgain;
                }

                // Set the validation as error
                result = false;
            }

            return result;

        }

        private void fillIndustry()
        {

            // Lines split on CRLF only; each line must be "dataValue,displayText". Lines with no
            // comma or more than one comma are skipped, which also drops a blank trailing line.
            string[] files = Files.Industries.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string industry in files)
            {
                string[] tmpIndustry = industry.Split(new char[] { ',' });
                if (tmpIndustry.Length == 2)
                {
                    cmbIndustry.Items.Add(tmpIndustry[0], tmpIndustry[1]);
                }
            }
            cmbIndustry.SelectedIndex = 0;
        }

        private void fillCountry()
        {
            string[] files = Files.Countries.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // The index counts only added items, so it matches combo positions even when lines are
            // skipped; with "AR,Argentina", a blank line and "US,United States", US is selected at
            // index 1.
            int index = 0;
            foreach (string country in files)
            {
                string[] tmpCountry = country.Split(new char[] { ',' });
                if (tmpCountry.Length == 2)
                {
                    cmbCountry.Items.Add(tmpCountry[0], tmpCountry[1]);
                    if (tmpCountry[0] == "US")
                    {
                        cmbCountry.SelectedIndex = index;
                    }
                    index++;
                }
            }
        }
        #endregion

        #region IValidable Members

        /// <summary>
        /// Explicit interface implementation, reachable only through an IValidable reference.
        /// </summary>
        bool PrireNor.PM.UI.Controls.Common.IValidable.Validate()
        {
            return validateValue();
        }

        #endregion

        #region IValidable Members

        public bool CanCancel()
        {
            return true;
        }

        #endregion

    }
}
