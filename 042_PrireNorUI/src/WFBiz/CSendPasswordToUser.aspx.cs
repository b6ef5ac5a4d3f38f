/*
 * Builds and sends an email that gives a user their password. On the first request, Page_Load
 * loads the user and their authentication data and fills the To, Subject and Body boxes from the
 * configured notification templates. It replaces name, domain, date and time tokens, and keeps the
 * password in ViewState instead of in the visible text. When the posted h_btnSend value is
 * "SendMail", the page takes the edited box contents and fills the "<password>" token from
 * ViewState. It then validates the address, sends through the mail service and writes a script
 * that closes the window.
 */
#region Imports

using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PrireNor.Commons;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.UI.Util;
using PrireNor.UI.WFBase;

using PrireNor.Organization;
using PrireNor.BL.ExceptionManagement;

using PrireNor.Defs;
using PrireNor.Defs.Mail;

using Prirenor.UtilCommon;

#endregion

namespace PrireNor.UI.WFBiz
{
    public class CSendPasswordToUser : CSite
    {
        #region Controls

        protected System.Web.UI.WebControls.TextBox txtTo;
        protected System.Web.UI.WebControls.TextBox txtSubject;
        protected System.Web.UI.WebControls.TextBox txtBody;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event Handler for the Page Load
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Any request whose h_btnSend value is not exactly "SendMail" is treated as a first
            // display, so the boxes are refilled from the templates.
            if (!this.A.ReadQFString("h_btnSend").Equals("SendMail"))
            {
                // A missing idUser falls back to 0, and that value is passed on to the user and
                // authentication lookups unchanged.
                int idUser = this.A.ReadQFInt("idUser", 0);
                // The value arrives in the query string, where a '+' is decoded as a space, so
                // spaces are turned back into '+' before the string is handed to
                // Encryption.DecryptString.
                string decryptedPassword = this.A.ReadQFString("DecryptedPassword").Replace(" ", "+");

                CUserManager bizUserManager = new CUserManager();
                CUser user = bizUserManager.getUser(idUser);

                CAuthenticationInfo authenticationInfo = AuthenticationService.LoadAuthenticationInfo(idUser);

                // If password was writted as is
                if (!string.IsNullOrEmpty(decryptedPassword))
                {
                    // A supplied value overrides the stored password only for this page;
                    // authenticationInfo is not written back anywhere here.
                    authenticationInfo.Password = Encryption.DecryptString(decryptedPassword);
                }

                string subject = string.Empty;


                string body = string.Empty;
                
                var authenticationOptions = AuthenticationService.GetAuthenticationOptions<PrireNor.Defs.Authentication.PrirenorOptions>();

                // When no options object is returned, subject and body stay empty and the boxes
                // are filled with empty strings.
                if (authenticationOptions != null)
                {
                    subject = authenticationOptions.SentPasswordNotificationSubject;
                    body = authenticationOptions.SentPasswordNotificationBody;
                }

                this.txtTo.Text = user.UserPreferences.ContactEmail;
                // Both ReplaceTokens calls store the same password in ViewState, so the second
                // call only overwrites the first with an equal value.
                this.txtSubject.Text = this.ReplaceTokens(subject, user, authenticationInfo);
                this.txtBody.Text = this.ReplaceTokens(body, user, authenticationInfo);

                bizUserManager.Dispose();
            }
            else
            {
                // Runs on the send postback, after ASP.NET has restored the three boxes with the
                // posted values, so the mail carries whatever the user edited.
                this.SendMailWithPassword(this.txtTo.Text, this.txtSubject.Text, this.txtBody.Text);

                // The script closes the browser window once the send returns; if sending or
                // validation throws, this script is never written.
                this.Response.Write("<script language=\"javascript\">");
                this.Response.Write("window.close();");
                this.Response.Write("</script>");
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Replaces the emails tokens with the relevant data
        /// </summary>
        /// <param name="sString">Email string with tokens</param>
        /// <param name="oUser">User to get data</param>
        /// <param name="oAuthInfo">Authentication info to get the password</param>
        /// <returns>Returns the string with tokens replaced</returns>
        private string ReplaceTokens(string sString, CUser oUser, CAuthenticationInfo oAuthInfo)
        {
            // Replace the tokens
            StringBuilder strBldr = new StringBuilder(sString);
            // Each Replace swaps every occurrence of the token, and tokens not present are left
            // alone. The "<password>" token is deliberately not handled here.
            strBldr.Replace("<username>", oUser.UserName);
            strBldr.Replace("<domain>", oUser.Domain);
            // For example, Domain "CORP" and UserName "jdoe" give "CORP\jdoe", while an empty
            // Domain gives just "jdoe".
            strBldr.Replace("<usernameAndDomain>", oUser.Domain.Length > 0 ? oUser.Domain + @"\" + oUser.UserName : oUser.UserName);
            strBldr.Replace("<fullName>", oUser.FullName);

            // Keeping the password in ViewState means it never appears in the editable body;
            // SendMailWithPassword reads it back on the send postback.
            this.ViewState["UserPassword"] = oAuthInfo.Password;

            // Date and time use the short patterns of the thread's current culture at the moment
            // of rendering, not at send time.
            strBldr.Replace("<date>", DateTime.Now.ToShortDateString());
            strBldr.Replace("<time>", DateTime.Now.ToShortTimeString());

            return strBldr.ToString();
        }

        /// <summary>
        /// Sends an email to a User
        /// </summary>
        /// <param name="sTo">User's email</param>
        /// <param name="sSubject">Notification's subject</param>
        /// <param name="sBody">Notification's body</param>
        protected virtual void SendMailWithPassword(string sTo, string sSubject, string sBody)
        {
            // The stored password is substituted into the body first, and then removed from
            // ViewState, before the address is validated or the mail is sent.
            sBody = sBody.Replace("<password>", this.ViewState["UserPassword"].ToString());
            this.ViewState.Remove("UserPassword");

            // If either address check throws a BLException, the method ends here and no mail is
            // sent.
            this.ValidateInputValues();

            var mailService = ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service;
            mailService.SendEmailBasic(sTo, sSubject, sBody);
        }

        /// <summary>
        /// Validates the inputs introduced by the user
        /// </summary>
        private void ValidateInputValues()
        {
            // Validation reads the posted To box directly and ignores sTo; NullToString with ""
            // turns a null value into an empty string before trimming.
            string contactEmail = UtilCommons.NullToString(this.txtTo.Text, "").Trim();

            // Validate that the user has contact email...
            if (contactEmail.Length == 0)
            {
                throw new BLException(BaseApplicationException.ENumberError.e899_UserAdmon_EmptyContactEmail, CResources.GetResourceString("CUserPropertiesFacade_EmptyContactEmail", "Email is empty, fill \"To\" field with a valid value."));
            }

            // ...and is valid
            if (contactEmail.Length > 0 && !Regex.IsMatch(contactEmail, "([a-z]|[A-Z]|[0-9]|_|-)+([a-z]|[A-Z]|[0-9]|_|-|\\.)*@([a-z]|[A-Z]|[0-9]|_|-|\\.)+"))
            {
                throw new BLException(BaseApplicationException.ENumberError.e900_UserAdmon_InvalidContactEmail, CResources.GetResourceString("CUserPropertiesFacade_InvalidContactEmail", "Email on \"To\" is invalid, write a valid email."));
            }
        }

        #endregion

        #region Web Form Designer generated code

        /// <summary>
        /// Raises OnInit event
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            // InitializeComponent runs before base.OnInit so that Page_Load is attached to Load
            // before the page lifecycle continues.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(Page_Load);
        }

        #endregion
    }
}
