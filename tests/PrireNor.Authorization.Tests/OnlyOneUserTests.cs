/*
 * Checks that the page authorization manager lets a user through every check while the cached user
 * count is one, and applies the page's deny once the count is two. The constructor builds an
 * injector with a fake catalog holding one page authorization that denies Use to one role,
 * installs that injector in the global service locator, and clears the cached authorization
 * configurations. The test credential is in exactly that role, so only the user-count pass can
 * grant access. Dispose restores the locator and removes every cache entry the test touches, and
 * the collection attribute keeps other service-locator tests from running alongside.
 */
using System;
using System.Collections.Generic;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.Services.Security;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Authorization.Managers;
using PrireNor.Authorization.Model;
using PrireNor.Authorization.Services;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using Xunit;
using WebPage = Prirenor.Metadata.Webpage.WebPage;
using CatalogAuthorization = Prirenor.Metadata.Authorization.Authorization;

namespace PrireNor.Authorization.Tests
{
    /// <summary>
    /// The "only one user" pass. The user count is the program's own cache entry
    /// (CUserManager.ExistsOnlyOneUser reads "UAUTH"/"UserCount" before SQL Server), which a user
    /// change clears and recounts.
    /// </summary>
    [Collection("ServiceLocator")]
    public class OnlyOneUserTests : IDisposable
    {
        /// <summary>
        /// Page is the page being authorized and Temps the role its configuration denies.
        /// </summary>
        private static readonly Guid Page = Guid.NewGuid(), Temps = Guid.NewGuid();
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        private readonly Guid _user = Guid.NewGuid();

        public OnlyOneUserTests()
        {
            // The configuration sets a Deny status on the Use permission for role Temps on the
            // page, with no override.
            var configuration = new CatalogAuthorization
            {
                Id = Guid.NewGuid(), ParentId = Page, HasOverride = false, AuthorizationObjectType = AuthorizationObjectType.Pages,
                Items = new List<AuthorizationJsonItem>
                {
                    new AuthorizationJsonItem
                    {
                        Id = Temps, Type = AuthorizationItemType.Role,
                        Permissions = new List<AuthorizationJsonPermission> { new AuthorizationJsonPermission { Type = AuthorizationPermissionType.Use, Status = AuthorizationJsonPermissionStatus.Deny } }
                    }
                }
            };
            // GetAll returns only a summary with the same Id and parent; GetById returns the full
            // configuration with its deny item.
            var catalog = new Fake<IMetadataAdapterService>()
                .On("GetAll", args => new List<MetadataObjectAdapter> { new CatalogAuthorization { Id = configuration.Id, ParentId = Page, HasOverride = false } })
                .On("GetById", args => configuration);
            // The module's registrations come first, and the fakes are registered on the same
            // injector after them.
            new WebAppAuthorizationManagerModule().Configure(_injector);
            _injector.RegisterInstance<IMetadataAdapterService>(catalog.Object);
            _injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>().On("GetCurrentEnvironment", args => new BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true)).Object);
            _injector.RegisterInstance<IAuthorizationServices>(new Fake<IAuthorizationServices>().Object);
            _injector.RegisterInstance<IObjectGuidServiceFactory>(new Fake<IObjectGuidServiceFactory>().Object);
            // The service locator is process-wide, so it is set here and cleared in Dispose.
            ServiceLocatorInstance.Instance.Injector = _injector;
            // Clears any cached "ALL_AC" entry, so the configurations come from the fake catalog.
            CCacheManager.GlobalCache.Remove("ACI", "ALL_AC");
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
            CCacheManager.GlobalCache.Remove("ACI", "ALL_AC");
            // Removes the per-user entry keyed by this test's user Guid, along with the user
            // count.
            CCacheManager.GlobalCache.Remove("ONLY_ONE_USER", _user.ToString());
            CCacheManager.GlobalCache.Remove("UAUTH", "UserCount");
        }

        // The single user passes every check; once a second user exists the page's deny applies.
        [Fact]
        public void HasAccess_OnlyOneUser_EndsWhenASecondUserExists()
        {
            // The credential is in role Temps and no other role, so the page's deny applies to it
            // whenever the only-one-user pass does not.
            var credential = new Fake<ICredential>()
                .On("IsInRole", args => args[0] is Guid role && role == Temps)
                .On("get_GuidUser", args => _user)
                .On("get_UserId", args => 42)
                .Object;
            var page = new WebPage { Id = Page, WebPageType = AuthorizationPages.Worklist };

            // A count of 1 in "UAUTH"/"UserCount" makes this the only user, so access is granted
            // despite the deny.
            CCacheManager.GlobalCache.Add("UAUTH", "UserCount", 1);
            Assert.True(new CPageAuthorizationManager().HasAccess(credential, page));

            // The count is changed to 2 and a new manager is created, so the deny now decides.
            CCacheManager.GlobalCache.Add("UAUTH", "UserCount", 2);
            Assert.False(new CPageAuthorizationManager().HasAccess(credential, page));
        }
    }
}
