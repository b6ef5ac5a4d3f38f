using System.IO;
using PrireNor.PAL;
using PrireNor.UI.WFBiz;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The user photo handler: the photo asked for by user id is read from the user's admin scope once
    /// and then served from the cache.
    /// </summary>
    [Collection("ServiceLocator")]
    public class UserImageTests : Portal
    {
        [Fact]
        public void ThePhotoIsReadFromTheUsersScopeOnceThenFromTheCache()
        {
            var photo = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            var scope = new Fake<IScopeable>().On("getXPath", a => (string)a[0] == "userPicture.data" ? (byte[])photo.Clone() : null);
            int idUser = new System.Random().Next(100000, 999999);
            var scopes = new Fake<IScopeManager>().On("GetUserAdminScope", a => (int)a[0] == idUser ? scope.Object : null);
            Injector.RegisterInstance<IScopeManager>(scopes.Object);

            Assert.Equal(photo, Serve(idUser));
            Assert.Equal(photo, Serve(idUser));

            Assert.Single(scopes.Calls);
        }

        private static byte[] Serve(int idUser)
        {
            var body = new MemoryStream();
            var context = Request("App/CurrentUserImage.ashx", "idUser=" + idUser, body);

            new CCurrentUserImage().ProcessRequest(context);
            context.Response.Flush();

            return body.ToArray();
        }
    }
}
