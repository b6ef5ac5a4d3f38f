/*
 * Walks the two-step sign-in with a mailed code through the MFA service and authenticator the host
 * resolves. The injector callback keeps verifications in an in-memory list, records each mail's
 * recipient, and answers configuration and resource lookups from Fake objects. Each step runs on a
 * new HttpContext carrying the cookies of the step before, the way a browser would. The password
 * step, SendVerify and AuthenticateWithMFA are linked through those cookies and the stored
 * verification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Authenticator.MFA;
using PrireNor.Authentication.Authenticator.MFA.DA;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers.SMS;
using PrireNor.Configuration;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Mail;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Configuration.Environment;
using Xunit;
using Environment = Prirenor.Metadata.Configuration.Environment.Environment;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// MFA codes: after the password is accepted with MFA on, MFAService.SendVerify stores a
    /// code and mails it (the mail service and the SMS sub-type are the test's, so nothing leaves
    /// the process), and the PrireNor authenticator signs the user in with that code.
    /// </summary>
    public class MultiFactorTests : IDisposable
    {
        private readonly AuthenticationHost _host;
        /// <summary>
        /// The verification table: the fake data access adds, reads and deletes MFAVerification
        /// entries here, and tests read or edit them directly.
        /// </summary>
        private readonly List<MFAVerification> _verifications = new List<MFAVerification>();
        /// <summary>
        /// Holds the first argument of each SendEmailBasic call, the recipient address.
        /// </summary>
        private readonly List<string> _mails = new List<string>();

        public MultiFactorTests()
        {
            // The code lifetime of 5 minutes is what AnExpiredCodeIsRefused checks; the
            // configuration fake hands this environment out.
            var environment = new Environment { Params = new EnvironmentParameters { SmsAttempts = 3, SmsCodeValidityTimeInMinutes = 5 } };
            // A MaxLogonAttempts of 2 means the second wrong code locks the account.
            _host = new AuthenticationHost(new PrirenorOptions(EAuthenticationType.PrireNor, EAuthenticationSubType.Unknown)
            {
                EnableMultiFactorAuthentication = true,
                EnableLockAccount = true,
                MaxLogonAttempts = 2,
                AccountLockoutDuration = 30,
                ResetAccountLockoutCounterAfter = 15,
                PasswordExpirationTime = 90
            }, injector =>
            {
                // Reads and deletes match on both user name and domain, taken from their first two
                // arguments.
                injector.RegisterInstance<IMFAVerificationDA>(new Fake<IMFAVerificationDA>()
                    .On("InsertMFAVerification", a => { _verifications.Add((MFAVerification)a[0]); return null; })
                    .On("GetMFAVerificationsByUser", a => _verifications.Where(v => v.Username == (string)a[0] && v.Domain == (string)a[1]).ToList())
                    .On("DeleteMFAVerificationByUser", a => { _verifications.RemoveAll(v => v.Username == (string)a[0] && v.Domain == (string)a[1]); return null; })
                    .Object);
                injector.RegisterInstance<IMailService>(new Fake<IMailService>().On("SendEmailBasic", a => { _mails.Add((string)a[0]); return null; }).Object);
                injector.RegisterInstance<ISMSSubTypesFactory>(new Fake<ISMSSubTypesFactory>().Object);
                injector.RegisterInstance<IConfigurationManager>(new Fake<IConfigurationManager>().On("GetEnvironmentParams", a => environment).Object);
                // Every resource lookup answers its last argument.
                injector.RegisterInstance<IResourceCatalog>(new Fake<IResourceCatalog>().On("GetResource", a => a[a.Length - 1]).Object);
            });
            // The code is sent to the user's mail address, and PasswordAccepted expects its masked
            // form as EmailKey.
            _host.AddUser(7, "corp", "ana", "Secret#2024", "ana@corp.test");
        }

        public void Dispose() => _host.Dispose();

        /// <summary>The next request of the browser: it sends back the cookies the last response set.</summary>
        private static HttpContext Next(HttpContext previous)
        {
            var next = AuthenticationHost.Request();
            foreach (string name in previous.Response.Cookies.AllKeys)
            {
                next.Request.Cookies.Set(previous.Response.Cookies[name]);
            }
            return next;
        }

        private HttpContext PasswordAccepted()
        {
            string error = null;
            var context = AuthenticationHost.Request();
            var response = _host.Authenticator(EAuthenticationType.PrireNor).authenticate(
                new CredentialsFromUser { Domain = "corp", UserName = "ana", Password = "Secret#2024", HostIp = "127.0.0.1" }, context, ref error);
            // With MFA on, the password alone is not enough: credentials succeed but the response
            // does not authenticate, and the EmailKey shows the address behind asterisks.
            Assert.True(response.CredentialsSuccess);
            Assert.True(response.IsMultiFactorAuthenticationEnabled);
            Assert.False(response.Authenticate);
            Assert.Equal("**********ana@corp.test", response.MFAParameters.EmailKey);
            return context;
        }

        private HttpContext CodeSent(HttpContext afterPassword)
        {
            var context = Next(afterPassword);
            // Runs on the request after the password step, so it carries that step's cookies.
            var sent = _host.Injector.Resolve<IMFAService>().SendVerify("email", context);
            Assert.True(sent.Success, sent.Message);
            return context;
        }

        private AuthenticatorResponse EnterCode(HttpContext afterSend, string code)
        {
            string error = null;
            // Sent on a new request carrying the cookies of the send step.
            return _host.Authenticator(EAuthenticationType.PrireNor).AuthenticateWithMFA(code, "127.0.0.1", Next(afterSend), ref error);
        }

        [Fact]
        public void TheMailedCodeSignsTheUserIn()
        {
            var afterSend = CodeSent(PasswordAccepted());

            Assert.Equal(new[] { "ana@corp.test" }, _mails);
            // Exactly one verification was stored, and its code is six digits.
            var code = Assert.Single(_verifications).Code;
            Assert.Matches("^[0-9]{6}$", code);

            var response = EnterCode(afterSend, code);

            Assert.True(response.Authenticate);
            // A successful code removes the user's verifications.
            Assert.Empty(_verifications);
        }

        // A wrong code counts as a failed login; at MaxLogonAttempts the account locks.
        [Fact]
        public void WrongCodesCountAsFailedLogins()
        {
            var afterSend = CodeSent(PasswordAccepted());
            string code = _verifications[0].Code;
            // Any six-digit code other than the real one.
            string wrong = code == "000000" ? "111111" : "000000";

            Assert.False(EnterCode(afterSend, wrong).Authenticate);
            Assert.Equal(1, _host.Rows.GetAuthenticationInfo(7)["failedLoginAttempts"]);
            // The second wrong code reaches MaxLogonAttempts, so it throws instead of returning a
            // refusal.
            Assert.Throws<PrireNor.Defs.UserLockedAccountException>(() => EnterCode(afterSend, wrong));
        }

        // A code past its validity is refused.
        [Fact]
        public void AnExpiredCodeIsRefused()
        {
            var afterSend = CodeSent(PasswordAccepted());
            var verification = _verifications[0];
            // ValidUntilUTC is stored in ticks. Four to five minutes ahead matches the five-minute
            // validity less the time the test has taken.
            Assert.InRange(new DateTime(verification.ValidUntilUTC) - DateTime.UtcNow, TimeSpan.FromMinutes(4), TimeSpan.FromMinutes(5));
            // Moved to a second ago on the stored object, which the fake data access hands back on
            // the next read.
            verification.ValidUntilUTC = DateTime.UtcNow.AddSeconds(-1).Ticks;

            Assert.False(EnterCode(afterSend, verification.Code).Authenticate);
        }

        // Without the cookie of an accepted password no code is sent.
        [Fact]
        public void NoCodeIsSentWithoutTheVerificationCookie()
        {
            // A fresh request carries no cookie from a password step.
            var sent = _host.Injector.Resolve<IMFAService>().SendVerify("email", AuthenticationHost.Request());

            Assert.False(sent.Success);
            Assert.Empty(_verifications);
            Assert.Empty(_mails);
        }
    }
}
