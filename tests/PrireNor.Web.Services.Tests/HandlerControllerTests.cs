/*
 * Drives the query route and the user, entity and smart-folder handler pages through the
 * HandlerSite base. Send runs a request against the /Handlers/Query route and Serve runs one
 * against a handler page given as an IHttpHandler; a refused request comes back as a
 * BaseHandlerException carrying its status code and description. Register and Stand set up what a
 * page works with before it is served, and Logged is read afterwards to check what was written to
 * the log. The class belongs to the ServiceLocator collection, so xUnit never runs it in parallel
 * with other tests in that collection.
 */
using System;
using System.Collections;
using System.Web;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.Web.Services.Rest.EntityHandler.Controller;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Controller;
using PrireNor.Web.Services.Rest.UserHandler.Controller;
using PrireNor.Web.Services.Rest.UserHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// /Handlers/Query and the user, entity and smart-folder handler pages: the action named in the
    /// request picks what runs; a missing action is a 400 and an action no handler knows is a logged 500.
    /// </summary>
    [Collection("ServiceLocator")]
    public class HandlerControllerTests : HandlerSite
    {
        /// <summary>
        /// The entity facade type is looked up by its full name in the controller's assembly. The
        /// true argument makes GetType throw while the class initialises if the name does not
        /// resolve, instead of handing null to Stand.
        /// </summary>
        private static readonly Type EntityFacade = typeof(EntityHandlerController).Assembly.GetType("PrireNor.Web.Services.Rest.EntityHandler.Facade.EntityHandlerFacade", true);

        [Fact]
        public void A_query_without_h_action_is_a_400()
        {
            // The request has no query string at all, so Send gets null for it and must throw
            // instead of returning a body.
            var error = Assert.Throws<BaseHandlerException>(() => Send("/Handlers/Query", null, null, true, out _));

            Assert.Equal(400, error.StatusCode);
            Assert.Equal("Unknown action", error.StatusDescription);
        }

        [Fact]
        public void An_unknown_or_miscased_h_action_is_a_logged_500()
        {
            // The action is matched exactly. A name the query route does not know in this exact
            // spelling is a server error, not a bad request.
            var error = Assert.Throws<BaseHandlerException>(() => Send("/Handlers/Query", "h_action=queryCases", null, true, out _));

            Assert.Equal(500, error.StatusCode);
            Assert.Equal("Could not process the request", error.StatusDescription);
            // The log entry must carry both the fixed prefix and the path together with its query,
            // so a change to the log format has to keep both.
            Assert.Contains(Logged, m => m.StartsWith("ASHX HANDLER SERVICE:", StringComparison.Ordinal) && m.Contains("/Handlers/Query?h_action=queryCases"));
        }

        [Fact]
        public void The_user_handler_answers_getDomains_with_the_user_managers_domains()
        {
            // The user manager answers getAvailableDomains with two entries, and the page must
            // write them out in that order.
            var users = new Fake<IUserManager>().On("getAvailableDomains", a => new ArrayList { "DOM", "LOCAL" });
            // The page reaches the user manager only through the registered factory's
            // CreateUserManager.
            Register<IUserManagerFactory>(new Fake<IUserManagerFactory>().On("CreateUserManager", a => users.Object).Object);
            // Stand is given the facade type and the organization manager interface the user page
            // works with.
            Stand(typeof(UserHandlerFacade), typeof(IOrganizationManager));

            var body = Serve(new UserHandlerController(), "/App/Handlers/UserHandler.ashx", "action=getDomains");

            // The ArrayList comes out as a bare JSON array of strings, with no wrapper object.
            Assert.Equal("[\"DOM\",\"LOCAL\"]", body);
        }

        [Theory]
        [InlineData(typeof(UserHandlerController))]
        [InlineData(typeof(SmartFolderHandlerController))]
        public void A_handler_page_without_action_is_a_400(Type page)
        {
            // The query string is empty. Each page is created by reflection so one theory covers
            // both controllers, and the path does not choose the handler.
            var error = Assert.Throws<BaseHandlerException>(() => Serve((IHttpHandler)Activator.CreateInstance(page), "/App/Handlers/Any.ashx", ""));

            Assert.Equal(400, error.StatusCode);
        }

        [Fact]
        public void The_entity_handler_without_action_answers_its_argument_error()
        {
            // Unlike the other two pages, the entity page reports a missing action inside the body
            // as a serialized ServiceArgumentException instead of throwing a 400.
            Stand(EntityFacade);

            var body = Serve(new EntityHandlerController(), "/App/Handlers/EntityHandler.ashx", "");

            Assert.Contains("\"type\":\"ServiceArgumentException\"", body);
            Assert.Contains("\"message\":\"Unknown action\"", body);
        }

        [Theory]
        [InlineData(typeof(UserHandlerController))]
        [InlineData(typeof(SmartFolderHandlerController))]
        [InlineData(typeof(EntityHandlerController))]
        public void An_action_a_handler_page_does_not_know_is_a_logged_500(Type page)
        {
            // Stand runs for every row so that the entity row also has its facade.
            Stand(EntityFacade);
            var error = Assert.Throws<BaseHandlerException>(() => Serve((IHttpHandler)Activator.CreateInstance(page), "/App/Handlers/Any.ashx", "action=dropDatabase"));

            Assert.Equal(500, error.StatusCode);
            // Exactly one log entry is written per unknown action.
            Assert.Single(Logged);
        }
    }
}
