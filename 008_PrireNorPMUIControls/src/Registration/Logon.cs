/*
 * A login panel that collects an email and a password and serves as a validable step inside a
 * dialog. The User getter builds a new User from the text boxes on every call, while the setter
 * fills only the email box. Validation, reached through IValidable.Validate, rejects an empty
 * email first and then an empty password. It shows a message box for the first empty field and, if
 * a dialog was supplied, changes that dialog's accept button text.
 */
using System.Windows.Forms;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Common;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Registration
{
    public partial class Logon : UserControl, IValidable
    {
        #region Attributes
        /// <summary>
        /// Holds the User built during the last validation.
        /// </summary>
        private User user;

        /// <summary>
        /// Basic form whose accept button text is set when validation fails
        /// </summary>
        private BasicForm dialog;
        #endregion

        #region Properties

        /// <summary>
        /// User Data
        /// </summary>
        public User User
        {
            get
            {
                // A new object on each call, so changes made to it never reach the text boxes.
                User user = new User();
                user.Mail = this.txtEmail.Text;
                user.Password = this.txtPassword.Text;
                return user;
            }
            set
            {
                // Null leaves the email box as it is; the password box is never filled from a
                // User.
                if (value != null)
                    this.txtEmail.Text = value.Mail;
            }
        }

        /// <summary>
        /// Dialog to Set Text
        /// </summary>
        public BasicForm Dialog
        {
            set
            {
                // Null is ignored, so once a dialog is set it can't be cleared through this
                // property.
                if (value != null)
                    this.dialog = value;
            }
        }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public Logon()
        {
			this.InitializeComponent();
            this.panelEx.Style.BackgroundImage = PrireNor.PM.Resources.UI.Controls.RegistrationImages.registroFinal;
            this.ultraPictureBox.Image = PrireNor.PM.Resources.UI.Controls.RegistrationImages.regFinaltxt;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Validate the fields entry
        /// </summary>
        /// <returns></returns>
        private bool validateValue()
        {
            bool IsValid = true;
            this.user = this.User;
            string messageText = "";

            // Only exactly empty text fails, so whitespace passes. The email is checked first, so
            // when both are empty only the email message is shown.
            if (user.Mail == "")
            {
                messageText =
                    PrireNor.PM.Resources.UI.Controls.RegisterStrings.Register_EMail;
            }
            else if (user.Password == "")
            {
                messageText = PrireNor.PM.Resources.UI.Controls.RegisterStrings.Register_Password;
            }

            if (messageText != "")
            {
                FrmMessageBox message = new FrmMessageBox(
                    this,
                    messageText,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                message.ShowDialog();
                // Without a dialog the message still appears, but no button text changes.
                if (this.dialog != null)
                    this.dialog.TextAcceptButton = PrireNor.PM.Resources.UI.Controls.CaptionStrings.Register_TryAgain;

                IsValid = false;
            }

            return IsValid;
        }
        #endregion Methods

        /// <summary>
        /// Open the url that request forgot password process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkForgotPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to open the address is swallowed, so the click then does nothing
                // visible.
                OS.OpenUrl(PrireNor.PM.Resources.UI.Controls.Messages.ForgotPasswordUrl);
            }
            catch
            {
            }
        }

        #region IValidable Members

        /// <summary>
        /// An explicit interface member, reachable only through an IValidable reference.
        /// </summary>
        bool IValidable.Validate()
        {
            return validateValue();
        }

        #endregion

        /// <summary>
        /// Determines whether this instance can cancel.
        /// </summary>
        /// <returns></returns>
        public bool CanCancel()
        {
            // Cancelling is always allowed.
            return true;
        }
    }
}
