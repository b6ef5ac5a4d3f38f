/*
 * Drives the portal's Global.asax request handlers through GlobalAsaxSite. Each test first
 * registers fakes or real services in the shared Injector and may set IsWSRequest. It then builds
 * the application for one page with App and raises a single event: BeginRequest,
 * AuthenticateRequest, OnAuthenticate, EndRequest or Error. Finally it checks the response status,
 * cookies or body, the order in Steps, or the calls recorded on Uri. The container, the settings
 * factory and the static maintenance-window flag are all shared, which is why the class sits in
 * the ServiceLocator collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using PrireNor.Authentication.Service;
using PrireNor.Configuration.Web.Cookies;
using Prirenor.Interfaces.Settings;
using Prirenor.Metadata.Interfaces;
using Prirenor.Settings;
using PrireNor.Defs.Settings;
using PrireNor.Defs.Validations.Url;
using PrireNor.EntityManager.MaintenanceWindow;
using PrireNor.Util.MaintenanceWindow;
using PrireNor.Web.Interfaces.Deploy;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The per-request pipeline of the work portal: begin, authenticate, end and error of a request
    /// as the host raises them on the portal's Global.asax class.
    /// </summary>
    [Collection("ServiceLocator")]
    public class GlobalAsaxRequestTests : GlobalAsaxSite
    {
        [Fact]
        public void BeginRequestTagsTheRequestAndRunsEveryCheckInOrder()
        {
            var app = App("Default.aspx");

            app.BeginRequest();

            // The array fixes both which checks BeginRequest runs and their exact order, so
            // reordering, dropping or adding a check fails this test.
            Assert.Equal(new[]
            {
                "RedirectIISApplicationPath", "AddHttpOptionsHeaders", "CheckRequestSize", "AddHSTSHeader",
                "CheckFederateRedirectRequest", "IsAllowedLegacyService", "IsAllowedWSSecurityService",
                "RewriteMaintenanceWindowResponse"
            }, Steps);
            Assert.IsType<Guid>(app.Context.Items["authRequestId"]);
            // None of the checks refuses Default.aspx under default settings, so the status stays
            // at 200.
            Assert.Equal(200, app.Response.StatusCode);
        }

        /// <summary>
        /// Each legacy or WS-Security service page gets 401 unless the setting named in enabledBy
        /// is "True", in which case it gets 200.
        /// </summary>
        [Theory]
        [InlineData("webservices/workflowenginesoa.asmx", null, 401)]
        [InlineData("webservices/workflowenginesoa.asmx", "wsLegacyEnabled", 200)]
        [InlineData("webservices/querysoa.svc", null, 401)]
        [InlineData("webservices/querysoa.svc", "wsSecurityEnabled", 200)]
        public void BeginRequestRefusesALegacyOrSecureWebServiceThatIsNotEnabled(string page, string enabledBy, int status)
        {
            if (enabledBy != null)
            {
                // The hashtable becomes the settings source, so only the named setting reads
                // "True". A null leaves the service disabled.
                CSettingsFactory.Initialize(new System.Collections.Hashtable { { enabledBy, "True" } });
            }
            // Real settings and URL validator services are registered here so that the service
            // check reads the settings initialized above, not a fake answer.
            Injector.RegisterType<ISettingsValueService, CSettingsValueService>();
            Injector.RegisterType<IUrlServiceValidatior, CUrlServiceValidatior>();
            var app = App(page);

            app.BeginRequest();

            Assert.Equal(status, app.Response.StatusCode);
            // A refusal also ends the request, so a 401 and Ended are expected together.
            Assert.Equal(status == 401, app.Ended);
        }

        /// <summary>During a maintenance window every request but the window's own and static files gets 503.</summary>
        [Theory]
        [InlineData("Default.aspx", 503)]
        [InlineData("Rest/MaintenanceWindow/CustomizeMessage", 200)]
        [InlineData("js/app.js", 200)]
        public void BeginRequestAnswersUnavailableDuringAMaintenanceWindow(string page, int status)
        {
            Injector.RegisterType<ISettingsValueService, CSettingsValueService>();
            Injector.RegisterType<IUrlServiceValidatior, CUrlServiceValidatior>();
            // IsValidAuthenticationMethod answers true, and the metadata and deploy managers are
            // empty fakes, so only the forced window decides the outcome.
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("IsValidAuthenticationMethod", a => true).Object);
            Injector.RegisterInstance<IMetadataManager>(new Fake<IMetadataManager>().Object);
            Injector.RegisterInstance<IDeployManager>(new Fake<IDeployManager>().Object);
            Injector.RegisterType<IMaintenanceWindowManager, MaintenanceWindowManager>();
            // NeedForceMaintenanceWindow is static. The finally block resets it so that no later
            // test in the collection runs inside a forced window.
            ForceMaintenanceWindow(true);
            try
            {
                var app = App(page);

                app.BeginRequest();

                Assert.Equal(status, app.Response.StatusCode);
            }
            finally
            {
                ForceMaintenanceWindow(false);
            }
        }

        /// <summary>
        /// A page request with a valid session is not reported, and one with an invalid session is.
        /// A web-service request is never reported, even when its session is invalid.
        /// </summary>
        [Theory]
        [InlineData(false, true, false)]
        [InlineData(false, false, true)]
        [InlineData(true, false, false)]
        public void AuthenticateRequestReportsAnInvalidSessionOfAPageRequest(bool wsRequest, bool sessionValid, bool reported)
        {
            IsWSRequest = wsRequest;
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("ValidateSession", a => sessionValid).Object);
            var app = App("Default.aspx");

            app.AuthenticateRequest();

            // The report is observed as a call to CheckRequestAuthenticationError on the Uri fake.
            Assert.Equal(reported, Uri.Calls.Contains("CheckRequestAuthenticationError"));
        }

        /// <summary>
        /// The user is taken only when forms authentication is enabled, the session is valid and
        /// the identity is authenticated. If any of the three is false, args.User stays null.
        /// </summary>
        [Theory]
        [InlineData(true, true, true, true)]
        [InlineData(false, true, true, false)]
        [InlineData(true, false, true, false)]
        [InlineData(true, true, false, false)]
        public void FormsAuthenticationTakesTheUserOnlyOfAValidAuthenticatedSession(bool formsEnabled, bool sessionValid, bool authenticated, bool taken)
        {
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("IsFormsAuthenticationEnabled", a => formsEnabled)
                .On("ValidateSession", a => sessionValid).Object);
            var app = App("Default.aspx");
            // GenericIdentity counts as authenticated only when its name is non-empty, so the
            // empty name makes the third condition false.
            var user = new GenericPrincipal(new GenericIdentity(authenticated ? "corp\\jdoe" : "", "Forms"), new string[0]);
            app.Context.User = user;
            var args = new FormsAuthenticationEventArgs(app.Context);

            app.OnAuthenticate(args);

            Assert.Equal(taken ? user : null, args.User);
        }

        [Fact]
        public void EndRequestGivesThePortalCookiesTheApplicationPathAndTheSessionCookieTheConnectionsSecurity()
        {
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("GetAllPrirenorCookieNames", a => new List<string> { "PRIRENOR_AUTH" }).Object);
            Injector.RegisterType<ICookieManagerService, CCookieManagerService>();
            var app = App("Default.aspx");
            app.BeginRequest();
            // The portal cookie is added with a path other than the application's, and its path is
            // expected to be reset to "/".
            app.Response.Cookies.Add(new HttpCookie("PRIRENOR_AUTH") { Path = "/other" });
            app.Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId") { Path = "/other", Secure = true });

            app.EndRequest();

            Assert.Equal("/", app.Response.Cookies["PRIRENOR_AUTH"].Path);
            // The session cookie keeps its own path. Its Secure flag is expected to end up false
            // even though it was set to true.
            Assert.Equal("/other", app.Response.Cookies["ASP.NET_SessionId"].Path);
            Assert.False(app.Response.Cookies["ASP.NET_SessionId"].Secure);
        }

        /// <summary>
        /// Each status maps to its own JSON error code in the body; 500 yields UNKNOWN_ERROR.
        /// </summary>
        [Theory]
        [InlineData(401, "UNAUTHORIZED")]
        [InlineData(403, "FORBIDDEN")]
        [InlineData(500, "UNKNOWN_ERROR")]
        public void ErrorOfTheHostAnswersWithTheJsonErrorOfTheStatus(int status, string code)
        {
            var body = new MemoryStream();
            var app = App("Api/Cases", body);
            app.Response.StatusCode = status;
            // The HttpException is registered on the context so that Error finds it, logs it
            // through WriteErrorInEventLog and answers with its status.
            app.Context.AddError(new HttpException(status, "refused"));

            app.Error();
            // Flushing pushes the buffered response into body so the JSON can be read from the
            // stream.
            app.Response.Flush();

            Assert.Contains("\"code\": \"" + code + "\"", System.Text.Encoding.UTF8.GetString(body.ToArray()));
            Assert.Contains("WriteErrorInEventLog", Steps);
            // The handled error is cleared from the server afterwards.
            Assert.Null(app.Server.GetLastError());
        }

        /// <summary>
        /// Without a failure key the redirect type starts with sessionNumber-. Each failure key
        /// maps to its own type.
        /// </summary>
        [Theory]
        [InlineData(null, "sessionNumber-")]
        [InlineData("USER_NOT_ENABLED", "userNotEnabled")]
        [InlineData("AUTHENTICATION_USER_NOT_FOUND", "userNotFoundException")]
        public void ErrorOfAWebServiceRedirectsToTheErrorPageWithTheAuthenticationFailure(string failure, string type)
        {
            IsWSRequest = true;
            var domains = new List<string>();
            Injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("ExtractDomain", a => { domains.Add((string)a[0]); return "corp"; })
                .On("HideDetailedAuthenticationMessage", a => true).Object);
            var app = App("Services/CWebService.asmx");
            if (failure != null)
            {
                // The failure is signalled by a context item whose key is the failure and whose
                // value is the user name. ExtractDomain receives that name.
                app.Context.Items[failure] = "corp\\jdoe";
            }
            app.Context.AddError(new InvalidOperationException("broken"));

            app.Error();

            // A web-service error is answered with a 302 redirect to the static error page rather
            // than with the JSON body.
            Assert.Equal(302, app.Response.StatusCode);
            Assert.StartsWith("../error.html?type=" + type, app.Response.RedirectLocation);
            Assert.Contains("workportal-general-error-invalid-ws-security", HttpUtility.UrlDecode(app.Response.RedirectLocation));
            // ExtractDomain is called only when a failure item is present, and then once, with the
            // stored user name.
            Assert.Equal(failure == null ? new string[0] : new[] { "corp\\jdoe" }, domains);
        }

        /// <summary>
        /// Kept out of the test methods: the poll's static constructor resolves the environment from the container,
        /// which then takes no more registrations.
        /// </summary>
        private static void ForceMaintenanceWindow(bool on) => PollFunctionVerifyMaintenanceWindow.NeedForceMaintenanceWindow = on;
    }
}
