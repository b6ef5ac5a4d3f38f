using System;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using Prirenor.Settings;
using PrireNor.Web.Services.Rest.MetadataHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The /Handlers/* form handlers as the web app reaches them through the router.
    /// </summary>
    [Collection("ServiceLocator")]
    public class HandlerAshxTests : HandlerSite
    {
        [Fact]
        public void A_render_request_without_a_valid_session_gets_the_authentication_error()
        {
            SessionValid = false;

            // NEXT would be a valid action, so only the invalid session can cause the error.
            var response = Send("/Handlers/Render", null, "h_action=NEXT", true, out string body);

            Assert.True(response.IsCustomResponse);
            Assert.Contains("\"code\":\"AUTH_ERROR\"", body);
        }

        [Fact]
        public void A_render_request_for_a_case_the_user_cannot_see_gets_the_authorization_error()
        {
            object[] asked = null;
            // HasAccessToCase records its arguments and refuses access.
            Register<ICaseHandlerFacade>(new Fake<ICaseHandlerFacade>().On("HasAccessToCase", a => { asked = a; return false; }).Object);

            Send("/Handlers/Render", null, "h_action=NEXT&h_idCase=42", true, out string body);

            Assert.Contains("\"code\":\"AUTHORIZATION_ERROR\"", body);
            // The handler passes HandlerSite's own Credential and the case id parsed from h_idCase
            // as the number 42.
            Assert.Same(Credential, asked[0]);
            Assert.Equal(42, asked[1]);
        }

        [Fact]
        public void A_render_action_is_run_by_the_controller_the_factory_gives_for_it()
        {
            // INVALIDATEPAGECACHE: its controller releases the previous page in the session's page-cache map.
            var response = Send("/Handlers/Render", null, "h_action=invalidatePageCache", true, out string body);

            // The empty body still counts as a custom response with a JSON content type.
            Assert.True(response.IsCustomResponse);
            Assert.Equal("", body);
            Assert.Equal("application/json", LastContext.Response.ContentType);
            // The page-cache map is the only session entry left afterwards.
            Assert.Equal(1, LastContext.Session.Count);
        }

        [Fact]
        public void An_action_the_controller_factory_has_no_controller_for_is_answered_with_an_error()
        {
            // The action name is upper-cased before the lookup, as the message shows GETLETTER for
            // getletter.
            Send("/Handlers/Render", null, "h_action=getletter", true, out string body);

            Assert.Contains("\"message\":\"Invalid controller actionGETLETTER\"", body);
        }

        [Fact]
        public void Render_answers_only_posts()
        {
            // h_action is sent only in the query string, so the request is not a POST and gets
            // 405.
            Send("/Handlers/Render", "h_action=NEXT", null, true, out string body);

            Assert.Equal(405, LastContext.Response.StatusCode);
        }

        [Fact]
        public void File_actions_are_refused_on_render_and_other_actions_on_upload()
        {
            // On Render a file action is answered with an error body. On Upload a non-file action
            // throws instead of being answered.
            Send("/Handlers/Render", null, "h_action=AddFile", true, out string body);
            Assert.Contains("Action is not Supported", body);

            var error = Assert.ThrowsAny<ApplicationException>(() => Send("/Handlers/Render/Upload", null, "h_action=NEXT", true, out _));
            Assert.Equal("Action is not Supported", error.Message);
        }

        [Fact]
        public void A_batch_answers_a_json_array_not_to_be_cached()
        {
            // An empty action list gives an empty JSON array.
            Send("/Handlers/MultiAction", null, "h_action=multiaction&h_actions=[]", true, out string body);

            Assert.Equal("[]", body);
            Assert.Equal("no-cache", LastContext.Response.Headers["Cache-Control"]);
            Assert.Empty(Logged);
        }

        [Fact]
        public void A_batch_whose_action_fails_is_logged_and_answers_nothing()
        {
            // One action with no controller, tagged t1, escaped into the form.
            var actions = "[{\"h_action\":\"GETLETTER\",\"h_tag\":\"t1\"}]";

            Send("/Handlers/MultiAction", null, "h_action=MULTIACTION&h_actions=" + Uri.EscapeDataString(actions), true, out string body);

            // The failing batch answers an empty body, and its error goes to the log under the
            // MULTIACTION SERVICE prefix.
            Assert.Equal("", body);
            Assert.Contains(Logged, m => m.StartsWith("MULTIACTION SERVICE:", StringComparison.Ordinal) && m.Contains("Invalid controller actionGETLETTER"));
        }

        [Fact]
        public void A_quick_action_renders_then_runs_its_second_actions_as_a_batch()
        {
            // The render (here a page-cache release) answers nothing; the request's form is then rewritten
            // to the second action and its batch, which the batch handler answers.
            Send("/Handlers/QuickAction", null, "h_action=invalidatePageCache&h_secondaction=multiaction&h_secondactions=[]", true, out string body);

            Assert.Equal("[]", body);
            // h_action now holds the former h_secondaction value, and h_secondaction is removed
            // from the form.
            Assert.Equal("multiaction", LastContext.Request.Form["h_action"]);
            Assert.Null(LastContext.Request.Form["h_secondaction"]);
            Assert.Empty(Logged);
        }

        [Fact]
        public void A_file_is_served_only_for_a_numeric_or_guid_file_id()
        {
            // The id decodes to ../web.config, which is neither a number nor a Guid, so it is
            // refused. The ArgumentException answer quotes the decoded value.
            Send("/Handlers/RenderFile", "p_fileid=..%2Fweb.config", null, true, out string body);

            Assert.Equal("{\"type\":\"error\",\"message\":\"Invalid value for p_fileid parameter: ../web.config\",\"errorType\":\"ArgumentException\"}", body);
        }

        [Fact]
        public void A_letter_request_without_action_is_refused()
        {
            // Without h_action the letter handler throws instead of answering an error body.
            var error = Assert.Throws<ApplicationException>(() => Send("/Handlers/Letter", null, "h_idRender=r1", true, out _));

            Assert.Equal("Invalid Letter Action", error.Message);
        }

        [Fact]
        public void GetECMMetadata_without_ECM_metadata_configured_answers_an_empty_list()
        {
            Stand(typeof(MetadataHandlerFacade), typeof(IScopeManager));
            // CSettingsFactory.Settings is shared across tests, so the finally block always sets
            // the flag back to "false".
            CSettingsFactory.Settings["ECMwithoutMetadata"] = "true";
            try
            {
                Send("/Handlers/Metadata", "action=getECMMetadata&xPath=Case.Documents", null, true, out string body);

                Assert.Equal("{\"metadata\":[]}", body);
            }
            finally
            {
                CSettingsFactory.Settings["ECMwithoutMetadata"] = "false";
            }
        }

        [Fact]
        public void A_metadata_request_without_its_xPath_is_answered_with_an_argument_error()
        {
            // The delete action is sent without xPath, and the answer names the
            // ServiceArgumentException type.
            Send("/Handlers/Metadata", "action=delete&idFileUpload=4", null, true, out string body);

            Assert.Contains("\"type\":\"ServiceArgumentException\"", body);
            Assert.Contains("xPath is required", body);
        }
    }
}
