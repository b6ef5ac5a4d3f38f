/*
 * Each test builds an AuthenticationHost with lock and password options, adds users to its
 * in-memory authentication rows, and asks it for the authenticator of the chosen type. Sign-in and
 * password-change calls go through that authenticator. The tests then read the host's rows and
 * captured authentication log to see what each attempt changed, and the host is disposed after
 * each test.
 */
using System;
using PrireNor.Authentication.Authenticator;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using Xunit;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// Database (PrireNor) login: the authenticator AuthenticatorFactory gives for the active
    /// PrireNor method checks the password of the user's authentication row and applies the lock
    /// and password rules of the catalog's options.
    /// </summary>
    public class DatabaseLoginTests : IDisposable
    {
        private readonly AuthenticationHost _host;

        public DatabaseLoginTests()
        {
            // The lock after three attempts, the minimum of 8 characters and the letter, number
            // and sequence checks drive the tests below.
            _host = new AuthenticationHost(new PrirenorOptions(EAuthenticationType.PrireNor, EAuthenticationSubType.Unknown)
            {
                EnableLockAccount = true,
                MaxLogonAttempts = 3,
                AccountLockoutDuration = 30,
                ResetAccountLockoutCounterAfter = 15,
                PasswordExpirationTime = 90,
                PasswordMinLength = 8,
                PasswordMustHaveLetters = true,
                PasswordMustHaveNumbers = true,
                VerifyPasswordSecuences = true,
                LogAuthenticationEvents = true
            });
            // User 7 in domain corp is the account most tests use; its password is the one LogIn
            // passes for a success.
            _host.AddUser(7, "corp", "ana", "Secret#2024");
        }

        public void Dispose() => _host.Dispose();

        /// <summary>
        /// Each call gets a fresh request from AuthenticationHost.Request. The ref error text is
        /// never read; the tests check the response and the exceptions.
        /// </summary>
        private AuthenticatorResponse LogIn(string password)
        {
            string error = null;
            var credentials = new CredentialsFromUser { Domain = "corp", UserName = "ana", Password = password, HostIp = "127.0.0.1" };
            return _host.Authenticator(EAuthenticationType.PrireNor).authenticate(credentials, AuthenticationHost.Request(), ref error);
        }

        [Fact]
        public void TheRightPasswordSignsTheUserIn()
        {
            var response = LogIn("Secret#2024");

            Assert.True(response.Authenticate);
            Assert.True(response.CredentialsSuccess);
            Assert.Equal("corp", response.Domain);
            Assert.Equal("ana", response.UserName);
            // A successful sign-in leaves the failure counter at zero.
            Assert.Equal(0, _host.Rows.GetAuthenticationInfo(7)["failedLoginAttempts"]);
        }

        // A wrong password counts a failed login; the attempt that reaches MaxLogonAttempts locks
        // the account, and then even the right password is refused.
        [Fact]
        public void WrongPasswordsCountAndLockTheAccount()
        {
            Assert.False(LogIn("guess-1").Authenticate);
            Assert.Equal(1, _host.Rows.GetAuthenticationInfo(7)["failedLoginAttempts"]);
            Assert.Contains(_host.AuthLog, e => e.AuthenticationLogEventSubType == AuthenticationLogEventSubType.InvalidPassword);

            Assert.False(LogIn("guess-2").Authenticate);
            // The third attempt does not return a refusal: it throws, and the row is marked
            // locked.
            Assert.Throws<UserLockedAccountException>(() => LogIn("guess-3"));
            Assert.True((bool)_host.Rows.GetAuthenticationInfo(7)["locked"]);
            Assert.Contains(_host.AuthLog, e => e.AuthenticationLogEventType == AuthenticationLogEventType.OnLockAccount && e.AuthenticationLogEventSubType == AuthenticationLogEventSubType.MaxLoginAttempts);
        }

        [Fact]
        public void ADisabledUserIsRefused()
        {
            // A second user with enabled: false; the correct password still ends in
            // UserNotEnabledException.
            _host.AddUser(8, "corp", "old", "Secret#2024", enabled: false);
            string error = null;
            var authenticator = _host.Authenticator(EAuthenticationType.PrireNor);

            Assert.Throws<UserNotEnabledException>(() => authenticator.authenticate(new CredentialsFromUser { Domain = "corp", UserName = "old", Password = "Secret#2024" }, AuthenticationHost.Request(), ref error));
        }

        // The password rules of the options, as a password change applies them.
        [Theory]
        [InlineData("sh0rt", EInvalidPolicy.MinimumPasswordLength)]
        [InlineData("longwithoutdigits", EInvalidPolicy.MustHaveNumbers)]
        [InlineData("pass7890word", EInvalidPolicy.VerifyPasswordSecuences)]
        [InlineData("Hanalogin42", EInvalidPolicy.PasswordContainPartOfName)]
        public void ANewPasswordMustKeepThePolicy(string newPassword, EInvalidPolicy violated)
        {
            // Each password breaks one rule and keeps the others. The first is 5 characters
            // against a minimum of 8, and the second has letters but no digits. The third is long
            // enough and has both but holds the run 7890. The fourth passes those checks but
            // contains the user name.
            string error = null;
            var authenticator = _host.Authenticator(EAuthenticationType.PrireNor);

            var e = Assert.Throws<InvalidPasswordPoliciesException>(() => authenticator.changePassword("corp", "ana", "127.0.0.1", "Secret#2024", newPassword, ref error));

            Assert.Equal(violated, e.InvalidPolicy);
        }

        [Fact]
        public void AValidNewPasswordReplacesTheOldOne()
        {
            string error = null;
            // changePassword returns true, and afterwards only the new password signs in.
            Assert.True(_host.Authenticator(EAuthenticationType.PrireNor).changePassword("corp", "ana", "127.0.0.1", "Secret#2024", "Harbour#2025", ref error));

            Assert.True(LogIn("Harbour#2025").Authenticate);
            Assert.False(LogIn("Secret#2024").Authenticate);
        }
    }
}
