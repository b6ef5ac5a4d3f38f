using System;
using System.IO;
using System.Text;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Web.Services.Rest.RenderFormHandler.Model.ValueObject;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// A mobile device asks for the change set after the last one it has: an updated form
    /// comes with the form text unpacked from the stored render; with nothing newer the number
    /// asked is echoed so the device stays where it is.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeOfflineFormsTests
    {
        private static ChangeSetVO Next(int after)
        {
            var credential = new CCredential { iUserId = 7 };
            var authentication = new Fake<IAuthenticationService>().On("GetCurrentCredential", a => credential);
            var facade = FacadeSeams.Create<object>("PrireNor.Web.Services.Rest.RenderFormHandler.Facade.RenderFormHandlerFacade", authentication.Object);
            return (ChangeSetVO)facade.GetType().GetMethod("OfflineForms").Invoke(facade, new object[] { null, after });
        }

        /// <summary>A render stored the way the facade stores one: header record, string record, end record.</summary>
        private static byte[] Stored(string form)
        {
            var bytes = new MemoryStream();
            using (var writer = new BinaryWriter(bytes, Encoding.UTF8, true))
            {
                writer.Write((byte)0); writer.Write(1); writer.Write(-1); writer.Write(1); writer.Write(0);
                writer.Write((byte)6); writer.Write(1); writer.Write(form); writer.Write((byte)11);
            }
            return bytes.ToArray();
        }

        [Fact]
        public void The_next_updated_form_comes_with_its_form_text_and_nothing_newer_echoes_the_number_asked()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Answer = s => s.Sql.Contains("changeSet > @changeSet")
                ? ((int)s.Parameters["@changeSet"] < 9
                    ? FakeDatabase.Table("idBAOfflineChangeSet changeSetType changeSet idUser Active", new object[] { 30, (int)ChangeSetType.form, 9, 7, true })
                    : null)
                : FakeDatabase.Table("idBaRenderData idForm crc frmTimestamp IdWFClass userId Active idWorkFlow idLanguage data",
                    new object[] { 1, Guid.NewGuid().ToString(), "c", DateTime.Now, 4, 7, true, 12, DBNull.Value, Stored("{\"form\":\"Expense ñ\"}") });

            var updated = Next(5);
            var latest = Next(9);

            Assert.Equal(new object[] { 9, ChangeSetType.form, "{\"form\":\"Expense ñ\"}", 12, 4 },
                new object[] { updated.ChangeSet, updated.ChangeSetType, updated.OfflineForm, updated.IdWorkFlow, updated.IdWFClass });
            Assert.Equal(7, db.Statements[1].Parameters["@idUser"]);
            Assert.Equal(9, db.Statements[1].Parameters["@idChangeSet"]);
            Assert.Equal(9, latest.ChangeSet);
            Assert.Null(latest.OfflineForm);
        }
    }
}
