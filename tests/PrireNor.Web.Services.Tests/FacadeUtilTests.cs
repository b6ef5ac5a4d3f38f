/*
 * Builds the util facade by type name with Fakes for authentication, user managers, mobile
 * updates, mail and operations, letting a test swap in its own mail or authentication. It also
 * builds the CatalogQL facade over a catalog client Fake. The user manager's getUser records each
 * id into _usersAsked and returns null, so a test sees which users a page touched. The tests cover
 * decryption, the CRYPT.2 hash, random passwords, mail failures, paging of pending requests and
 * the CatalogQL pass-through.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Settings;
using PrireNor.Authentication.Service;
using PrireNor.Commons.Encrypt;
using PrireNor.Defs.Mail;
using PrireNor.Organization;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.CatalogQLHandler.Facade;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Facade;
using PrireNor.Web.Interfaces.Rest.Util;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The util facade (strings kept encrypted, random passwords, mail, pending access requests)
    /// and CatalogQL over HTTP.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeUtilTests
    {
        /// <summary>
        /// Filled in call order by getUser; xUnit makes a new instance per test, so it starts empty
        /// in each.
        /// </summary>
        private readonly List<int> _usersAsked = new List<int>();

        /// <summary>
        /// A null argument means a Fake with nothing configured. The argument order follows the
        /// constructor's parameters.
        /// </summary>
        private IUtilHandlerFacade Util(Fake<IMailService> mail = null, Fake<IAuthenticationService> authentication = null)
        {
            var users = new Fake<IUserManager>().On("getUser", a => { _usersAsked.Add((int)a[0]); return null; });
            var factory = new Fake<IUserManagerFactory>().On("CreateUserManager", a => users.Object);
            return WebServices.Create<IUtilHandlerFacade>("PrireNor.Web.Services.Rest.UtilHandler.Facade.UtilHandlerFacade",
                (authentication ?? new Fake<IAuthenticationService>()).Object, factory.Object,
                new Fake<IMobileUpdatesHandler>().Object, (mail ?? new Fake<IMailService>()).Object, new Fake<IOperationFacade>().Object);
        }

        [Fact]
        public void A_setting_encrypted_by_the_program_decrypts_back_and_the_encrypt_operation_is_a_repeatable_hash()
        {
            // The stored form comes from CAppSettings.EncryptString, which DecryptString must
            // reverse.
            string stored = CAppSettings.EncryptString("s3cret value");
            var util = Util();

            Assert.Equal("s3cret value", util.DecryptString(stored));
            // A string not in the encrypted form comes back unchanged.
            Assert.Equal("plain", util.DecryptString("plain"));
            string hash = util.EncriptString("s3cret value");
            // EncriptString does not produce the form DecryptString reverses. The same input
            // always gives the same CRYPT.2 value, and changing the case of one letter changes it.
            Assert.StartsWith("CRYPT.2:", hash);
            Assert.Equal(hash, util.EncriptString("s3cret value"));
            Assert.NotEqual(hash, util.EncriptString("s3cret valuE"));
        }

        [Fact]
        public void Random_passwords_are_8_to_11_letters_and_digits()
        {
            FakeDatabase.Instance.Reset();
            FakeDatabase.Instance.Locate();
            // An EncryptionService is registered among the located database's services before the
            // facade is built.
            FakeDatabase.Instance.Services[typeof(IEncryptionService)] = new EncryptionService(new PrireNor.Commons.Encrypt.EncryptUtil(), null);
            var util = Util();

            var passwords = Enumerable.Range(0, 60).Select(i => util.GenerateRandomPassword()).ToList();

            Assert.All(passwords, p => Assert.Matches(new Regex("^[A-Za-z0-9]{8,11}$"), p));
            // More than 50 distinct among 60 allows a few repeats but fails a generator with
            // little variety.
            Assert.True(passwords.Distinct().Count() > 50);
        }

        [Fact]
        public void A_mail_the_server_refuses_is_answered_false()
        {
            var sent = new List<string>();
            // The recipient is recorded before the throw, so the test can tell the failing send
            // was attempted.
            var mail = new Fake<IMailService>().On("SendEmailBasic", a =>
            {
                sent.Add((string)a[0]);
                if ((string)a[0] == "down@example.com") throw new InvalidOperationException("smtp down");
                return null;
            });
            var util = Util(mail);

            Assert.True(util.SendEmail(new EmailAuthenticationData("Hi", "Body", "ann@example.com")));
            // The mail service's exception is turned into false instead of escaping.
            Assert.False(util.SendEmail(new EmailAuthenticationData("Hi", "Body", "down@example.com")));
            Assert.Equal(new[] { "ann@example.com", "down@example.com" }, sent);
        }

        [Theory]
        [InlineData(1, 2, new[] { 10, 11 })]
        [InlineData(2, 2, new[] { 12 })]
        [InlineData(9, 2, new[] { 10, 11 })]
        public void Pending_access_requests_are_paged_over_all_the_requests(int page, int size, int[] users)
        {
            // The second request has a DBNull observation, which must still be counted.
            var rows = FakeDatabase.Table("idUser requestDate requestObservation",
                new object[] { 10, new DateTime(2026, 1, 1), "first" },
                new object[] { 11, new DateTime(2026, 1, 2), DBNull.Value },
                new object[] { 12, new DateTime(2026, 1, 3), "third" });
            var authentication = new Fake<IAuthenticationService>().On("GetUserPendingRequests", a => rows);
            // TotalRecords starts at 0; the facade is expected to report all 3 rows.
            var paging = new PaginationInfo(page, size, 0);

            // Not on the interface: the util controller calls it on the class.
            var util = Util(authentication: authentication);
            // Reached through reflection by name, so any exception arrives wrapped in a
            // TargetInvocationException.
            var result = (RequestInformation)util.GetType().GetMethod("GetUserPendingRequests").Invoke(util, new object[] { paging });

            Assert.Equal(3, result.PagInfo.TotalRecords);
            Assert.Equal(users, _usersAsked);
            // There is one observation per user on the page, including the DBNull one on page 1.
            Assert.Equal(users.Length, result.Observation.Count);
        }

        [Fact]
        public void A_catalog_query_and_change_set_go_to_the_catalog_client_as_sent()
        {
            object[] changeSetArgs = null;
            var catalog = new Fake<ICatalogQLClientServices>()
                .On("QueryJson", a => "[{\"id\":1}]")
                .On("ExecuteChangeSet", a => { changeSetArgs = a; return true; });
            var facade = WebServices.Create<ICatalogQLHandlerFacade>("PrireNor.Web.Services.Rest.CatalogQLHandler.Facade.CatalogQLHandlerFacade", catalog.Object);

            Assert.Equal("[{\"id\":1}]", facade.Query("{\"select\":\"*\"}"));
            Assert.True(facade.ExecuteChangeSet("{\"changes\":[]}"));
            // The change set reaches the client unchanged, followed by false and true.
            Assert.Equal(new object[] { "{\"changes\":[]}", false, true }, changeSetArgs);
        }
    }
}
