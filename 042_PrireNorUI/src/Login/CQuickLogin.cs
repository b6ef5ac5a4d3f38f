/*
 * Sign-in page that keeps a redirect target and then authenticates a chosen user. Each load may
 * store the query-string redirect in a 30-minute "redirect" cookie and sets bIsMultiDomain from
 * the available domains. The first load shows a user drop-down when there are at most
 * MAX_USERS_TO_SHOW_COMBO active users, and a text box otherwise, either one preset to the "admon"
 * entry. DoAuthentication reads the control that this same count selects, splits the domain from
 * the user, authenticates, and redirects to the cookie path only if IsLocalRedirect accepts it.
 */
using System;
using System.Collections;
using System.Web;

using PrireNor.Defs;
using PrireNor.UI.Util;
using PrireNor.UI.WFBase;
using PrireNor.Defs.Organization;
using PrireNor.Organization;

namespace PrireNor.UI.Login
{
	public class CQuickLogin : PrireNor.UI.WFBiz.CLogin
	{
		protected System.Web.UI.WebControls.DropDownList cbUsers;
		protected string sDefaultDomain = "domain";
		/// <summary>
		/// Max users to show combo users
		/// </summary>
		protected int MAX_USERS_TO_SHOW_COMBO = 100;
		/// <summary>
		/// False only when the single available domain is "domain" in any letter case. It is also
		/// false when no domains come back, because it then keeps its default.
		/// </summary>
		protected bool bIsMultiDomain;

		#region Web Form Designer generated code

		protected override void CLogin_Load(object sender, System.EventArgs e)
		{
			HttpCookie redirectPath = Request.Cookies.Get("redirect");

			#region Check Authenticate

			//Strange check the values returned
			if (this.A.ReadQFString("redirect").Length > 0 && !this.A.ReadQFString("redirect").EndsWith("default.aspx") && this.A.ReadQFString("redirect").ToUpper().IndexOf("FRAMEURL") > 0 && redirectPath == null)
			{
				redirectPath = new HttpCookie("redirect");
				redirectPath.Value = this.A.ReadQFString("redirect");
			}
			else if (this.A.ReadQFString("redirect").Length > 0 && this.A.ReadQFString("redirect").EndsWith("defaulthtml.aspx"))//Added for defaulthtml.aspx redirection
			{
				redirectPath = new HttpCookie("redirect");
				redirectPath.Value = this.A.ReadQFString("redirect");
			}
			else if (this.A.ReadQFString("redirect").Length > 0 && this.A.ReadQFString("redirect").EndsWith("index.html"))//Added for index.html redirection
			{
				redirectPath = new HttpCookie("redirect");
				redirectPath.Value = this.A.ReadQFString("redirect");
			}
			
			if (redirectPath != null)
			{
				// Also applied to an incoming cookie, so each load renews its 30-minute lifetime.
				redirectPath.Expires = DateTime.Now.AddMinutes(30);
				redirectPath.Value = SecurityUtils.HTTPResponseSplitting(redirectPath.Value);
				Response.Cookies.Add(redirectPath);
			}

			ArrayList usersDomains = ((IBasicUserManager)this.oUserManager).getAvailableDomains();
			// Example: domains {"DOMAIN"} give false, while {"sales"} or {"domain","sales"} give
			// true.
			if (usersDomains.Count == 1)
			{
				//Only has default domain
				if (usersDomains[0].ToString().ToLower().Equals("domain"))
				{
					bIsMultiDomain = false;
				}
				else
				{
					bIsMultiDomain = true;
				}
			}
			else if (usersDomains.Count > 1)
			{
				bIsMultiDomain = true;
			}

			#endregion
			
			if (!IsPostBack)
			{
				//Show welcome message
				ShowMessage(CResourceManager.RM.GetString("CLogin_WelcomeLoginMessage"));
				
				cbUsers.Visible = false;
				txtUsername.Visible = false;

				//If exists max users to show combo, will show the combo, otherwise will show a textbox
				if (this.oUserManager.getActiveUsersCount() <= MAX_USERS_TO_SHOW_COMBO)
				{
					cbUsers.Visible = true;
					fillUsersCombo();
					cbUsers.Text = bIsMultiDomain ? "domain\\admon" : "admon";
				}
				else
				{
					txtUsername.Text = bIsMultiDomain ? "domain\\admon" : "admon";
					txtUsername.Visible = true;
				}
			}
		}
		#endregion

