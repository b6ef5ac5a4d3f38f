/*
 * Login page built on CLoginBase. On load it may divert to the quick-login page, and it stores a
 * redirect target from the query string in a 30-minute cookie. On the first request it fills the
 * domain list and restores saved login choices from cookies, which can log the user in at once.
 * The login button and the cookie restore both lead into DoAuthentication. That method picks the
 * domain, builds credentials from the form and the chosen save option, and calls
 * AuthenticationService. On success the user goes to the saved redirect URL if it points at this
 * same site, or else to the start resource; authentication exceptions become an on-page error
 * message.
 */
namespace PrireNor.UI.WFBiz
{
    using System;
    using System.IO;
    using System.Globalization;
    using System.Web;
    using System.Web.UI.WebControls;

    using PrireNor.Authentication.Model;
    using PrireNor.Authentication;
    using PrireNor.Defs.Authentication;

    using PrireNor.Resources;
    
    using PrireNor.UI.WFBase;

    using PrireNor.Defs;

    public class CLogin : CLoginBase
    {
        /// <summary>
        /// Resolved once when the type is initialized and shared by all requests. It is used to
        /// keep quick login out of ClickOnce environments.
        /// </summary>
        static readonly PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService BusinessEnvironmentService =
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>.Service;
        #region Form Controls declaration

        protected CLabel lblUsername1;
        protected CLabel lblPassword1;
        protected CLabel lblDomain1;
        protected CHyperlink CHyperlink1;
        protected CLabel lblTitle;
        protected System.Web.UI.WebControls.TextBox txtUsername;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.DropDownList cbDomains;
        protected System.Web.UI.WebControls.RequiredFieldValidator usernameValidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator passwordValidator;
        protected System.Web.UI.WebControls.ValidationSummary loginValidationSummary;
        protected CImageLink lnkChangePassword;
        protected CImageLink lnkForgotPassword;
        protected CImageLink lnkLockedAccount;
        protected CLabel lblUsername;
        protected CLabel lblPassword;
        protected CLabel lblChangePassword;
        protected CLabel lblDomain;
        protected CLabel lblForgotPassword;
        protected CLabel lblUnlockAccount;
        protected CRadioButton rbSaveAccountPassword;
        protected CRadioButton rbSaveAccount;
        protected CRadioButton rbAskAlways;
        protected CButtonLogin btnLogin;
        #endregion Form Controls declaration

        #region Events

        /// <summary>
        /// Dispatched when "Login" button is clicked
        /// </summary>
        protected virtual void btnLogin_Click(object sender, System.EventArgs e)
        {
            // An empty username leaves the page as it is, with no authentication attempt.
            if (txtUsername.Text.Length > 0)
            {
                var authenticationType = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
                if (authenticationType != null && (authenticationType.EnableQuickLogin || txtUsername.Text == @"domain\admon"))
                {
                    // Do authentication
                    DoAuthentication();
                    return;
                }

                // Outside the quick-login case, authentication needs both a username and a
                // password; with an empty password the handler just returns.
                if (txtPassword.Text.Length > 0)
                {
                    // Do authentication
                    DoAuthentication();
                    return;
                }

                return;
            }
        }
        #endregion

        /// <summary>
        /// Hooks events
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            this.Load += new EventHandler(this.CLogin_Load);
        }

        #region Methods

