/*
 * Base class for the login pages that holds shared login state and shows messages. On each load it
 * reads the configured authentication options into three fields exposed by the public properties,
 * and it hides both message labels. Subclasses then show one label with ShowMessage or
 * ShowErrorMessage. When authentication fails, GetAuthenticationErrorMessage turns the exception
 * type into localized text, using GetInvalidPolicyMessage for failed password changes.
 * InitializeComponent is virtual, so derived pages add their own handlers after the base Load
 * handler.
 */
namespace PrireNor.UI.WFBiz
{
    using System;
    using System.Web;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using PrireNor.Defs.Authentication;

    using PrireNor.Authentication.Model;

    using PrireNor.UI.WFBase;

    using PrireNor.Defs;

    using PrireNor.UI.WFBiz;

    public class CLoginBase : CSite
    {
        #region Protected fields
        /// <summary>
        /// The two flags stay false unless options are found and PrireNor authentication is in use;
        /// otherwise iPasswordMaxLength stays 0.
        /// </summary>
        protected bool bSecretQuestionEnabled = false;
        protected bool bLockAccountEnabled = false;
        protected int iPasswordMaxLength;
        #endregion

        #region Public properties

        public bool SecretQuestionEnabled
        {
            get
            {
                return bSecretQuestionEnabled;
            }
        }

        /// <summary>
        /// Returns property value LockAccountEnabled
        /// </summary>
        public bool LockAccountEnabled
        {
            get
            {
                return bLockAccountEnabled;
            }
        }

        public int PasswordMaxLength
        {
            get
            {
                return iPasswordMaxLength;
            }
        }

        #endregion Public properties

        #region Form Controls declaration

        protected Label lblErrorMessage;

        protected Label lblMessage;

        #endregion Form Controls declaration

        #region Events

        /// <summary>
        /// Dispatched when "Load" page event is raised
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event param</param>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // With no options, the three fields keep their initial values.
            var authenticationType = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
            if (authenticationType != null)
            {
                this.bSecretQuestionEnabled = authenticationType.UseSecretQuestion;

                this.bLockAccountEnabled = authenticationType.EnableLockAccount;

                // Secret question and account lock are forced off for any other authentication
                // type, and the maximum length is read only for PrireNor authentication.
                if (!this.IsPrireNorAuthentication())
                {
                    this.bSecretQuestionEnabled = false;
                    this.bLockAccountEnabled = false;
                }
                else
                {
                    this.iPasswordMaxLength = authenticationType.PasswordMaxLength;
                }
            }


            // Both labels start hidden on every load, postbacks included; each Show method then
            // makes exactly one of them visible.
            this.lblMessage.Visible = false;
            this.lblErrorMessage.Visible = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Show error message
        /// </summary>
        /// <param name="sMessage">Message to show</param>
        protected void ShowErrorMessage(string sMessage)
        {
            // The text is HTML-encoded before it goes into the label, and the normal message is
            // hidden so that only one label shows.
            this.lblErrorMessage.Text = HttpUtility.HtmlEncode(sMessage);
            this.lblErrorMessage.Visible = true;
            this.lblMessage.Visible = false;
        }

        /// <summary>
        /// Shows login message
        /// </summary>
        /// <param name="sMessage">Message to show</param>
        protected void ShowMessage(string sMessage)
        {
            this.lblMessage.Text = HttpUtility.HtmlEncode(sMessage);
            this.lblMessage.Visible = true;
            this.lblErrorMessage.Visible = false;
        }

