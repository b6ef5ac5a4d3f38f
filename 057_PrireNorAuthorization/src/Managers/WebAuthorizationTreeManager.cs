/*
 * Builds the tree of web pages offered for authorization. The root node "Pages" has subcategories
 * Administration, Analysis, PrirenorQueries, Cases, ProcessOnTheFly, Plans, Process and Tools, and
 * each lists pages paired with their authorization record. Page metadata is loaded into a
 * dictionary keyed by page type, and the full authorization list is fetched into a field. Each
 * page is then matched to the first authorization whose ParentId equals the page's Id. Four pages
 * are added only when settings allow them: error logs, smart inbox routing, sync agent, and smart
 * inbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authorization.BL.Model;
using PrireNor.Authorization.Services;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Interfaces;
using Prirenor.Settings;
using WebPage = Prirenor.Metadata.Webpage.WebPage;

namespace PrireNor.Authorization.Managers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class WebAuthorizationTreeManager : IWebAuthorizationTreeManager
    {
        /// <summary>
        /// Overwritten at the start of every GetCategoriesForPages call and read through
        /// GetAuthorizationMetadata during that call. Because the class is a singleton, every
        /// caller shares this one field.
        /// </summary>
        private List<Prirenor.Metadata.Authorization.Authorization> allAuthorizations;

        private readonly IAuthorizationManagerService _authorizationManagerService;
        private readonly IMetadataManager _metadataManager;

        public WebAuthorizationTreeManager(IAuthorizationManagerService authorizationManagerService, IMetadataManager metadataManager)
        {
            _authorizationManagerService = authorizationManagerService;
            _metadataManager = metadataManager;
        }

        public CategoryNodeAuthorization GetCategoriesForPages()
        {
            // The indexer lookups below throw KeyNotFoundException if a page type has no metadata
            // row. ToDictionary throws ArgumentException if two pages share a WebPageType.
            var serverPages = LoadWebpagesAuthorization();

            // This must run before any GetWebPageAuthorizationFromPage call, because those calls
            // read this field to find each page's authorization.
            allAuthorizations = _authorizationManagerService.GetAllAuthorizationConfiguration();

            var webPagesTreeCategory = new CategoryNodeAuthorization
            {
                CategoryType = "Pages",
                SubCategories = new List<CategoryNodeAuthorization>()
            };

            // List order is the order in which pages appear in the returned Administration node.
            // Optional pages are appended after these fixed ones, so they come last.
            var administrationPages = new List<WebPageAuthorization>
            {
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.Autommaticassigment]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.BizAppsAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ConfigurationAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.DatabaseAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.DesktopAgent]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.EventAdministrator]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.MessageServerCenter]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.SchedulerAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.TheConfigurationMassiveAssignment]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.Workspaces]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.RequestQuery]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.RequestQueryReport]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ModelAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.OrganizationalModel]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.MassiveAssignment]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.SettingsAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.UserAuthorization]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.UserInformation]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.UserMigration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.SynchronizationAdministration]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.PendingProcesses]),
                GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.BackupAndRestore])
            };

            // The setting defaults to false when absent, so the error and audit logs page is added
            // only when it is explicitly enabled.
            if (CSettingsFactory.GetValue("ErrorLogsSqliteEnabled", false))
                administrationPages.Add(GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ErrorAndAuditLogs]));

            // The smart inbox setting defaults to true, so the routing page is added unless the
            // setting turns it off.
            if (IsEnabledSmartInbox())
                administrationPages.Add(GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.SmartInboxRouting]));

            // The null check treats a missing AllowRemoteSynchronization setting as false. A
            // present value goes through Convert.ToBoolean, so a value of "True" adds the
            // SyncAgent page.
            if (CSettingsFactory.Settings["AllowRemoteSynchronization"] != null &&
                Convert.ToBoolean(CSettingsFactory.Settings["AllowRemoteSynchronization"]))
                administrationPages.Add(GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.SyncAgent]));


            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "Administration",
                Pages = administrationPages
            });

            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "Analysis",
                Pages = new List<WebPageAuthorization>
                {
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.Analysis]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.LogWatcher]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ErrorInformation]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ReviewCoverageFlow]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.TechniqueSensibility]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.TimeoutDiagnosis]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.Log])

                }
            });

            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "PrirenorQueries",
                Pages = new List<WebPageAuthorization>
                {
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.BAQ]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.BAQConnector])
                }
            });

            // Held in a variable rather than added inline, so that the optional SmartInbox page
            // can be appended before the node joins the root.
            var casesSubCategory = new CategoryNodeAuthorization
            {
                CategoryType = "Cases",
                Pages = new List<WebPageAuthorization>
                {
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.CaseInspector]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.CaseManagement]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.CaseManager])
                }
            };

            // Uses the same smart inbox setting as the Administration routing page, so the two
            // pages appear or are left out together.
            if (IsEnabledSmartInbox())
                casesSubCategory.Pages.Add(GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.SmartInbox]));

            webPagesTreeCategory.SubCategories.Add(casesSubCategory);

            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "ProcessOnTheFly",
                Pages = new List<WebPageAuthorization>
                {
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ProcessOTF]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ProcessVersionOTF])
                }
            });

            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "Plans",
                Pages =
                    new List<WebPageAuthorization> { GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.Plans]) }
            });

            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "Process",
                Pages = new List<WebPageAuthorization>
                {
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ExplorerProcess]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ExplorerVersions]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.OrgChart]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.OrgDesigner]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.OrgForm]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ProcessModel])
                }
            });

            webPagesTreeCategory.SubCategories.Add(new CategoryNodeAuthorization
            {
                CategoryType = "Tools",
                Pages = new List<WebPageAuthorization>
                {
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.ClassCreator]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.Maintenance]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.MyAccount]),
                    GetWebPageAuthorizationFromPage(serverPages[AuthorizationPages.WebService])
                }
            });

            return webPagesTreeCategory;
        }

        /// <summary>
        /// Returns true when EnableSmartInbox is absent; only an explicit false value hides the
        /// smart inbox pages.
        /// </summary>
        private static bool IsEnabledSmartInbox()
        {
            return CSettingsFactory.GetValue("EnableSmartInbox", true);
        }

        private Dictionary<AuthorizationPages, WebPage> LoadWebpagesAuthorization()
        {
            var basicWebPages = _metadataManager.GetAll<WebPage>(LoadType.NoRelations);

            // Keys every loaded page by its page type, so GetCategoriesForPages can index pages
            // directly by AuthorizationPages value.
            return basicWebPages.ToDictionary(x => x.WebPageType, x => x);
        }

        private WebPageAuthorization GetWebPageAuthorizationFromPage(WebPage page)
        {
            // The Authorization property is null when no authorization record has this page as its
            // parent.
            return new WebPageAuthorization
            {
                WebPage = page,
                Authorization = GetAuthorizationMetadata(page)
            };
        }


        private Prirenor.Metadata.Authorization.Authorization GetAuthorizationMetadata(WebPage webPage)
        {
            // Takes the first match in list order, so if several records share a ParentId only the
            // first is used. For example, a page with Id 12 and no record with ParentId 12 gets
            // null.
            return allAuthorizations.FirstOrDefault(x => x.ParentId == webPage.Id);
        }
    }
}
