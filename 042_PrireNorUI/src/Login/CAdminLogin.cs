/*
 * Sign-in page for one fixed account: the typed password is paired with domain "domain" and user
 * name "admon" and passed to AuthenticationService.UserAuthenticate with the current HTTP context.
 * A successful result sends the browser to the start page.
 */
using System;

using PrireNor.Authentication.Model;
using PrireNor.Defs.Authentication;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.Login
{
	public class CAdminLogin : PrireNor.UI.WFBiz.CLogin
	{
		protected PrireNor.UI.WFBase.CImageLink lnkBackToLogin;

		#region Web Form Designer generated code

		protected override void CLogin_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				txtPassword.MaxLength = PasswordMaxLength;
				
				//Show welcome message
				ShowMessage(CResourceManager.RM.GetString("CLogin_WelcomeLoginMessage"));
			}
		}
		#endregion

		#region Private methods

		
		protected override void DoAuthentication()
		{
			CredentialsFromUser credentials = new CredentialsFromUser();
			credentials.Domain = "domain";
			credentials.UserName = "admon";
			credentials.Password = this.txtPassword.Text;
			
			credentials.LoginOption = LoginOptions.AlwaysAsk;

			var request = this.AuthenticationService.UserAuthenticate(credentials, this.CurrentHttpContext);

			// On a failed result this method neither redirects nor shows a message.
			if (request.IsAuthenticate)
			{
				RedirectToStartPage();
			}
		}
		#endregion
	}
}