		#region Private methods

		protected override void DoAuthentication()
		{
			string sDomain = "";
			string sUserName = "";
			// Repeats the count test from CLogin_Load, so the value is read from the control that
			// was shown.
			string sUserNameAndDomain = (this.oUserManager.getActiveUsersCount() <= MAX_USERS_TO_SHOW_COMBO) ? cbUsers.Text : txtUsername.Text;

			//Gets the domain and username from "domain\user" format
			if (bIsMultiDomain)
			{
				// Example: "sales\jdoe" or "sales/jdoe" gives domain "sales"; input with neither
				// separator leaves the domain empty.
				if (sUserNameAndDomain.Contains("\\"))
				{
					sDomain = sUserNameAndDomain.Split('\\')[0];
				}
				else if (sUserNameAndDomain.Contains("/"))
				{
					sDomain = sUserNameAndDomain.Split('/')[0];
				}
			}
			else
			{
				sDomain = sDefaultDomain; //this is the default domain
			}

			//Usernames can't has the character \ so there is no problem to do 
			//a new Split('\\') here
			if (sUserNameAndDomain.Contains("\\"))
			{
				sUserName = sUserNameAndDomain.Split('\\')[1];
			}
			else if(sUserNameAndDomain.Contains("/"))
			{
				sUserName = sUserNameAndDomain.Split('/')[1];
			}
			else
			{
				sUserName = sUserNameAndDomain;
			}

			//First try
			try
			{
                var user = new PrireNor.Defs.Authentication.CredentialsFromUser();
                user.Domain = sDomain;
                user.UserName = sUserName;
                user.Password = "";
                user.LoginOption = PrireNor.Authentication.Model.LoginOptions.AlwaysAsk;
                // The return value is not read. Reaching the redirect code counts as success, and
                // only a UserAuthenticationException leads to the error message.
                this.AuthenticationService.UserAuthenticate(user, CurrentHttpContext);

                HttpCookie redirectPathSuccess = Request.Cookies.Get("redirect");
				if (redirectPathSuccess != null)
				{
					string notEncodedPath = redirectPathSuccess.Value;
					// Drops the cookie from the outgoing response before redirecting, so a cookie
					// added in CLogin_Load on this request is not sent.
					Response.Cookies.Remove("redirect");
					if (IsLocalRedirect(notEncodedPath))
					{
						Response.Redirect(notEncodedPath);
					}
					else
					{
						RedirectToStartPage();
					}
				}
				else 
				{
					RedirectToStartPage();
				}
			}
			catch (UserAuthenticationException ex)
			{
                ShowErrorMessage(this.GetAuthenticationErrorMessage(ex));					
			}

		}

		/// <summary>
		/// Accepts an absolute http or https URL only when its host matches the request host,
		/// ignoring case. Any other string must not start with "//", "/\" or "\". Example:
		/// "/app/home.aspx" passes, while "//other.example/x" fails.
		/// </summary>
		private bool IsLocalRedirect(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			foreach (char c in url)
			{
				if (char.IsControl(c))
				{
					return false;
				}
			}
			string trimmed = url.Trim();
			Uri absolute;
			if (Uri.TryCreate(trimmed, UriKind.Absolute, out absolute))
			{
				return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
					&& string.Equals(absolute.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
			}
			return !trimmed.StartsWith("//") && !trimmed.StartsWith("/\\") && !trimmed.StartsWith("\\");
		}

		private void fillUsersCombo()
		{
			var usersCol = ((IBasicUserManager)oUserManager).GetActiveUsers((string)null);
			foreach (CUser oUser in usersCol)
			{
				if (bIsMultiDomain)
				{
					cbUsers.Items.Add(oUser.Domain + "\\" + oUser.UserName);
				}
				else
				{
					cbUsers.Items.Add(oUser.UserName);
				}
			}
		}
		#endregion
	}
}
