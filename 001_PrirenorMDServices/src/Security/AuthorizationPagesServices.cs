using System;
using System.Collections.Generic;
using PrireNor.Commons.Collections;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Implementation of IAuthorizationPagesServices.
    /// </summary>
    /// <remarks>
    /// IAuthorizationPagesServices is a part of Prirenor Server services that provides authorization pages services
    /// </remarks>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class AuthorizationPagesServices : ServiceBase<WebPage>, IAuthorizationPagesServices
    {

        /// <summary>
        /// Catalog services
        /// </summary>
        private readonly ICatalogServices _catalogServices;

        /// <summary>
        /// Process analyzer Web Page
        /// </summary>
        private readonly WebPage _processAnalyzer = new WebPage(new Guid("c800bcf7-db34-4711-bfce-57ab795a18e3"),
                                                                AuthorizationPages.ProcessAnalyzer);

        /// <summary>
        /// Cockpit Web Page
        /// </summary>
        private readonly WebPage _cockPit = new WebPage(new Guid("ec8306a8-3b01-4345-98be-b2e8391f055b"),
                                                        AuthorizationPages.CockPit);

        /// <summary>
        /// Administrative user Web Page
        /// </summary>
        private readonly WebPage _userAdmin = new WebPage(new Guid("1faf1309-74cb-488e-991d-cbd6ccac6144"),
                                                          AuthorizationPages.UserAdmin);

        /// <summary>
        /// Administrative entity Web Page
        /// </summary>
        private readonly WebPage _entityAdmin = new WebPage(new Guid("e0b604c2-f1ee-4161-886b-80249c567089"),
                                                            AuthorizationPages.EntityAdmin);

        /// <summary>
        /// Administrative case Web Page
        /// </summary>
        private readonly WebPage _caseAdmin = new WebPage(new Guid("f112619a-b391-46a6-8db7-6060afe96ef7"), AuthorizationPages.CaseAdmin);

        /// <summary>
        /// Administrative alarm Web Page
        /// </summary>
        private readonly WebPage _alarmAdmin = new WebPage(new Guid("4fda6386-66c8-457e-8bbd-c2117212b5c8"),
                                                           AuthorizationPages.AlarmAdmin);

        /// <summary>
        /// Encryption Key Administrator Web Page
        /// </summary>
        private readonly WebPage _encryptionAdmin = new WebPage(new Guid("829e1bca-74d7-4199-8478-ec453df7912c"),
                                                                AuthorizationPages.EncryptionAdmin);

        /// <summary>
        /// State log Web Page
        /// </summary>
        private readonly WebPage _stateLog = new WebPage(new Guid("2729b022-2a53-4e76-83d6-6446120c9f83"), AuthorizationPages.StateLog);

        /// <summary>
        /// Printable Version Web Page
        /// </summary>
        private readonly WebPage _printableVersion = new WebPage(new Guid("05ab93c9-94f8-4a93-a4ed-4480d106f4e6"),
                                                                 AuthorizationPages.PrintableVersion);

        /// <summary>
        /// Graphic Query Web Page
        /// </summary>
        private readonly WebPage _graphicQuery = new WebPage(new Guid("794d76cf-a750-44e7-b461-24001086943e"),
                                                             AuthorizationPages.GraphicQuery);

        /// <summary>
        /// Supervisor View Web Page
        /// </summary>
        private readonly WebPage _supervisorView = new WebPage(new Guid("2e799e7c-abc7-4aa9-af75-a3c75df13f82"),
                                                               AuthorizationPages.SupervisorView);

        /// <summary>
        /// User Pending Requests Web Page
        /// </summary>
        private readonly WebPage _userPendingRequests = new WebPage(new Guid("7ff9551b-69ef-4fb9-a13e-f0bf894951b7"),
                                                                    AuthorizationPages.UserPendingRequests);

        /// <summary>
        /// Authentication Log Query Web Page
        /// </summary>
        private readonly WebPage _authenticationLogQuery = new WebPage(new Guid("37657238-4f16-4394-b871-1e10b9d80463"),
                                                                       AuthorizationPages.AuthenticationLogQuery);

        /// <summary>
        /// Cases monitor web page
        /// </summary>
        private readonly WebPage _casesMonitor = new WebPage(new Guid("27742780-b491-4e3e-b546-01e73e355878"),
                                                             AuthorizationPages.CasesMonitor);

        /// <summary>
        /// Asynchronous work item retries web page
        /// </summary>
        private readonly WebPage _asynchronousWorkitemRetries = new WebPage(new Guid("580ac374-d36a-4342-9330-1559f79491df"),
                                                                    AuthorizationPages.AsynchronousWorkitemRetries);

        /// <summary>
        /// Graphic analysis web page
        /// </summary>
        private readonly WebPage _graphicAnalysis = new WebPage(new Guid("949b6e16-99e7-49b1-ba1f-61abc683ff47"),
                                                                AuthorizationPages.GraphicAnalysis);

        /// <summary>
        /// Smart Folders web page
        /// </summary>
        private readonly WebPage _smartFolders = new WebPage(new Guid("e7561676-e57e-4e37-9c1c-dc83b1d7fd14"),
                                                             AuthorizationPages.SmartFolders);

        /// <summary>
        /// Custom folder web page
        /// </summary>
        private readonly WebPage _customFolders = new WebPage(new Guid("4d8ac7cb-b0dd-4f9a-b4c6-043d0495705f"),
                                                              AuthorizationPages.CustomFolders);

        /// <summary>
        /// Business policies web page
        /// </summary>
        private readonly WebPage _businessPolicies = new WebPage(new Guid("48d45af9-4ce5-4501-9ba5-32fb818a2142"),
                                                                 AuthorizationPages.BusinessPolicies);

        /// <summary>
        /// PrireNor queries web page
        /// </summary>
        private readonly WebPage _prireNorQueries = new WebPage(new Guid("f7ea844b-ae5d-454a-9da5-d44341df1429"),
                                                              AuthorizationPages.PrirenorQueries);

        /// <summary>
        /// New Case Web Page
        /// </summary>
        private readonly WebPage _newCase = new WebPage(new Guid("bb793154-87fa-444e-b443-5cd9da82541b"), AuthorizationPages.NewCase);

        /// <summary>
        /// Pending Web Page
        /// </summary>
        private readonly WebPage _pending = new WebPage(new Guid("476b35d0-e954-4a4f-963c-5af063f2a674"), AuthorizationPages.Pending);

        /// <summary>
        /// Closed Web Page
        /// </summary>
        private readonly WebPage _closed = new WebPage(new Guid("35870c39-4eaf-44c9-95e0-3f9deea8cf20"), AuthorizationPages.Closed);

        /// <summary>
        /// Search Web Page
        /// </summary>
        private readonly WebPage _search = new WebPage(new Guid("e2a1534b-9c92-405f-a8a8-061bc9073baa"), AuthorizationPages.Search);

        /// <summary>
        /// Cases Web Page
        /// </summary>
        private readonly WebPage _cases = new WebPage(new Guid("a5acba78-53c4-4eaa-b21e-a67201fce872"), AuthorizationPages.Cases);

        /// <summary>
        /// Users Activity Web Page
        /// </summary>
        private readonly WebPage _usersActivity = new WebPage(new Guid("328b6e63-c479-4473-a330-19fa5942c024"),
                                                              AuthorizationPages.UsersActivity);

        /// <summary>
        /// Profiles Web Page
        /// </summary>
        private readonly WebPage _profiles = new WebPage(new Guid("831c885c-2118-4682-9564-cedf6d964fad"), AuthorizationPages.Profiles);

        /// <summary>
        /// Asignation rules Web Page
        /// </summary>
        private readonly WebPage _userDefaultAssignation = new WebPage(new Guid("79325410-5040-460c-aa33-5925a0adafa5"),
                                                                       AuthorizationPages.UserDefaultAssignation);

        /// <summary>
        /// Licenses web page
        /// </summary>
        private readonly WebPage _licenses = new WebPage(new Guid("d7293a4f-f374-4c52-9110-105961d63058"),
                                                         AuthorizationPages.Licenses);

        /// <summary>
        /// General reports web page
        /// </summary>
        private readonly WebPage _analysisReports = new WebPage(new Guid("dfb1c6f5-bb80-4bd5-897d-7f1bd16e3522"),
                                                                AuthorizationPages.AnalysisReports);

        /// <summary>
        /// process bam report web page
        /// </summary>
        private readonly WebPage _bamProcess = new WebPage(new Guid("28c8efeb-0005-444e-b0d8-d673d20e7dc9"),
                                                                AuthorizationPages.BAMProcess);
        /// <summary>
        /// task bam report web page
        /// </summary>
        private readonly WebPage _bamTask = new WebPage(new Guid("d975674e-bb00-44ea-a3c5-daa3a8228f0c"),
                                                                AuthorizationPages.BAMTask);

        /// <summary>
        /// certified analytics process web page
        /// </summary>
        private readonly WebPage _analyticsProcess = new WebPage(new Guid("69ad7a60-5388-454e-aa17-f16b26400ced"),
                                                                AuthorizationPages.AnalyticsProcess);
        /// <summary>
        /// certified analytics task web page
        /// </summary>
        private readonly WebPage _analyticsTask = new WebPage(new Guid("3ab6cd03-f570-4da0-9432-4614470b0d7c"),
                                                                AuthorizationPages.AnalyticsTask);
        /// <summary>
        /// certified Location Resources web page
        /// </summary>
        private readonly WebPage _locationResources = new WebPage(new Guid("b9ef9ee4-f879-4f69-9fd4-3bfcb998fb6b"),
                                                                AuthorizationPages.LocationResources);
        /// <summary>
        /// Analysis SQL queries web page
        /// </summary>
        private readonly WebPage _analysisQueries = new WebPage(new Guid("ccf02a83-ea02-4dc4-aa38-2d5274c24660"),
                                                                AuthorizationPages.AnalysisQueries);
        /// <summary>
        /// certified analytics phase web page
        /// </summary>
        private readonly WebPage _analyticsPhase = new WebPage(new Guid("b8c7e1ce-814f-4701-b5b8-a50b56f36602"),
                                                                AuthorizationPages.AnalyticsPhase);
        /// <summary>
        /// certified Group By Dimension Admin web page
        /// </summary>
        private readonly WebPage _grDimensionAdmin = new WebPage(new Guid("9c030dc6-a354-4c9f-97cc-717884044dd2"),
                                                                AuthorizationPages.GRDimensionAdmin);

        /// <summary>
        /// process administration xml version web page
        /// </summary>
        private readonly WebPage _processAdmin = new WebPage(new Guid("915225e8-ab24-4fbc-b701-0770428a3973"),
                                                            AuthorizationPages.ProcessAdmin);

        /// <summary>
        /// current user administration web page
        /// </summary>
        private readonly WebPage _currentUserAdministration = new WebPage(new Guid("4fc24399-74ae-44ff-b4e8-10a64bd19cb8"),
                                                                    AuthorizationPages.CurrentUserAdministration);

        /// <summary>
        /// Resource monitor bam report web page
        /// </summary>
        private readonly WebPage _bamResourceMonitor = new WebPage(new Guid("9ab9eefe-1ee6-4f2a-9fac-555834bb5df2"),
                                                                AuthorizationPages.BAMResourceMonitor);

        /// <summary>
        /// Document Templates
        /// </summary>
        private readonly WebPage _documentTemplates = new WebPage(new Guid("5DC3251E-F865-43FA-B10E-50069E37E119"),
                                                                AuthorizationPages.DocumentTemplates);

        /// <summary>
        /// Theme Builder
        /// </summary>
        private readonly WebPage _themeBuilder = new WebPage(new Guid("a460534b-1e79-46ed-93eb-342ac4d7d5f5"), AuthorizationPages.ThemeBuilder);

        /// <summary>
        /// Multilanguage
        /// </summary>
        private readonly WebPage _multilanguage = new WebPage(new Guid("D90BA958-0C1E-4D33-94A5-E8A6EB50AF7A"), AuthorizationPages.Multilanguage);

        /// <summary>
        /// Mobile Updates
        /// </summary>
        private readonly WebPage _mobileUpdatesAdmin = new WebPage(new Guid("68C08C49-2D80-470A-83F0-6BDB7C3742E0"), AuthorizationPages.MobileUpdatesAdmin);

        /// <summary>
        /// Project Name
        /// </summary>
        private readonly WebPage _projectName = new WebPage(new Guid("195a5843-3fe7-4318-acbf-ecbf8e35d046"), AuthorizationPages.ProjectName);

        /// <summary>
        /// Inbox page, added last to the catalogue. Like every other entry, its identifier is a
        /// fixed literal, so each instance of this service gives the Inbox the same Guid.
        /// </summary>
        private readonly WebPage _inbox = new WebPage(new Guid("4CE34AA4-E656-45C0-9C18-AEE518FA42D2"), AuthorizationPages.Inbox);

        /// <summary>
        /// None Web Page
        /// </summary>
        private readonly WebPage _none = new WebPage(Guid.Empty, AuthorizationPages.None);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="catalogServices">Catalog services</param>
        public AuthorizationPagesServices(ICatalogServices catalogServices) : base(catalogServices)
        {
            // The catalogue services are also passed to the base class. This field keeps a
            // separate reference for this class.
            _catalogServices = catalogServices;
        }

        /// <summary>
        /// Authorization pages
        /// </summary>
        private CDictionary<AuthorizationPages, WebPage> _pages;

        /// <summary>
        /// Catalogue of every known page, keyed by its own WebPageType. Each page needs a distinct
        /// WebPageType, because the key is read from the page itself rather than written out
        /// separately. Adding a page means declaring its field and also listing it in the
        /// initializer below. A page that is declared but not listed cannot be reached through
        /// GetByWebPageDefinition or GetAll.
        /// </summary>
        public CDictionary<AuthorizationPages, WebPage> Pages
        {
            // The dictionary is built on first read and reused after that. The class is registered
            // PerRequest, so each request's instance builds its own copy from the same fixed field
            // values.
            get
            {
                // The pages are built from the readonly fields, which are initialized before the
                // constructor body runs. The dictionary therefore never sees an unset page. The
                // None entry carries Guid.Empty as its identifier, so a lookup by None returns a
                // page with the empty Guid rather than a real one. Entry order here does not
                // affect keyed lookup.
                return _pages ?? (_pages = new CDictionary<AuthorizationPages, WebPage>
                {
                        { _processAnalyzer.WebPageType, _processAnalyzer },
                        { _cockPit.WebPageType, _cockPit },
                        { _userAdmin.WebPageType, _userAdmin },
                        { _entityAdmin.WebPageType, _entityAdmin },
                        { _caseAdmin.WebPageType, _caseAdmin },
                        { _alarmAdmin.WebPageType, _alarmAdmin },
                        { _encryptionAdmin.WebPageType, _encryptionAdmin },
                        { _stateLog.WebPageType, _stateLog },
                        { _printableVersion.WebPageType, _printableVersion },
                        { _graphicQuery.WebPageType, _graphicQuery },
                        { _supervisorView.WebPageType, _supervisorView },
                        { _userPendingRequests.WebPageType, _userPendingRequests },
                        { _authenticationLogQuery.WebPageType, _authenticationLogQuery },
                        { _casesMonitor.WebPageType, _casesMonitor },
                        { _asynchronousWorkitemRetries.WebPageType, _asynchronousWorkitemRetries },
                        { _graphicAnalysis.WebPageType, _graphicAnalysis },
                        { _smartFolders.WebPageType, _smartFolders },
                        { _customFolders.WebPageType, _customFolders },
                        { _businessPolicies.WebPageType, _businessPolicies },
                        { _prireNorQueries.WebPageType, _prireNorQueries },
                        { _newCase.WebPageType, _newCase },
                        { _pending.WebPageType, _pending },
                        { _closed.WebPageType, _closed },
                        { _search.WebPageType, _search },
                        { _cases.WebPageType, _cases },
                        { _usersActivity.WebPageType, _usersActivity },
                        { _profiles.WebPageType, _profiles },
                        { _userDefaultAssignation.WebPageType, _userDefaultAssignation },
                        { _licenses.WebPageType, _licenses },
                        { _analysisReports.WebPageType, _analysisReports },
                        { _bamProcess.WebPageType, _bamProcess },
                        { _bamTask.WebPageType, _bamTask },
                        { _analyticsProcess.WebPageType, _analyticsProcess },
                        { _analyticsTask.WebPageType, _analyticsTask },
                        { _locationResources.WebPageType, _locationResources },
                        { _analysisQueries.WebPageType, _analysisQueries },
                        { _analyticsPhase.WebPageType, _analyticsPhase },
                        { _grDimensionAdmin.WebPageType, _grDimensionAdmin },
                        { _processAdmin.WebPageType, _processAdmin },
                        { _currentUserAdministration.WebPageType, _currentUserAdministration },
                        { _bamResourceMonitor.WebPageType, _bamResourceMonitor },
                        { _documentTemplates.WebPageType, _documentTemplates },
                        { _themeBuilder.WebPageType, _themeBuilder},
                        { _multilanguage.WebPageType, _multilanguage},
                        { _mobileUpdatesAdmin.WebPageType, _mobileUpdatesAdmin },
                        { _projectName.WebPageType, _projectName },
                        { _none.WebPageType, _none },
                        { _inbox.WebPageType, _inbox }
                        
                });
            }
        }

        /// <summary>
        /// Gets webpage by <see cref="AuthorizationPages"/> definition
        /// </summary>
        /// <param name="definition">Definition type</param>
        /// <returns>Webpage</returns>
        public WebPage GetByWebPageDefinition(AuthorizationPages definition)
        {
            // Lookup goes straight through the Pages indexer. It returns the same WebPage instance
            // held in the catalogue, not a new one. A definition with no entry in the initializer
            // gets whatever the CDictionary indexer does for a missing key.
            return Pages[definition];
        }

        /// <summary>
        /// Gets all webpages
        /// </summary>
        /// <returns>All webpages</returns>
        public List<WebPage> GetAll()
        {
            // A new list is built from the dictionary values on every call, so adding or removing
            // items in the result leaves Pages unchanged. The WebPage objects themselves are
            // shared with the catalogue. The list includes the None page.
            return new List<WebPage>(Pages.Values);
        }
    }
}