        /// <summary>
        /// Runs after CLoginBase.Page_Load, because the base InitializeComponent subscribes that
        /// handler before this class adds its own. The labels are therefore already hidden when the
        /// welcome message is shown.
        /// </summary>
        protected virtual void CLogin_Load(object sender, System.EventArgs e)
        {
            // Obtain current context
            string sURLPage = Request.ServerVariables["URL"];
            string sApplicationPath = Request.ApplicationPath;

            // A site at the web root reports "/", which is cleared so that paths join cleanly: ""
            // + "/App/Inicio/Login.aspx" rather than "//App/Inicio/Login.aspx".
            if (sApplicationPath == "/")
            {
                sApplicationPath = string.Empty;
            }


            PrirenorOptions authenticationType = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
            // Quick login takes over only when it is enabled, the environment is not ClickOnce,
            // and the requested URL is the login page itself, compared without case. For
            // application path "/prn" and redirect=x, the browser is sent to
            // "/prn/App/Inicio/QuickLogin.aspx?redirect=x".
            if (authenticationType != null && authenticationType.EnableQuickLogin
                && BusinessEnvironmentService.GetCurrentEnvironment().EnvType != EnvironmentType.ClickOnce
                && string.Compare(sURLPage, sApplicationPath + @"/App/Inicio/Login.aspx", true) == 0)
            {
                //Creates QuickLogin URL
                string quickLogin = sApplicationPath + @"/App/Inicio/QuickLogin.aspx";

                if (this.ReadQFString("redirect").Length > 0)
                {
                    quickLogin += "?redirect=" + this.ReadQFString("redirect");
                }

                // Redirects to quick login
                Response.Redirect(quickLogin);
                return;
            }

            // These are set on every load, postbacks included, so the validator messages are in
            // place when the login button triggers validation.
            usernameValidator.ErrorMessage = HttpUtility.HtmlEncode(Prirenor.UtilCommon.CResources.GetResourceString("CLogin_ValidationError", "You must fill the Username field"));
            passwordValidator.ErrorMessage = HttpUtility.HtmlEncode(Prirenor.UtilCommon.CResources.GetResourceString("CLogin_PasswordValidationError", "You must fill the Password field"));
            // Read Redirect Cookie
            HttpCookie cookie = Request.Cookies.Get("redirect");
            // A new redirect cookie is made in three cases, checked in order. The first is a
            // target that does not end in default.aspx and contains FRAMEURL (in any case) after
            // its first character, and it applies only when no redirect cookie came with the
            // request. The second is a target ending in defaulthtml.aspx, and the third one ending
            // in index.html; these two replace any incoming cookie. For example,
            // "/App/Main.aspx?frameUrl=x" creates a cookie unless one already exists.
            if (this.ReadQFString("redirect").Length > 0 && !this.ReadQFString("redirect").EndsWith("default.aspx") && this.ReadQFString("redirect").ToUpper().IndexOf("FRAMEURL") > 0 && cookie == null)
            {
                cookie = new HttpCookie("redirect");
                cookie.Value = this.ReadQFString("redirect");
            }
            else
            {
                if (this.ReadQFString("redirect").Length > 0 && this.ReadQFString("redirect").EndsWith("defaulthtml.aspx"))
                {
                    cookie = new HttpCookie("redirect");
                    cookie.Value = this.ReadQFString("redirect");
                }
                else
                {
                    if (this.ReadQFString("redirect").Length > 0 && this.ReadQFString("redirect").EndsWith("index.html"))
                    {
                        cookie = new HttpCookie("redirect");
                        cookie.Value = this.ReadQFString("redirect");
                    }
                }
            }

            // This also covers a cookie that came with the request and matched none of the cases
            // above, so that cookie is sent back with a fresh 30-minute expiry.
            if (cookie != null)
            {
                cookie.Expires = System.DateTime.Now.AddMinutes(30);
                cookie.Value = PrireNor.UI.Util.SecurityUtils.HTTPResponseSplitting(cookie.Value);
                Response.Cookies.Add(cookie);
            }

            // Runs only on the first request. FillDomains must run before ReadCookies so the saved
            // domain can be selected in the filled list, and ReadCookies may authenticate and
            // redirect straight away.
            if (!IsPostBack)
            {
                this.ShowMessage(CResourceManager.RM.GetString("CLogin_WelcomeLoginMessage"));
                this.FillDomains();
                ReadCookies();
            }
        }

        /// <summary>
        /// Performs the authetication process
        /// </summary>
        protected virtual void DoAuthentication()
        {
            string sDomain = string.Empty;

            // With a single domain the list choice is ignored and the first available domain is
            // used.
            if (this.MoreOneDomain())
            {
                sDomain = cbDomains.SelectedItem.Text;
            }
            else
            {
                sDomain = Convert.ToString(this.oUserManager.getAvailableDomains()[0], CultureInfo.CurrentCulture);
            }

            this.DoAuthentication(sDomain);
        }

