/*
 * Checks that when an administrator saves a password for user 12, the pending-request page writes
 * a mail-page value holding that password encrypted under the cipher type's description. A
 * subclass supplies the controls the markup would declare and a fake authentication service. It
 * then calls the page's non-public update handler through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.UI.WebControls;
using PrireNor.Authentication.Service;
using PrireNor.Commons;
using PrireNor.Commons.Encrypt;
using PrireNor.Defs;
using PrireNor.UI.WFBiz;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// A user's pending request: the password the administrator sets for the user goes to the page that mails
    /// it to the user encrypted with AES (the mail page decrypts whatever cipher the value names).
    /// </summary>
    [Collection("ServiceLocator")]
    public class UserPendingRequestTests : Portal
    {
        [Fact]
        public void TheSetPasswordGoesToTheMailPageEncryptedWithAes()
        {
            var body = new MemoryStream();
            var context = Request("App/Admin/ProcessUserPendingRequest.aspx", "idUser=12", body);
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            // The fake returns the cipher type's description followed by the plain text, so the
            // asserted string shows both which cipher was asked for and the password.
            var encryption = new Fake<IEncryptionService>().On("EncryptData", a => ((ECryptType)a[1]).GetDescription() + a[0]);
            var authentication = new Fake<IAuthenticationService>().On("LoadAuthenticationInfo", a => new CAuthenticationInfo()).On("PersistAuthenticationInfo", a => null);

            new PendingRequestPage(encryption.Object, authentication.Object).Update("Spring 2024");
            // Flushing writes the buffered response into body, which is then read back as UTF-8.
            context.Response.Flush();

            // The closing quote checks that the value ends right after the password.
            Assert.Contains("DecryptedPassword=CRYPT.4.PRIRENOR:Spring 2024\"", Encoding.UTF8.GetString(body.ToArray()));
        }

        public override void Dispose()
        {
            base.Dispose();
            // Puts the default settings source back to None after the base teardown, so later
            // tests in the collection start without it.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        /// <summary>The page with the controls its markup declares, the user enabled.</summary>
        private sealed class PendingRequestPage : CProcessUserPendingRequest
        {
            private readonly IAuthenticationService _authentication;

            public PendingRequestPage(IEncryptionService encryption, IAuthenticationService authentication) : base(encryption)
            {
                _authentication = authentication;
                // No markup is parsed, so the controls are created here; the enabled box starts
                // checked.
                txtPassword = new TextBox();
                chkEnabled = new CheckBox { Checked = true };
                chkExpired = new CheckBox();
                chkLocked = new CheckBox();
            }

            public override IAuthenticationService AuthenticationService => _authentication;

            public void Update(string password)
            {
                txtPassword.Text = password;
                // The handler is non-public on the base page, so it is found by reflection and
                // invoked with the page as sender.
                typeof(CProcessUserPendingRequest).GetMethod("btnUpdate_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { this, EventArgs.Empty });
            }
        }
    }
}
