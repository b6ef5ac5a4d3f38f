using System;
using PrireNor.Authorization;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Facade;
using PrireNor.Web.Services.Util.SOAAuthorization;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// A legacy .asmx call is checked against the SOA service definitions by service and
    /// action name; a name that is no SOA service is "not found" (the module answers 501).
    /// </summary>
    public class SoaAuthorizationTests
    {
        [Theory]
        [InlineData("fetchphases", "run")]
        [InlineData("cache", "nosuchaction")]
        public void A_call_of_no_known_soa_service_is_not_found(string service, string action)
        {
            var definitions = new Fake<IAuthorizationSoaServices>();
            var authorization = new Fake<IAuthorizationHandlerFacade>();
            var manager = WebServices.Create<ISoaAuthorizationManager>("PrireNor.Web.Services.Util.SOAAuthorization.SoaAuthorizationManager",
                authorization.Object, definitions.Object);

            var error = Assert.Throws<FormatException>(() => manager.ConfigurationExists(service, action));

            Assert.Equal("Service not found", error.Message);
            Assert.Empty(definitions.Calls);
            Assert.Empty(authorization.Calls);
        }
    }
}
