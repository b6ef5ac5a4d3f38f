/*
 * Exercises the SOA authorisation and authentication managers. Each is built by name through
 * WebServices.Create over the services it calls, so every argument it passes on can be recorded.
 * The authorisation manager turns a service name and action into a category and service type and
 * looks up the stored definition. It then either counts the authorisations configured for that
 * definition or has the handler facade validate the user against it, and a name with no definition
 * fails with "Service not found" before anyone else is asked. The authentication manager splits
 * the header into domain, user and password and loads the credential only after the password check
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Authorization.SOAServices;
using PrireNor.Authentication.Service;
using PrireNor.Authorization;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Facade;
using PrireNor.Web.Services.Util.SOAAuthorization;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// A legacy .asmx call names a SOA service definition ("cache" is the CacheServices
    /// category); the call is checked only where authorisations are configured for that service, and
    /// then against the user the SOA-Authentication header ("domain/user:password") names.
    /// </summary>
    public class SoaServiceAuthorizationTests
    {
        /// <summary>
        /// The definition needs an Id because the configuration lookup is keyed on its Id value.
        /// </summary>
        private readonly SoaService _service = new SoaService { Id = Guid.NewGuid() };
        private readonly Fake<IAuthorizationSoaServices> _definitions = new Fake<IAuthorizationSoaServices>();
        private readonly Fake<IAuthorizationHandlerFacade> _authorization = new Fake<IAuthorizationHandlerFacade>();
        /// <summary>
        /// This one is registered as a located service in the constructor rather than passed to the
        /// manager.
        /// </summary>
        private readonly Fake<IWebAppAuthorizationManager> _configured = new Fake<IWebAppAuthorizationManager>();

        public SoaServiceAuthorizationTests()
        {
            FakeDatabase.Instance.Reset();
            SoaSettings.ForTheCache();
            FakeDatabase.Instance.Locate();
            FakeDatabase.Instance.Services[typeof(IWebAppAuthorizationManager)] = _configured.Object;
        }

        /// <summary>
        /// The manager receives the handler facade and the definitions service, in that order.
        /// </summary>
        private ISoaAuthorizationManager Manager() => WebServices.Create<ISoaAuthorizationManager>(
            "PrireNor.Web.Services.Util.SOAAuthorization.SoaAuthorizationManager", _authorization.Object, _definitions.Object);

        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void AServiceIsCheckedOnlyWhereAuthorisationsAreConfigured(int configurations, bool expected)
        {
            object[] definition = null, asked = null;
            _definitions.On("GetBySoaServiceDefinition", a => { definition = a; return _service; });
            // The list holds as many null entries as the row's configurations, and only its length
            // matters: one entry means configured, zero means not.
            _configured.On("GetAuthorizationConfigurationId", a => { asked = a; return new List<AuthorizationJsonItem>(new AuthorizationJsonItem[configurations]); });

            // Names are matched regardless of case: "Cache" maps to the CacheServices category and
            // "cleanupcache" to CleanUpCache.
            Assert.Equal(expected, Manager().ConfigurationExists("Cache", "cleanupcache"));

            Assert.Equal(new object[] { SoaServicesCategoryType.CacheServices, SoaServiceType.CleanUpCache }, definition);
            // The configuration is asked for SoaServices authorisations keyed on the found
            // definition's Id.
            Assert.Equal(new object[] { AuthorizationObjectType.SoaServices, _service.Id.Value }, asked);
        }

        [Fact]
        public void ACallIsValidatedForTheUserAgainstTheServiceDefinition()
        {
            var credential = new Fake<ICredential>().Object;
            object[] validated = null;
            _definitions.On("GetBySoaServiceDefinition", a => _service);
            // The handler neither throws nor returns anything, so validation passes.
            _authorization.On("ValidateServiceAuthorization", a => { validated = a; return null; });

            Manager().ValidateServiceAuthorization(credential, "cache", "cleanupcache");

            // The facade receives the caller's credential and the stored definition object itself,
            // not the names.
            Assert.Same(credential, validated[0]);
            Assert.Same(_service, validated[1]);
        }

        // A name that parses but has no stored definition is "not found" too, and nobody is asked; so is
        // an action the service does not have.
        [Theory]
        [InlineData("cache", "cleanupcache")]
        [InlineData("querysoa", "nosuchmethod")]
        public void AServiceWithoutADefinitionIsNotFound(string service, string action)
        {
            // Every definition lookup returns null.
            _definitions.On("GetBySoaServiceDefinition", a => null);

            Assert.Equal("Service not found", Assert.Throws<FormatException>(() => Manager().ValidateServiceAuthorization(null, service, action)).Message);
            // Neither the facade nor the configuration lookup is reached.
            Assert.Empty(_authorization.Calls);
            Assert.Empty(_configured.Calls);
        }

        // A workflow engine SOA call (lower-cased .asmx name and web method from the URL) finds the
        // catalog's definition of that service's method, the catalog read once.
        [Fact]
        public void AWebMethodCallFindsItsServicesDefinitionInTheCatalog()
        {
            // This is the only catalog entry that matches both the category and the method.
            var getCases = new SoaService { Id = Guid.NewGuid(), SoaServicesCategory = SoaServicesCategoryType.WorkflowEngineSOA, SoaServiceType = SoaServiceType.getCases };
            // Each of the other entries differs from it in one part: the same method under
            // QuerySOA, and a longer method name under WorkflowEngineSOA.
            var catalog = new Fake<Prirenor.Metadata.Interfaces.IMetadataManager>().On("GetAll", a => new List<SoaService>
            {
                new SoaService { Id = Guid.NewGuid(), SoaServicesCategory = SoaServicesCategoryType.QuerySOA, SoaServiceType = SoaServiceType.getCases },
                new SoaService { Id = Guid.NewGuid(), SoaServicesCategory = SoaServicesCategoryType.WorkflowEngineSOA, SoaServiceType = SoaServiceType.getCasesAsString },
                getCases
            });
            object[] asked = null;
            // An empty list means no configuration, so ConfigurationExists is false both times.
            _configured.On("GetAuthorizationConfigurationId", a => { asked = a; return new List<AuthorizationJsonItem>(); });
            // Here AuthorizationSoaServices itself runs over the catalog, so its matching by
            // category and type is exercised as well.
            var manager = WebServices.Create<ISoaAuthorizationManager>("PrireNor.Web.Services.Util.SOAAuthorization.SoaAuthorizationManager",
                _authorization.Object, new PrireNor.Authorization.Services.AuthorizationSoaServices(catalog.Object));

            Assert.False(manager.ConfigurationExists("workflowenginesoa", "getcases"));
            Assert.False(manager.ConfigurationExists("workflowenginesoa", "getcases"));

            // The lookup used getCases's Id, so the match did not stop at the QuerySOA entry that
            // has the same method.
            Assert.Equal(getCases.Id.Value, asked[1]);
            // Two lookups cause only one GetAll, which shows the catalog list is kept after the
            // first read.
            Assert.Single(catalog.Calls);
        }

        // The header names domain, user and password; the user is loaded only when the password is
        // right, and a header of any other shape is refused before anything is checked.
        [Theory]
        [InlineData("dom/ana:secret", true, "dom ana secret")]
        [InlineData("dom/ana:wrong", false, "dom ana wrong")]
        public void TheHeaderUserIsLoadedOnlyWithTheRightPassword(string header, bool loaded, string checkedWith)
        {
            var credential = new Fake<ICredential>().Object;
            object[] check = null, load = null;
            // a[2] is the password, passed after domain and user, and the check passes only for
            // the right one.
            var authentication = new Fake<IAuthenticationService>()
                .On("PrirenorAuthenticatorCheckerPassword", a => { check = a; return (string)a[2] == "secret"; })
                .On("LoadCredential", a => { load = a; return credential; });
            var manager = WebServices.Create<ISoaAuthenticationManager>("PrireNor.Web.Services.Util.SOAAuthorization.SoaAuthenticationManager", authentication.Object);

            var user = manager.GetUserCredentialsFromHeader(header);

            // The check receives domain, user and password, split out of the header in that order.
            Assert.Equal(checkedWith.Split(' '), check);
            Assert.Equal(loaded ? credential : null, user);
            // LoadCredential receives only domain and user. It is not called when the check fails,
            // which leaves load null.
            Assert.Equal(loaded ? new object[] { "dom", "ana" } : null, load);
        }

        [Fact]
        public void AHeaderWithoutDomainUserAndPasswordIsRefused()
        {
            var authentication = new Fake<IAuthenticationService>();
            var manager = WebServices.Create<ISoaAuthenticationManager>("PrireNor.Web.Services.Util.SOAAuthorization.SoaAuthenticationManager", authentication.Object);

            // A header without a domain part gets an HttpException with 401 before the
            // authentication service is asked anything.
            Assert.Equal(401, Assert.Throws<HttpException>(() => manager.GetUserCredentialsFromHeader("ana:secret")).GetHttpCode());
            Assert.Empty(authentication.Calls);
        }
    }
}
