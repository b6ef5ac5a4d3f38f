using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.Services.Security;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Authorization.BL;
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
    /// Authorization. Pages: CPageAuthorizationManager over the classes
    /// WebAppAuthorizationManagerModule registers (WebAppAuthorizationManager,
    /// AuthorizationManagerService, ...) on 059's injector. Faked: the catalog the authorization
    /// objects are read from (IMetadataAdapterService), the current environment, and the user.
    /// The "only one user in the installation" answer is the program's own cache entry; on a miss
    /// it is counted by CUserManager.ExistsOnlyOneUser (CUserManagerDA, SQL Server), so the tests
    /// put the answer in that cache.
    /// </summary>
    [Collection("ServiceLocator")]
    public class PageAuthorizationTests : IDisposable
    {
        private static readonly Guid Page = Guid.NewGuid(), OtherPage = Guid.NewGuid();
        private static readonly Guid Sales = Guid.NewGuid(), Temps = Guid.NewGuid();

        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        private readonly Fake<IMetadataAdapterService> _catalog = new Fake<IMetadataAdapterService>();
        private readonly HashSet<Guid> _roles = new HashSet<Guid>();
        private readonly Guid _user = Guid.NewGuid();

        public PageAuthorizationTests()
        {
            var configuration = new CatalogAuthorization
            {
                Id = Guid.NewGuid(), ParentId = Page, HasOverride = false, AuthorizationObjectType = AuthorizationObjectType.Pages,
                Items = new List<AuthorizationJsonItem> { Item(Sales, AuthorizationJsonPermissionStatus.Allow), Item(Temps, AuthorizationJsonPermissionStatus.Deny) }
            };
            _catalog.On("GetAll", args => new List<MetadataObjectAdapter> { new CatalogAuthorization { Id = configuration.Id, ParentId = Page, HasOverride = false } });
            _catalog.On("GetById", args => configuration);
            var environment = new Fake<IBusinessEnvironmentService>().On("GetCurrentEnvironment", args => new BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true));

            new WebAppAuthorizationManagerModule().Configure(_injector);
            _injector.RegisterInstance<IMetadataAdapterService>(_catalog.Object);
            _injector.RegisterInstance<IBusinessEnvironmentService>(environment.Object);
            _injector.RegisterInstance<IAuthorizationServices>(new Fake<IAuthorizationServices>().Object);
            _injector.RegisterInstance<IObjectGuidServiceFactory>(new Fake<IObjectGuidServiceFactory>().Object);
            ServiceLocatorInstance.Instance.Injector = _injector;

            CCacheManager.GlobalCache.Remove("ACI", "ALL_AC");
            CCacheManager.GlobalCache.Add("ONLY_ONE_USER", _user.ToString(), false);
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
            CCacheManager.GlobalCache.Remove("ACI", "ALL_AC");
        }

        // Page access follows the page's authorization in the catalog. Allowed to the Sales
        // role, denied to the Temps role: deny wins over allow; with allow rules configured, a
        // user in none of them is refused; a page with no configuration is open to all.
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        public void HasAccess_FollowsThePageConfiguration(bool inSales, bool inTemps, bool expected)
        {
            if (inSales) _roles.Add(Sales);
            if (inTemps) _roles.Add(Temps);

            var manager = new CPageAuthorizationManager();

            Assert.Equal(expected, manager.HasAccess(Credential(), new WebPage { Id = Page, WebPageType = AuthorizationPages.Worklist }));
            Assert.True(manager.HasAccess(Credential(), new WebPage { Id = OtherPage, WebPageType = AuthorizationPages.Worklist }));
        }

        // The anonymous credential (role 9999) reaches only the cases manager, inbox and tasks
        // manager pages, without reading any configuration.
        [Theory]
        [InlineData(AuthorizationPages.CasesManager, true)]
        [InlineData(AuthorizationPages.Inbox, true)]
        [InlineData(AuthorizationPages.Worklist, false)]
        public void HasAccess_Anonymous_OnlyThePublicPages(AuthorizationPages pageType, bool expected)
        {
            var anonymous = new Fake<ICredential>().On("IsInRole", args => args[0] is int id && id == 9999);

            Assert.Equal(expected, new CPageAuthorizationManager().HasAccess(anonymous.Object, new WebPage { Id = OtherPage, WebPageType = pageType }));
            Assert.Empty(_catalog.Calls);
        }

        // With a single user in the installation that user is allowed everything, even a page
        // that denies one of their roles.
        [Fact]
        public void HasAccess_OnlyOneUser_IsAllowedEverything()
        {
            _roles.Add(Temps);
            CCacheManager.GlobalCache.Add("ONLY_ONE_USER", _user.ToString(), true);

            Assert.True(new CPageAuthorizationManager().HasAccess(Credential(), new WebPage { Id = Page, WebPageType = AuthorizationPages.Worklist }));
        }

        private ICredential Credential()
        {
            return new Fake<ICredential>()
                .On("IsInRole", args => args[0] is Guid role && _roles.Contains(role))
                .On("get_GuidUser", args => _user)
                .On("get_UserId", args => 42)
                .Object;
        }

        private static AuthorizationJsonItem Item(Guid role, AuthorizationJsonPermissionStatus status)
        {
            return new AuthorizationJsonItem
            {
                Id = role, Type = AuthorizationItemType.Role,
                Permissions = new List<AuthorizationJsonPermission>
                {
                    new AuthorizationJsonPermission { Type = AuthorizationPermissionType.Use, Status = status },
                    new AuthorizationJsonPermission { Type = AuthorizationPermissionType.Delete, Status = AuthorizationJsonPermissionStatus.Deny }
                }
            };
        }
    }

    /// <summary>
    /// Processes: CProcessAuthorizationManagerHelper as CProcessAuthorizationManager calls it,
    /// with the process list store (IProcessAuthorizationManagerService; CProcessAuthorizationManager
    /// news up ProcessAuthorizationManagerService, which reads SQL Server) and the cache faked.
    /// </summary>
    public class ProcessAuthorizationHelperTests
    {
        // The process list is read once and kept whole under "WfClassAll"; the default list keeps
        // only the active, not deleted classes and is kept too.
        [Fact]
        public void GetWfClassItems_ReadsTheProcessesOnceAndFiltersTheDefaultList()
        {
            var cache = new Dictionary<string, object>();
            var cacheManager = new Fake<ICacheManager>()
                .On("GetData", args => cache.TryGetValue(args[0] + "/" + args[1], out var value) ? value : null)
                .On("Add", args => { cache[args[0] + "/" + args[1]] = args[2]; return null; });
            var classes = new List<WfClassIds>
            {
                new WfClassIds { Id = 1, Active = true }, new WfClassIds { Id = 2, Active = false }, new WfClassIds { Id = 3, Active = true, Deleted = true }
            };
            var store = new Fake<IProcessAuthorizationManagerService>().On("GetWFClassItems", args => classes);
            var helper = new CProcessAuthorizationManagerHelper();

            Assert.Equal(new[] { 1 }, helper.GetWfClassItems(false, cacheManager.Object, store.Object).Select(c => c.Id));
            Assert.Equal(new[] { 1 }, helper.GetWfClassItems(false, cacheManager.Object, store.Object).Select(c => c.Id));
            Assert.Equal(new[] { 1, 2, 3 }, helper.GetWfClassItems(true, cacheManager.Object, store.Object).Select(c => c.Id));
            Assert.Single(store.Calls);
        }
    }

    /// <summary>
    /// User authorization report: UserAuthorizationManagerServices as the report page calls it,
    /// with the page tree (WebAuthorizationTreeManager) and UserAuthorizationReport from the
    /// program's registrations. Faked: the users' data (IUserAuthorizationData, the repository
    /// reads of UserAuthorizationDA), the catalog (pages through IMetadataManager, authorizations
    /// through IMetadataAdapterService) and the audit log.
    /// </summary>
    [Collection("ServiceLocator")]
    public class UserAuthorizationReportTests
    {
        private static readonly Guid Role = Guid.NewGuid(), Group = Guid.NewGuid();

        // The report lists, for each enabled user, the pages the user may use: every page
        // without configuration, and a configured page only for users its rule lets in; the
        // report is written to the audit log.
        [Fact]
        public void GetUserAuthorizationsData_ListsThePagesEachUserMayUse()
        {
            var pages = Enum.GetValues(typeof(AuthorizationPages)).Cast<AuthorizationPages>().Distinct()
                .Select(type => new WebPage { Id = Guid.NewGuid(), ParentId = Guid.NewGuid(), WebPageType = type }).ToList();
            var restricted = pages.Single(p => p.WebPageType == AuthorizationPages.UserAuthorization);
            var rule = new CatalogAuthorization { Id = Guid.NewGuid(), ParentId = restricted.Id, Items = new List<AuthorizationJsonItem> { Item(Role, AuthorizationItemType.Role, AuthorizationJsonPermissionStatus.Allow) } };
            var audit = new List<object>();
            var users = new Fake<IUserAuthorizationData>()
                .On("GetAllUsersOrganizationFromDataBase", args => new Dictionary<int, UserAuthorizationInfo> { { 1, User(1, "ann") }, { 2, User(2, "bob") } })
                .On("GetUsersAndRolesFromDataBase", args => { var all = (Dictionary<int, UserAuthorizationInfo>)args[0]; all[1].Roles = Info(Role); return all; })
                .On("GetUsersStakeholdersFromDataBase", args => args[0])
                .On("GetUsersGroupsFromCatalog", args => args[0])
                .On("GetAllRolesFromDatabase", args => Info(Role))
                .On("GetAllStakeholdersFromDatabase", args => new List<AuthorizationInfo>())
                .On("GetAllGroups", args => new List<AuthorizationInfo>())
                .On("GetAllConfiguration", args => new List<Prirenor.Metadata.Organization.UserGroup>());
            using (var injector = new SimpleInjectorImplementation())
            {
                new WebAppAuthorizationManagerModule().Configure(injector);
                injector.RegisterInstance<Prirenor.Metadata.Interfaces.IMetadataManager>(new Fake<Prirenor.Metadata.Interfaces.IMetadataManager>().On("GetAll", args => pages).Object);
                injector.RegisterInstance<IMetadataAdapterService>(new Fake<IMetadataAdapterService>().On("GetAll", args => new List<MetadataObjectAdapter> { rule }).Object);
                injector.RegisterInstance<IAuthorizationServices>(new Fake<IAuthorizationServices>().Object);
                var service = new UserAuthorizationManagerServices(new Fake<Prirenor.Organization.IUserGroupManager>().Object, injector.Resolve<IWebAuthorizationTreeManager>(),
                    injector.Resolve<IUserAuthorizationReport>(), users.Object, new Fake<Prirenor.Trace.Audit.Logs.IAuditLogger>().On("Log", args => { audit.Add(args[0]); return null; }).Object);

                var report = service.GetUserAuthorizationsData(new Fake<ICredential>().On("get_UserName", args => "admin").On("get_Domain", args => "corp").Object);

                var ann = report.UserAuthorizations.Single(u => u.IdUser == 1).PageAuthorizations.Select(p => p.DisplayName).ToList();
                var bob = report.UserAuthorizations.Single(u => u.IdUser == 2).PageAuthorizations.Select(p => p.DisplayName).ToList();
                Assert.Contains("UserAuthorization", ann);
                Assert.DoesNotContain("UserAuthorization", bob);
                Assert.Contains("BackupAndRestore", bob);
                Assert.Equal(ann.Count - 1, bob.Count);
                var logged = Assert.IsType<Prirenor.Trace.Audit.Logs.Model.Business.AdministratorActivityEvent>(Assert.Single(audit));
                Assert.Equal("{\"type\":\"UserActive\",\"numUsers\":2}", logged.EventContent);
            }
        }

        private static UserAuthorizationInfo User(int id, string name) => new UserAuthorizationInfo
        {
            IdUser = id, UserName = name, Roles = new List<AuthorizationInfo>(), UserGroups = new List<AuthorizationInfo>(), Stakeholders = new List<AuthorizationInfo>()
        };

        // Allow entries include, Deny entries exclude: an include-only rule needs a match, an
        // exclude-only rule lets everyone else pass, both together need include and no exclude;
        // no item list restricts nobody, an empty one lets nobody pass.
        [Theory]
        [InlineData("include", true, false, true)]
        [InlineData("include", false, true, false)]
        [InlineData("exclude", false, false, true)]
        [InlineData("exclude", true, true, false)]
        [InlineData("both", true, false, true)]
        [InlineData("both", true, true, false)]
        [InlineData("none", false, false, true)]
        [InlineData("empty", true, true, false)]
        public void HasAuthorization_IncludesAndExcludes(string rule, bool inRole, bool inGroup, bool expected)
        {
            var items = new List<AuthorizationJsonItem>();
            if (rule == "include" || rule == "both") items.Add(Item(Role, AuthorizationItemType.Role, AuthorizationJsonPermissionStatus.Allow));
            if (rule == "exclude" || rule == "both") items.Add(Item(Group, AuthorizationItemType.UserGroup, AuthorizationJsonPermissionStatus.Deny));
            var authorization = new CatalogAuthorization { Id = Guid.NewGuid(), Items = rule == "none" ? null : items };
            var user = new UserAuthorizationInfo
            {
                Roles = inRole ? Info(Role) : new List<AuthorizationInfo>(),
                UserGroups = inGroup ? Info(Group) : new List<AuthorizationInfo>(),
                Stakeholders = new List<AuthorizationInfo>()
            };

            Assert.Equal(expected, new UserAuthorizationReport().HasAuthorization(user, authorization));
        }

        private static List<AuthorizationInfo> Info(Guid id) => new List<AuthorizationInfo> { new AuthorizationInfo { GuidAuthorization = id } };

        private static AuthorizationJsonItem Item(Guid id, AuthorizationItemType type, AuthorizationJsonPermissionStatus status)
        {
            return new AuthorizationJsonItem { Id = id, Type = type, Permissions = new List<AuthorizationJsonPermission> { new AuthorizationJsonPermission { Type = AuthorizationPermissionType.ViewData, Status = status } } };
        }
    }
}
