/*
 * Runs form actions through the controller ControllerFactory hands out, against an HttpContext
 * built in memory with an empty in-process session, and reads what the controller wrote to the
 * response. The constructor registers fakes for authentication and the resource catalogue in a new
 * injector and installs it as the global service locator. Dispose clears and disposes that
 * injector. The ServiceLocator collection keeps test classes that share that global from running
 * in parallel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.SessionState;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// Rendering and submitting forms: a posted form action run through its controller as RenderAshxHandler runs it
    /// (ControllerFactory.GetController, then ProcessRequest on the request's render context).
    /// </summary>
    [Collection("ServiceLocator")]
    public class ControllerTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public ControllerTests()
        {
            // The credential reports the invariant culture, so any culture-dependent text does not
            // vary with the machine.
            var credential = new Fake<ICredential>().On("get_CurrentUiCulture", args => CultureInfo.InvariantCulture);
            _injector.RegisterInstance<IAuthenticationService>(new Fake<IAuthenticationService>().On("LoadCredential", args => credential.Object).Object);
            // The fake resource text is a fixed prefix plus the lookup's third argument, which is
            // how the expected error message below is composed.
            _injector.RegisterInstance<IResourceCatalog>(new Fake<IResourceCatalog>().On("GetResource", args => "Session expired: " + args[2]).Object);
            ServiceLocatorInstance.Instance.Injector = _injector;
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
        }

        /// <summary>
        /// Each test class instance has its own writer, so a test sees only the text its own
        /// requests wrote.
        /// </summary>
        private readonly StringWriter _response = new StringWriter();

        private PrireNorRenderContext RequestOf(string query)
        {
            // The query string carries the posted h_ fields the controller reads.
            var context = new HttpContext(new HttpRequest("", "http://localhost/Handlers/Render", query), new HttpResponse(_response));
            // A new 20-minute in-process session with no items, so nothing cached from earlier
            // pages is found, whatever page id is posted.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return new PrireNorRenderContext(context, null);
        }

        [Theory]
        [InlineData(Actions.NEXT, "h_action=NEXT&h_pageCacheId=3f1e")]
        [InlineData(Actions.SAVE, "h_action=SAVE")]
        public void ASubmitWhosePageIsNoLongerCachedAnswersALogonError(Actions action, string query)
        {
            BaseController controller = ControllerFactory.GetController(null, action);

            AbstractModel model = controller.ProcessRequest(RequestOf(query));

            // No model is returned; the error goes straight into the response as JSON with the
            // code AUTH_ERROR.
            Assert.Null(model);
            Assert.Equal("{\"type\":\"error\",\"code\":\"AUTH_ERROR\",\"message\":\"Session expired: Idle timer expired, please reload the page.\"}",
                _response.ToString());
        }

        [Fact]
        public void AnUnknownPostedActionIsRejected()
        {
            BaseController controller = ControllerFactory.GetController(null, Actions.LOADFORM);

            // The controller was chosen for LOADFORM, but the posted h_action names no action, and
            // processing that request throws ArgumentException.
            Assert.Throws<ArgumentException>(() => controller.ProcessRequest(RequestOf("h_action=LOADTHEMOON")));
        }
    }
}
