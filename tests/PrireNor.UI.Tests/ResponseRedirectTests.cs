using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The response the portal's pages redirect through: a redirect that lets the page go on goes, like one
    /// that ends it, only to a page of this site; one elsewhere is logged and refused.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ResponseRedirectTests : Portal
    {
        [Theory]
        [InlineData("/App/Admin/Entity.aspx?idEnt=4", "/App/Admin/Entity.aspx?idEnt=4")]
        [InlineData("http://elsewhere.example/App/Admin/Entity.aspx", null)]
        public void ARedirectThatDoesNotEndTheResponseGoesOnlyToAPageOfThisSite(string target, string location)
        {
            var context = Request("App/Query/QueryForm.aspx");
            var logged = new List<string>();
            Injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>()
                .On("WriteErrorInEventLog", a => { logged.Add((string)a[0]); return null; }).Object);
            IHttpResponse response = new CHttpResponse(context.Response);

            var refused = Record.Exception(() => response.Redirect(target, false));

            Assert.Equal(location == null, refused != null);
            Assert.Equal(location, context.Response.RedirectLocation);
            Assert.Equal(location == null ? new[] { "URL Redirection to Untrusted Site " + target } : new string[0], logged);
        }
    }
}
