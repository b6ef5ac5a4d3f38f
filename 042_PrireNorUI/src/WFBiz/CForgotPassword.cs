/*
 * Password recovery page that mails the user a new random password. With secret questions enabled,
 * the first click runs LookupSecretQuestion, which finds the user by domain and name, shows the
 * stored question, locks those fields and swaps to the recover button; otherwise the recover
 * button is shown at once. RecoverPassword checks the answer when required and sets a new password
 * from Encryption.GenerateRandomPassword(8, 12). It then resets failed attempts, fills the mail
 * from the configured templates with ReplaceTokens, sends it, and only after that saves the
 * authentication info.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PrireNor.Authentication.Model;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Mail;
using PrireNor.Defs.Organization;
using PrireNor.Organization;
using PrireNor.UI.WFBase;
using PrireNor.Commons;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.UI.WFBiz
{
	public class CForgotPassword : CLoginBase
	{
		#region Protected controls
		protected PrireNor.UI.WFBase.CLabel lblTitle;
		protected PrireNor.UI.WFBase.CLabel lblUsername;
		protected System.Web.UI.WebControls.TextBox txtUsername;
		protected PrireNor.UI.WFBase.CLabel lblDomain;
		protected System.Web.UI.WebControls.DropDownList cbDomains;
		protected PrireNor.UI.WFBase.CLabel lblSecretQuestion;
		protected System.Web.UI.WebControls.TextBox txtSecretQuestion;
		protected PrireNor.UI.WFBase.CLabel lblSecretAnswer;
		protected System.Web.UI.WebControls.TextBox txtSecretAnswer;
		protected PrireNor.UI.WFBase.CImageLink lnkBackToLogin;
		protected PrireNor.UI.WFBase.CButtonLogin btnRecoverPassword;
		protected PrireNor.UI.WFBase.CButtonLogin btnLookupSecretQuestion;
		protected HtmlTableRow trSecretQuestionField;
		protected HtmlTableRow trSecretAnswerField;
		protected System.Web.UI.WebControls.RequiredFieldValidator secretAnswerValidator;
		protected System.Web.UI.WebControls.ValidationSummary forgotPasswordValidationSummary;
		protected System.Web.UI.WebControls.RequiredFieldValidator usernameValidator;
		#endregion

		#region Constructors
		#endregion

		#region Web Form Designer generated code
		override protected void InitializeComponent()
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			base.InitializeComponent();
			this.Load += new System.EventHandler(this.CForgotPassword_Load);
			this.btnRecoverPassword.Click += new System.EventHandler(this.btnRecoverPassword_Click);
			this.btnLookupSecretQuestion.Click += new System.EventHandler(this.btnLookupSecretQuestion_Click);
		}
		#endregion

		#region Event Handlers
		private void CForgotPassword_Load(object sender, System.EventArgs e)
		{
			usernameValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_ValidationError",
				"You must fill the Username field"));

			secretAnswerValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_RequiredSecretAnswer",
				"You must fill the secret answer field"));

			// Reset only on the first request; on postbacks this handler does not overwrite the
			// changes made by the lookup step.
			if (!IsPostBack)
			{
				//Set the domains
				FillDomains();

				//Reset the controls visibility
				trSecretAnswerField.Visible = false;
				trSecretQuestionField.Visible = false;
				
				//If the secret question is enabled, show the lookup secret question button
				if (this.bSecretQuestionEnabled)
				{
					btnLookupSecretQuestion.Visible = true;
					btnRecoverPassword.Visible = false;
				}
				else
				{
					btnRecoverPassword.Visible = true;
					btnLookupSecretQuestion.Visible = false;				
				}
			}
		}

		/// <summary>
		/// Only one of the two buttons is visible at a time, as set on the first load and by
		/// LookupSecretQuestion.
		/// </summary>
		private void btnRecoverPassword_Click(object sender, System.EventArgs e)
		{
			RecoverPassword();
		}

		private void btnLookupSecretQuestion_Click(object sender, System.EventArgs e)
		{
			LookupSecretQuestion();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Lookups the secret question and if it exists shows the required controls in the interface
		/// </summary>
		private void LookupSecretQuestion()
		{
			string strUsername = txtUsername.Text;
			// Empty when the blank entry is chosen, and getUser then receives an empty domain.
			string strDomain = cbDomains.SelectedItem.Text;

			try
			{
				CUserManager usrManager = new CUserManager();
				// When no user matches, the page still moves to the recover step, but the question
				// rows stay hidden.
				CUser user = usrManager.getUser(strDomain, strUsername);

				if (user != null)
				{
					//Loads the users information
					CAuthenticationInfo authInfo = this.AuthenticationService.LoadAuthenticationInfo(user.Id);
					string strSecretQuestion = authInfo.SecretQuestion;

					// Username and domain are frozen so the recover step uses the same account
					// whose question was shown.
					txtUsername.ReadOnly = true;
					cbDomains.Enabled = false;						
					
					txtSecretQuestion.Text = strSecretQuestion;
					txtSecretQuestion.Enabled = true;
					
					txtSecretAnswer.Enabled = true;
					// A null question also counts as non-empty here and shows the rows; only an
					// empty string keeps them hidden.
					if (strSecretQuestion != string.Empty)
					{
						trSecretAnswerField.Visible = true;
						trSecretQuestionField.Visible = true;
					}
				}

				btnRecoverPassword.Visible = true;
				btnLookupSecretQuestion.Visible = false;
				txtUsername.Enabled = false;
				cbDomains.Enabled = false;
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Try to recover the password if the user's enter correct 
		/// </summary>
		protected void RecoverPassword()
		{
			string strUsername = txtUsername.Text;
			string strDomain = cbDomains.SelectedItem.Text;
			// The answer is read even when its row is hidden, but it is used only if
			// bSecretQuestionEnabled is set.
			string strAnswer = txtSecretAnswer.Text;

			try
			{
				CUserManager usrManager = new CUserManager();
				CUser user = usrManager.getUser(strDomain, strUsername);

				// An unmatched user skips everything below and still gets the success message.
				if (user != null)
				{
					//Check the secret question if enabled
					if (bSecretQuestionEnabled 
						&& !AuthenticationService.VerifySecretAnswer(strDomain, strUsername, strAnswer))
					{
						
						// Returns before any password is generated, so the stored password stays
						// as it was.
						ShowErrorMessage(CResources.GetResourceString("CForgotPassword_InvalidAnswer", "The answer is incorrect"));
						return;
					}

					//Generate the new password
					CAuthenticationInfo oAuthInfo = AuthenticationService.LoadAuthenticationInfo(user.Id);
					// Set before ReplaceTokens runs, so <password> in the mail becomes this value.
					// The object is saved only after the mail call, so a MailerException skips
					// saving the new password.
					oAuthInfo.Password = Encryption.GenerateRandomPassword(8, 12);

					//Reset the failed login attempts
					oAuthInfo.FailedLoginAttempts = 0;

					//Get the required options
					String sSubject = string.Empty;
					String sBody = string.Empty;
					PrirenorOptions optionsPrirenor = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
					// Without options, the subject and body stay empty and the mail is still sent.
					if (optionsPrirenor != null)
					{
						sSubject = ReplaceTokens(optionsPrirenor.PasswordReminderNotificationSubject, user, oAuthInfo);
						sBody = ReplaceTokens(optionsPrirenor.PasswordReminderNotificationBody, user, oAuthInfo);
					}

					//Send the notification
					ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailBasic(user.UserPreferences.ContactEmail, sSubject, sBody);								

					//Update the user authinfo object
					AuthenticationService.PersistAuthenticationInfo(oAuthInfo);
				}

				// Get resource string for message and show it
				string sMessage = CResources.GetResourceString("CForgotPassword_ReminderSuccessfully",
					"The passsword was sent to your registered mail.");

				ShowMessage(sMessage);
			}
			//Wrong email address
			catch (PrireNor.WFES.ExceptionManagement.WFE.MailerException)
			{
				// Show error message
				ShowErrorMessage(CResources.GetResourceString("CForgotPassword_ErrorSendingMail",
					"The mail could not be sent"));
			}

			//Unexpected error
			catch (System.Exception)
			{
				// Any other exception is rethrown as is, with its stack trace kept.
				throw;
			}
		}
		/// <summary>
		/// Fill domains combo
		/// </summary>
		private void FillDomains()
		{
			ArrayList domains = ((IBasicUserManager)this.oUserManager).getAvailableDomains();

			// The blank first item makes "no domain" the default selection.
			cbDomains.Items.Add(string.Empty);

			foreach (string dom in domains)
			{
				cbDomains.Items.Add(dom);
			}
		}
		/// <summary>
		/// Do the replace tokens for the notification used when sends a password reminder
		/// </summary>
		/// <param name="sString"></param>
		/// <param name="oUser"></param>
		/// <param name="oAuthInfo"></param>		
		private string ReplaceTokens(string sString, CUser oUser, CAuthenticationInfo oAuthInfo)
		{
			// Tokens are replaced in order and case-sensitively, so only "<fullName>" with this
			// exact casing matches. Example: user "jdoe" in domain "sales" turns
			// "<usernameAndDomain>" into "sales\jdoe", or into "jdoe" if the domain is empty. Date
			// and time use the server's current culture short formats.
			StringBuilder sStringBuilder = new StringBuilder(sString);
			sStringBuilder.Replace("<username>", oUser.UserName);
			sStringBuilder.Replace("<domain>", oUser.Domain);
			sStringBuilder.Replace("<usernameAndDomain>", oUser.Domain.Length > 0 ? oUser.Domain + "\\" + oUser.UserName : oUser.UserName);
			sStringBuilder.Replace("<fullName>", oUser.FullName);
			sStringBuilder.Replace("<password>", oAuthInfo.Password);
			sStringBuilder.Replace("<date>", DateTime.Now.ToShortDateString());
			sStringBuilder.Replace("<time>", DateTime.Now.ToShortTimeString());
						
			return sStringBuilder.ToString();
		}

		#endregion
	}
}
