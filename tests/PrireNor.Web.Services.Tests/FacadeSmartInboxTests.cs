/*
 * Builds the smart inbox facade over the shared FakeDatabase, seeded so the SELECT of
 * SettingContent returns a saved list as UTF-16 bytes. It then checks which creates reach the
 * MERGE into BADATACATALOG and what that merge stores. Facade resets and locates the database
 * before seeding, so each case starts with no recorded statements. The credential comes from the
 * authentication service's LoadCredential, with a fresh user Guid per facade.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.SmartInboxHandler;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// A user's smart inboxes are kept as one JSON list in the data catalog. A new one is
    /// merged into that list unless its id is already there (false), its name is taken
    /// ("existingName") or the user has 20 ("exceededLimit"); an update must say whose inbox it is.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeSmartInboxTests
    {
        /// <summary>
        /// Only id and name are set; ownerType and every other property are absent.
        /// </summary>
        private static JObject Inbox(Guid id, string name) => new JObject { ["id"] = id.ToString(), ["name"] = name };

        private static ISmartInboxHandlerFacade Facade(FakeDatabase db, int saved, Guid existing)
        {
            WebServices.EnsureSettings();
            db.Reset();
            db.Locate();
            // Index 0 takes the given existing id so the same-id case collides. Names run "inbox
            // 0" upward, so "inbox 2" is taken when three are saved.
            var list = new JArray(Enumerable.Range(0, saved).Select(i => Inbox(i == 0 ? existing : Guid.NewGuid(), "inbox " + i)));
            // With nothing saved the scalar is null, which is the case of a user with no stored
            // list yet. The merged content is decoded below with the same Unicode encoding.
            db.Scalar = s => s.Sql.StartsWith("SELECT SettingContent") && saved > 0 ? Encoding.Unicode.GetBytes(list.ToString()) : null;
            var user = Guid.NewGuid();
            var credential = new Fake<ICredential>().On("get_GuidUser", a => user);
            var authentication = new Fake<IAuthenticationService>().On("LoadCredential", a => credential.Object);
            return FacadeSeams.Create<ISmartInboxHandlerFacade>("PrireNor.Web.Services.Rest.SmartInboxHandler.SmartInboxHandlerFacade", authentication.Object);
        }

        /// <summary>
        /// Columns: saved count, name, expected return, expected message, and whether a MERGE is
        /// expected. A taken name or a full list of 20 still returns true but with an error and no
        /// merge, while 19 saved is accepted as the 20th.
        /// </summary>
        [Theory]
        [InlineData(3, "same id", false, "", false)]
        [InlineData(3, "inbox 2", true, "existingName", false)]
        [InlineData(20, "new", true, "exceededLimit", false)]
        [InlineData(19, "new", true, "", true)]
        [InlineData(0, "new", true, "", true)]
        public void A_new_smart_inbox_is_merged_into_the_users_list_unless_its_id_or_name_is_taken_or_the_list_is_full(
            int saved, string name, bool answer, string error, bool merged)
        {
            var db = FakeDatabase.Instance;
            var existing = Guid.NewGuid();
            var facade = Facade(db, saved, existing);
            // In the same-id case the name is switched to "other", so only the id collides.
            var id = name == "same id" ? existing : Guid.NewGuid();

            Assert.Equal(answer, facade.CreateUserSmartInbox(Inbox(id, name == "same id" ? "other" : name), out string message));

            Assert.Equal(error, message);
            // SingleOrDefault also fails the test if the facade merges more than once.
            var merge = db.Statements.SingleOrDefault(s => s.Sql.StartsWith("MERGE INTO BADATACATALOG"));
            Assert.Equal(merged, merge != null);
            if (merge != null)
            {
                var stored = JArray.Parse(Encoding.Unicode.GetString((byte[])merge.Parameters["@content"]));
                // The new inbox is appended at the end, so 19 saved are stored as 20.
                Assert.Equal(saved + 1, stored.Count);
                Assert.Equal(id.ToString(), stored.Last.Value<string>("id"));
                Assert.Equal("SmartInbox_User", merge.Parameters["@setting"]);
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("group")]
        public void An_update_that_does_not_say_whose_inbox_it_is_is_refused(string ownerType)
        {
            var update = Inbox(Guid.NewGuid(), "x");
            if (ownerType != null) update["ownerType"] = ownerType;

            var error = Assert.Throws<ApplicationException>(() => Facade(FakeDatabase.Instance, 0, Guid.Empty).UpdateSmartInbox(Guid.NewGuid(), update));

            Assert.Contains("invalid value for the 'ownerType' property", error.Message);
        }
    }
}