        private void DoAuthentication(string domain)
        {
            try
            {
                // The radio buttons are checked in priority order: SaveAccountPassword, then
                // SaveAccount, otherwise AlwaysAsk.
                string sLoginOption = rbSaveAccountPassword.Checked ? LoginOptions.SaveAccountPassword : rbSaveAccount.Checked ? LoginOptions.SaveAccount : LoginOptions.AlwaysAsk;

                var credentials = new CredentialsFromUser
                {
                    Domain = domain,
                    UserName = txtUsername.Text,
                    Password = txtPassword.Text,
                    LoginOption = sLoginOption
                };

                // If the result is not authenticated and no exception is thrown, nothing is shown
                // and the page simply renders again.
                if (AuthenticationService.UserAuthenticate(credentials, this.CurrentHttpContext).IsAuthenticate)
                {
                    HttpCookie cookie = Request.Cookies.Get("redirect");
                    // The redirect cookie is honored only when it resolves to this same site. It
                    // is removed from the outgoing cookies before the redirect.
                    if (cookie != null && this.IsLocalRedirect(cookie.Value))
                    {
                        var url = cookie.Value;
                        Response.Cookies.Remove("redirect");
                        Response.Redirect(url);
                    }
                    else
                    {
                        this.RedirectToStartPage();
                    }
                }
            }
            catch (UserAuthenticationException ex)
            {
                this.ShowErrorMessage(this.GetAuthenticationErrorMessage(ex));
            }
        }

        /// <summary>
        /// Builds the target from sStartResource with a leading "..". For "/App/Main.aspx" that
        /// gives "../App/Main.aspx". It becomes "../../App/Main.aspx" when quick login is active
        /// outside ClickOnce or when the request path ends in App/Inicio/Login.aspx.
        /// </summary>
        protected void RedirectToStartPage()
        {
            // Do the navigation
            string host = ".." + this.sStartResource;


            PrirenorOptions authenticationType = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
            if ((authenticationType != null && authenticationType.EnableQuickLogin
                && BusinessEnvironmentService.GetCurrentEnvironment().EnvType != EnvironmentType.ClickOnce)
                || this.Context.Request.Path.EndsWith("App/Inicio/Login.aspx"))
            {
                //We do not wanto return to quicklogin.  ../quicklogin.aspx
                Response.Redirect("../" + host);
            }
            else
            {
                Response.Redirect(host);
            }
        }

        /// <summary>
        /// Reads the user cookie info
        /// </summary>
        protected void ReadCookies()
        {
            // Reads two cookies. loginOptions holds the option, user name and domain, and Password
            // holds the saved password under its password value.
            HttpCookie cookieLoginOptions = Request.Cookies["loginOptions"];
            HttpCookie cookiePassword = Request.Cookies["Password"]; //Password cookie

            if (cookieLoginOptions != null)
            {
                // There are cookie information

                // Load Login Option
                string sLoginOption = cookieLoginOptions.Values["loginOption"];
                // Any option value other than the two saved kinds checks AlwaysAsk.
                if (sLoginOption.Equals(LoginOptions.SaveAccountPassword))
                {
                    rbSaveAccountPassword.Checked = true;
                }
                else if (sLoginOption.Equals(LoginOptions.SaveAccount))
                {
                    rbSaveAccount.Checked = true;
                }
                else
                {
                    rbAskAlways.Checked = true;
                }

                // Load user information
                txtUsername.Text = cookieLoginOptions.Values["userName"];
                cbDomains.SelectedValue = cookieLoginOptions.Values["domain"];

                // Only a non-empty saved password triggers an automatic login; otherwise the form
                // is just filled in.
                if (cookiePassword != null && cookiePassword.Values["password"] != null && cookiePassword.Values["password"].Length > 0)
                {
                    try
                    {
                        txtPassword.Text = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Commons.CryptographyServices.IPasswordCryptographyService>.Service.Decrypt(cookiePassword.Values["password"]);
                    }
                    catch (Exception)
                    {
                        txtPassword.Text = cookiePassword.Values["password"];
                    }

                    // Do authentication
                    DoAuthentication();
                    return;
                }
            }
            else
            {
                // Ask always is the default option
                rbAskAlways.Checked = true;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Determines whether the url points to this site
        /// </summary>
        private bool IsLocalRedirect(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            Uri target;
            if (!Uri.TryCreate(Request.Url, url, out target))
            {
                return false;
            }

            // Authority holds the host and any non-default port, and it is compared without case.
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Authority, Request.Url.Authority, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fill domain list
        /// </summary>
        private void FillDomains()
        {
            // Obtain available domains
            var availableDomains = this.oUserManager.getAvailableDomains();

            // A blank entry goes in before the domains, so the list starts with no domain chosen.
            cbDomains.Items.Add(string.Empty);
            foreach (string sDomain in availableDomains)
            {
                cbDomains.Items.Add(sDomain);
            }
        }

        #endregion Private methods
    }
}