        /// <summary>
        /// Builds an authentication error message from an user exception
        /// </summary>
        /// <param name="ex">User Authentication exception</param>
        /// <returns>Exception Message</returns>
        protected virtual string GetAuthenticationErrorMessage(UserAuthenticationException ex)
        {
            string sErrorMessage = ex.Message;

            // Each known exception type picks a format resource that takes the account name as
            // {0}. For a locked account user1, the locked-account text is formatted with "user1".
            // Unknown types fall back to the exception's own message.
            if (ex is UserInvalidCredentialException || ex is UserNotFoundException)
            {
                sErrorMessage = string.Format(CResourceManager.RM.GetString("CAuthenticManager_InvalidCredential"), ex.SAMAccount);
            }
            else if (ex is UserNotEnabledException)
            {
                sErrorMessage = string.Format(CResourceManager.RM.GetString("CAuthenticManager_NoUserEnabled"), ex.SAMAccount);
            }
            else if (ex is UserExpiredAccountException)
            {
                sErrorMessage = string.Format(CResourceManager.RM.GetString("CAuthenticManager_ExpiredAccount"), ex.SAMAccount);
            }
            else if (ex is UserLockedAccountException)
            {
                sErrorMessage = string.Format(CResourceManager.RM.GetString("CAuthenticManager_LockedAccount"), ex.SAMAccount);
            }
            else if (ex is UserChangePasswordException)
            {
                // Password change failures also pass the policy text as {1}.
                string invalidPolicy = this.GetInvalidPolicyMessage((UserChangePasswordException)ex);

                sErrorMessage = string.Format(CResourceManager.RM.GetString("CAuthenticManager_ErrorChangingPassword"), ex.SAMAccount, invalidPolicy);
            }
            else
            {
                sErrorMessage = ex.Message;
            }

            return sErrorMessage;
        }

        protected string GetInvalidPolicyMessage(UserChangePasswordException ex)
        {
            // Maps the failed policy to a localized explanation; any unknown policy returns the
            // exception message.
            switch (ex.InvalidPolicy)
            {
                case Defs.EInvalidPolicy.MinimumPasswordLength:
                    {
                        var minlength = string.Empty;
                        // The minimum length is read from the options at call time, and the result
                        // is an empty string when options are missing. The maximum uses the value
                        // cached by Page_Load, which is 0 unless PrireNor authentication is on.
                        PrirenorOptions authType = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
                        if (authType != null)
                        {
                            minlength = string.Format(CResourceManager.RM.GetString("CAuthenticManager_InvalidPolicyMinimumLength"), authType.PasswordMinLength);
                        }
                        return minlength;
                    }

                case Defs.EInvalidPolicy.MaximumPasswordLength:
                    return string.Format(CResourceManager.RM.GetString("CAuthenticManager_InvalidPolicyMaximumLength"), this.PasswordMaxLength);

                case Defs.EInvalidPolicy.MustHaveLetters:
                    return CResourceManager.RM.GetString("CAuthenticManager_RequiredLetter");

                case Defs.EInvalidPolicy.MustHaveNumbers:
                    return CResourceManager.RM.GetString("CAuthenticManager_RequiredNumber");

                case Defs.EInvalidPolicy.VerifyPasswordSecuences:
                    return CResourceManager.RM.GetString("CAuthenticManager_VerifyPasswordSecuences");

                case Defs.EInvalidPolicy.EnforcePasswordHistory:
                    return CResourceManager.RM.GetString("CAuthenticManager_EnforcePasswordHistory");

                default:
                    return ex.Message;
            }
        }

        /// <summary>
        /// Indicates if the authentication type is prirenor-authentication
        /// </summary>
        /// <returns>True if authentication is prirenor, false in other case</returns>
        protected bool IsPrireNorAuthentication()
        {
            return AuthenticationService.IsPrirenorAuthentication();
        }

        /// <summary>
        /// Determine if there are more than one domain to work with
        /// </summary>
        /// <returns>True if there are more than one domains in the system</returns>
        protected bool MoreOneDomain()
        {
                // Returns true only when more than one domain is available; a single domain or
                // none gives false.
                if (this.oUserManager.getAvailableDomains().Count > 1)
                {
                    // There are more than one domain
                    return true;
                }
                else
                {
                    return false;
                }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raises the init event
        /// </summary>
        /// <param name="e">Init Param</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            // Handlers are hooked before base.OnInit, so the Load handler is in place before the
            // page's load stage.
            base.OnInit(e);
        }

        /// <summary>
        /// Hook event
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.Page.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
