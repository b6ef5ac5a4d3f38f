/*
 * Change-password page. Every load sets the validators' messages from HTML-encoded resource
 * strings. The first load also fills the domain list with a blank first entry and, for PrireNor
 * authentication, caps both new-password boxes at iPasswordMaxLength. The button calls
 * ChangeAccountPassword only when the compare validator passed; that method hands the domain,
 * user, old and new passwords and the secret question data to AuthenticationService.ChangePassword
 * and reports either success or the authentication error on the page.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;

using PrireNor.Authentication.Model;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Organization;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon;

namespace PrireNor.UI.WFBiz
{
	public class CChangeAccountPassword : CLoginBase
	{
		#region Protected controls
		protected PrireNor.UI.WFBase.CLabel lblTitle;
		protected PrireNor.UI.WFBase.CLabel lblWelcomeMessage;
		protected PrireNor.UI.WFBase.CLabel lblSecretQuestion;
		protected PrireNor.UI.WFBase.CLabel lblSecretAnswer;
		protected PrireNor.UI.WFBase.CLabel lblUsername;
		protected PrireNor.UI.WFBase.CLabel lblOldPassword;
		protected PrireNor.UI.WFBase.CLabel lblNewPassword;
		protected PrireNor.UI.WFBase.CLabel lblNewPasswordConfirmation;
		protected PrireNor.UI.WFBase.CLabel lblChangePasswordLink;
		protected PrireNor.UI.WFBase.CLabel lblDomain;
		protected PrireNor.UI.WFBase.CImageLink lnkBackToLogin;
		protected PrireNor.UI.WFBase.CButtonLogin btnChangePassword;
		protected System.Web.UI.WebControls.TextBox txtUsername;
		protected System.Web.UI.WebControls.DropDownList cbDomains;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtNewPassword;
		protected System.Web.UI.WebControls.TextBox txtNewPasswordConfirmation;
		protected System.Web.UI.WebControls.TextBox txtSecretQuestion;
		protected System.Web.UI.WebControls.TextBox txtSecretAnswer;
		protected PrireNor.UI.WFBase.CLabel lblBackToLogin;
		protected System.Web.UI.WebControls.RequiredFieldValidator usernameValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator newPasswordValidator;
		protected System.Web.UI.WebControls.CompareValidator passwordCompareValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator secretQuestionValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator secretAnswerValidator;
		protected System.Web.UI.WebControls.ValidationSummary changePasswordValidationSummary;
		#endregion

		#region Constructors

		#endregion

		#region Protected methods

		/// <summary>
		/// Try to change the password
		/// </summary>
		protected void ChangeAccountPassword()
		{
			// All values are read as typed, without trimming.
			string sUserName = txtUsername.Text;
			// If nothing is chosen, the first, blank item stays selected, so an empty domain is
			// passed on.
			string sDomain = cbDomains.SelectedItem.Text;
			string sOldPassword = txtPassword.Text;
			string sNewPassword = txtNewPassword.Text;

			//Never pass the null value to change password method, 
			//if the secret question is not enabled, pass an empty string
			string sSecretQuestion = (this.bSecretQuestionEnabled)
				? txtSecretQuestion.Text
				: string.Empty;

			// Both values are forced to empty when secret questions are disabled, even if their
			// boxes hold text.
			string sSecretAnswer = (this.bSecretQuestionEnabled)
				? txtSecretAnswer.Text
				: string.Empty;

			// Only UserAuthenticationException is turned into a page message; any other exception
			// leaves this method.
			try
			{
				AuthenticationService.ChangePassword(
					CurrentHttpContext,
					sDomain,
					sUserName,
					sOldPassword,
					sNewPassword,
					sSecretQuestion,
					sSecretAnswer);

				// Get resource string
				string sMessage = CResources.GetResourceString("CLogin_ChangePasswordSuccesfully", "The password was changed succesfully");
				// Shown only if ChangePassword returned without throwing.
				ShowMessage(sMessage);
			}
			catch (UserAuthenticationException ex)
			{
				ShowErrorMessage(this.GetAuthenticationErrorMessage(ex));
			}
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			this.Load += new System.EventHandler(this.CChangeAccountPassword_Load);

			this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
		}
		#endregion

		#region Event Handlers
		protected void btnChangePassword_Click(object sender, System.EventArgs e)
		{
			// Only the match between the new password and its confirmation is tested here; on a
			// mismatch nothing is sent.
			if (passwordCompareValidator.IsValid)
			{
				this.ChangeAccountPassword();
			}
		}


		protected void CChangeAccountPassword_Load(object sender, System.EventArgs e)
		{
			// Set on every request, postbacks included, so the texts are in place whenever
			// validation runs.
			usernameValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_ValidationError",
				"You must fill the Username field"));

			passwordCompareValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_PasswordsDontMatch",
				"The new password and new password confirmation must be equals"));
			
			newPasswordValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_RequiredNewPassword",
				"You must fill the new password field"));

			secretQuestionValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_RequiredSecretQuestion",
				"You must fill the secret question field"));

			secretAnswerValidator.ErrorMessage = System.Web.HttpUtility.HtmlEncode(CResources.GetResourceString("CLogin_RequiredSecretAnswer",
				"You must fill the secret answer field"));

			// Items are added only on the first request. Adding them on postbacks as well would
			// repeat every domain in the list.
			if (!IsPostBack)
			{
				//Set the domains
				FillDomains();

				//Add the passwords attributes
				if (IsPrireNorAuthentication())
				{
					// Skipped for other authentication types, so the boxes then keep whatever
					// limit the markup sets.
					txtNewPassword.MaxLength = iPasswordMaxLength;
					txtNewPasswordConfirmation.MaxLength = iPasswordMaxLength;				
				}
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Fill domains combo
		/// </summary>
		private void FillDomains()
		{
			// The blank first item makes "no domain" the default choice. Domain names follow in
			// the order returned, each cast to string by the foreach. Example: {"domain","sales"}
			// gives "", "domain", "sales".
			ArrayList domains = ((IBasicUserManager)this.oUserManager).getAvailableDomains();

			cbDomains.Items.Add(string.Empty);

			foreach (string dom in domains)
			{
				cbDomains.Items.Add(dom);
			}
		}
		#endregion
	}
}
