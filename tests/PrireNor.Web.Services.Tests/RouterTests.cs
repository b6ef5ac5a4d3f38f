using System;
using System.Text;
using PrireNor.Web.Services.AshxRedirection.Letter;
using PrireNor.Web.Services.AshxRedirection.Metadata;
using PrireNor.Web.Services.AshxRedirection.Query;
using PrireNor.Web.Services.AshxRedirection.Render;
using PrireNor.Web.Services.AshxRedirection.RenderUpload;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The /Handlers/* router (JOBS §4a): the text after "/Handlers/" names the handler by its [AshxPath]
    /// exactly; the authorization filter is asked about that handler before it runs, and a refused request
    /// gets the error body without the handler running.
    /// </summary>
    [Collection("ServiceLocator")]
    public class RouterTests : HandlerSite
    {
        [Theory]
        [InlineData("/Handlers/Render", typeof(RenderRedirection))]
        [InlineData("/Handlers/Render/Upload", typeof(RenderUploadRedirection))]
        [InlineData("/Handlers/MetadataMultiAction", typeof(MetadataMultiActionRedirection))]
        [InlineData("/Handlers/Letter", typeof(LetterRedirection))]
        [InlineData("/handlers/Query", typeof(QueryRedirection))]
        public void A_path_is_routed_to_its_handler_which_the_filter_is_asked_about_first(string path, Type handler)
        {
            var response = Send(path, null, null, false, out string body);

            Assert.Equal(handler, Authorized.HandlerType);
            Assert.True(Authorized.IsAshxHandlerResource);
            // Refused: the default error, and the handler never wrote a byte.
            Assert.False(response.IsCustomResponse);
            Assert.Contains("\"code\":\"AUTHENTICATION_ERROR\"", Encoding.UTF8.GetString(response.Content));
            Assert.Equal("", body);
        }

        [Theory]
        [InlineData("/Handlers/Nothing")]
        [InlineData("/Handlers/render")]
        [InlineData("/Handlers/Query/")]
        public void An_unknown_or_miscased_handler_path_is_refused_before_authorization(string path)
        {
            var error = Assert.Throws<Exception>(() => Send(path, null, null, true, out _));

            Assert.Equal("400. Unknown action", error.Message);
            Assert.Null(Authorized);
        }

        [Fact]
        public void A_path_outside_handlers_is_not_served()
        {
            Assert.Throws<InvalidOperationException>(() => Send("/Api/Render", null, null, true, out _));
        }

        [Fact]
        public void A_refusal_answers_with_the_filters_error_status_and_headers()
        {
            Refusing = context =>
            {
                context.Items["AUTHENTICATION_ERROR"] = "{\"code\":\"OAUTH2_INVALID_TOKEN\"}";
                context.Response.StatusCode = 401;
                context.Response.ContentType = "application/json";
                context.Response.AddHeader("WWW-Authenticate", "Bearer");
            };

            // Through the web app's entry, which writes the router's answer.
            var body = Enter("/Handlers/Query", false);

            Assert.Equal(typeof(QueryRedirection), Authorized.HandlerType);
            Assert.Equal("{\"code\":\"OAUTH2_INVALID_TOKEN\"}", body);
            Assert.Equal(401, LastContext.Response.StatusCode);
            Assert.Equal("application/json", LastContext.Response.ContentType);
        }
    }
}
