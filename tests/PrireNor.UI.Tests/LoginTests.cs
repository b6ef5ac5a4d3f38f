/*
 * Checks the login page's button handler. SignIn sets up the login request and can add a
 * "redirect" cookie. It registers a user manager that offers the single domain "DOM" and an
 * authentication service that keeps the credentials it receives in _sent and answers with the
 * test's function. It then clicks the button as jane with password secret. One test throws each
 * sign-in exception to see the message shown. The other returns an authenticated response to see
 * where the page redirects.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Organization;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// Sign in: the login page's button sends the typed account to the authentication service with the
    /// only domain, shows why a sign-in failed, and after a sign-in goes back only to a page of this site.
    /// </summary>
    [Collection("ServiceLocator")]
    public class LoginTests : Portal
    {
        /// <summary>
        /// The credentials of the last UserAuthenticate call; null until a click reaches the
        /// service.
        /// </summary>
        private CredentialsFromUser _sent;

        private LoginPage SignIn(Func<AuthenticationResponse> answer, string redirectCookie = null)
        {
            var context = Request("App/Inicio/Login.aspx");
            if (redirectCookie != null)
            {
                context.Request.Cookies.Add(new HttpCookie("redirect", redirectCookie));
            }

            // Only one domain is offered, so the page has to send "DOM" even though nothing in the
            // test picks it.
            var domains = new Fake<IUserManager>().On("getAvailableDomains", a => new ArrayList { "DOM" });
            Injector.RegisterInstance<IUserManagerFactory>(new Fake<IUserManagerFactory>().On("CreateUserManager", a => domains.Object).Object);
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("GetAuthenticationOptions", a => null)
                .On("UserAuthenticate", a => { _sent = (CredentialsFromUser)a[0]; return answer(); }).Object);

            var page = new LoginPage();
            page.Click("jane", "secret");
            return page;
        }

        [Theory]
        [InlineData("invalid", "CAuthenticManager_InvalidCredential")]
        [InlineData("disabled", "CAuthenticManager_NoUserEnabled")]
        [InlineData("locked", "CAuthenticManager_LockedAccount")]
        public void AFailedSignInShowsItsReasonForTheAccountEncodedOnce(string reason, string text)
        {
            var page = SignIn(() =>
            {
                // The exceptions take their message by ref; it starts as null.
                string message = null;
                switch (reason)
                {
                    case "invalid": throw new UserInvalidCredentialException("DOM", "jane", ref message);
                    case "disabled": throw new UserNotEnabledException("DOM", "jane", ref message);
                    default: throw new UserLockedAccountException("DOM", "jane", ref message);
                }
            });

            Assert.Equal("DOM", _sent.Domain);
            Assert.Equal("jane", _sent.UserName);
            Assert.Equal("secret", _sent.Password);
            // Worked example: the invalid case must read "CAuthenticManager_InvalidCredential:
            // &#39;DOM\jane&#39;". The quotes are encoded once, as &#39;, and not a second time as
            // &amp;#39;.
            Assert.Equal(text + ": &#39;DOM\\jane&#39;", page.Error.Text);
            Assert.True(page.Error.Visible);
            // The error label turns visible and the info label stays hidden; both start hidden in
            // LoginPage.
            Assert.False(page.Info.Visible);
        }

        [Theory]
        [InlineData("/App/Cases/Pending.aspx", "/App/Cases/Pending.aspx")]
        [InlineData("http://elsewhere.example/App/Inicio/Login.aspx", "/index.html")]
        public void AfterSignInTheRedirectCookieIsFollowedOnlyWithinTheSite(string cookie, string target)
        {
            var page = SignIn(() => new AuthenticationResponse { IsAuthenticate = true }, cookie);

            Assert.EndsWith(target, HttpContext.Current.Response.RedirectLocation);
            // The other host must not appear anywhere in the redirect, not just at its end.
            Assert.DoesNotContain("elsewhere", HttpContext.Current.Response.RedirectLocation);
            Assert.False(page.Error.Visible);
        }

        /// <summary>The login page with the controls its markup declares.</summary>
        private sealed class LoginPage : CLogin
        {
            public LoginPage()
            {
                // These controls would come from the page's markup. They are created here so the
                // handler has something to read and write. "Ask always" is the checked save
                // option.
                txtUsername = new TextBox();
                txtPassword = new TextBox();
                cbDomains = new DropDownList();
                rbSaveAccountPassword = new CRadioButton();
                rbSaveAccount = new CRadioButton();
                rbAskAlways = new CRadioButton { Checked = true };
                lblErrorMessage = new Label { Visible = false };
                lblMessage = new Label { Visible = false };
            }

            public Label Error => lblErrorMessage;

            public Label Info => lblMessage;

            public void Click(string user, string password)
            {
                txtUsername.Text = user;
                txtPassword.Text = password;
                // The handler is called directly, with the page as sender, in place of a real
                // button click.
                btnLogin_Click(this, EventArgs.Empty);
            }
        }
    }
}
