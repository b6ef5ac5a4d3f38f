using System;
using System.Collections;
using System.Text;

using PrireNor.Authentication.Model;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Mail;
using PrireNor.Defs.Organization;
using PrireNor.Organization;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.UI.WFBiz
{
	public class CLockedAccount : CLoginBase
	{
		#region Protected controls

		protected PrireNor.UI.WFBase.CLabel lblTitle;
		protected PrireNor.UI.WFBase.CLabel lblUsername;
		protected System.Web.UI.WebControls.TextBox txtUsername;
		protected PrireNor.UI.WFBase.CLabel lblDomain;
		protected System.Web.UI.WebControls.DropDownList cbDomains;
		protected PrireNor.UI.WFBase.CLabel lblPassword;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected PrireNor.UI.WFBase.CLabel lblObservation;
		protected System.Web.UI.WebControls.TextBox txtObservation;
		protected PrireNor.UI.WFBase.CImageLink lnkBackToLogin;
		protected PrireNor.UI.WFBase.CButtonLogin btnUnlockAccount;
		protected System.Web.UI.WebControls.RequiredFieldValidator usernameValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator observationValidator;
		protected System.Web.UI.WebControls.ValidationSummary lockedAccountValidationSummary;
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		override protected void InitializeComponent()
		{
			base.InitializeComponent();
			this.Load += new System.EventHandler(this.CLockedAccount_Load);
			this.btnUnlockAccount.Click += new System.EventHandler(this.btnUnlockAccount_Click);
		}
		#endregion

		#region Event Handlers
		protected void CLockedAccount_Load(object sender, System.EventArgs e)
		{
            // Set on every request, postbacks included.
            usernameValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_ValidationError", "You must fill the Username field"));

            observationValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_RequiredObservation",
                "You must fill the observation field"));

            if (!IsPostBack)
            {
                //Set the domains
                FillDomains();
            }
		}
        protected void btnUnlockAccount_Click(object sender, System.EventArgs e)
        {
            SendUnlockAcccountRequest();
        }

		protected void SendUnlockAcccountRequest()
		{
			string sUsername = txtUsername.Text;
			// Empty when the blank entry is selected.
			string sDomain = cbDomains.SelectedItem.Text;
			string sPassword = txtPassword.Text;
			string sObservation = txtObservation.Text;
			// Example: domain "sales" and user "jdoe" give "sales\jdoe", and the blank domain
			// gives "jdoe". sendMailToAdmon looks the user up by this string.
			string sUserNameAndDomain = (sDomain.Length > 0) ? sDomain + "\\" + sUsername : sUsername;
			
			try
			{
				AuthenticationService.SendUnlockAccountRequest(sDomain, sUsername, sPassword, sObservation);

				// Get resource string for message and show it
				string sMessage = CResources.GetResourceString("CLogin_UnlockAccountSuccesfully",
					"The unlock account request has been sent to the Administrator");

				// Shown before the mail step; after a sent mail, ClearForm shows a second message.
				ShowMessage(sMessage);

				// Stays false when no options are returned, so no mail is attempted.
				Boolean bSendMailOnUserRequest = false;
				PrirenorOptions optionsPrirenor = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
				if (optionsPrirenor != null)
				{
					bSendMailOnUserRequest = optionsPrirenor.SendMailOnUserRequest;
				}


				if (bSendMailOnUserRequest)
				{
					// After the request is sent, try to send an email 
					sendMailToAdmon(sUserNameAndDomain, sObservation);
				}
			}
	
			catch (UserAuthenticationException ex)
			{
				// Get error message and show
                this.ShowErrorMessage(this.GetAuthenticationErrorMessage(ex));		
			}
		}

		/// <summary>
		/// Send an email to the user admon to notify of the nue unlock account request
		/// </summary>
		protected void sendMailToAdmon(string sUserNameAndDomain, string sObservation)
		{
			CUserManager usrManager = new CUserManager();
			CUser user = usrManager.getUser(sUserNameAndDomain);

			String sSubject = String.Empty;
			String sBody = String.Empty;
			String sUserMail = String.Empty;

			PrirenorOptions optionsPrirenor = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
			// Without options, the subject, body and recipient all stay empty.
			if (optionsPrirenor != null)
			{
				sSubject = replaceTokens(optionsPrirenor.UnlockRequestNotificationSubject, user, sObservation);
				sBody = replaceTokens(optionsPrirenor.UnlockRequestNotificationBody, user, sObservation);
				// The recipient also passes through replaceTokens, so UserAdminMail may itself
				// contain tokens.
				sUserMail = replaceTokens(optionsPrirenor.UserAdminMail, user, sObservation);
			}

			try
			{
				// Send the mail
				ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailBasic(sUserMail, sSubject, sBody);
				// Once the mail has been sent, clear the form
				ClearForm();
			}
			catch (PrireNor.WFES.ExceptionManagement.WFE.MailerException)
			{
				// The form is not cleared on this path, so the entered values stay on the page.
				String sMessage = CResourceManager.RM.GetString("CAuthenticManager_RequestSentButCantSendMail");
				ShowErrorMessage(sMessage);
			}
			// Reached after both the sent path and the MailerException path.
			usrManager.Dispose();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Fill domains combo
		/// </summary>
		private void FillDomains()
		{
			ArrayList domains = ((IBasicUserManager)this.oUserManager).getAvailableDomains();

			// The blank first item keeps "no domain" as the default selection, and ClearForm
			// returns to it.
			cbDomains.Items.Add(string.Empty);

			foreach (string dom in domains)
			{
				cbDomains.Items.Add(dom);
			}
		}

		/// <summary>
		/// Clear all fields
		/// </summary>
		private void ClearForm()
		{
			ShowMessage(CResourceManager.RM.GetString("CAuthenticManager_UnlockAccountMailSended"));
			txtUsername.Text = string.Empty;
			// Index 0 is the blank entry that FillDomains adds first, so no domain is selected
			// afterwards.
			cbDomains.SelectedIndex = 0;
			txtPassword.Text = string.Empty;
			txtObservation.Text = string.Empty;
		}

		/// <summary>
		/// Do the replace tokens for the sent the mail
		/// </summary>
		/// <param name="sString"></param>
		/// <param name="oUser"></param>
		/// <param name="sObservation"></param>
		/// <returns></returns>
		private string replaceTokens(string sString, CUser oUser, string sObservation)
		{
			// Replacements run in order and are case-sensitive, so the lowercase "<fullname>" is
			// the only spelling matched here. "<usernameAndDomain>" is replaced first and does not
			// contain the exact text "<username>". Date and time use the server's current culture
			// short formats.
			StringBuilder sb = new StringBuilder(sString);
			sb.Replace("<usernameAndDomain>", oUser.Domain.Length > 0 ? oUser.Domain + "\\" + oUser.UserName : oUser.UserName);
			sb.Replace("<username>", oUser.UserName);
			sb.Replace("<domain>", oUser.Domain);
			sb.Replace("<fullname>", oUser.FullName);
			sb.Replace("<observation>", sObservation);
			sb.Replace("<date>", DateTime.Now.ToShortDateString());
			sb.Replace("<time>", DateTime.Now.ToShortTimeString());

			return sb.ToString();
		}

		#endregion

	}
}
