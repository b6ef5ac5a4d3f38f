/*
 * Exposes profile and organization operations to the REST layer. String profile types are parsed
 * into AuthorizationObjectType, and the work is delegated to the user handler facade or the
 * organization manager. Adding or removing a user from a profile also writes an
 * administrator-activity audit event. That event is built from the current request's credential
 * and a small JSON payload. Read operations are not audited.
 */
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Services.Rest.UserHandler.Facade;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using LanguageExt;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using static LanguageExt.Prelude;
using Prirenor.MD.BusinessEntities.Security;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Web.Services.Rest.ProfileHandler.Facade
{
    [Prirenor.Injection.Attributes.DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ProfileHandlerFacade : IProfileHandlerFacade
    {
        PrireNor.Authentication.Service.IAuthenticationService _authenticationService;
        IUserHandlerFacade _userHandler;
        PrireNor.Organization.IOrganizationManager _organizationManager;
        IAuditLogger _auditLogger;

        private IAuthenticationService AuthenticationService => _authenticationService;

        public ProfileHandlerFacade(
           PrireNor.Defs.IBLAuthorization authorizationFacade,
           PrireNor.Authentication.Service.IAuthenticationService authenticationService,
           PrireNor.Organization.IOrganizationManager organizationManager,
           PrireNor.Organization.IUserManagerFactory userManagerFactory,
           PrireNor.Web.Services.Rest.UserHandler.Facade.IUserHandlerFacade userHandler,
           IResourceCatalog resourceCatalog,
           IAuditLogger auditLogger)
        {
            _authenticationService = authenticationService;
            _organizationManager = organizationManager;
            _userHandler = userHandler;
            _auditLogger = auditLogger;

        }

        public bool AddUserToProfile(string profileType, int idCurrentUser, int idUser, System.Guid idProfile)
        {
            // Enum.Parse here is case-sensitive, so a name that differs in case or is not in the
            // enum throws ArgumentException, and null throws ArgumentNullException. In either case
            // nothing is delegated or logged. A numeric string such as "3" also parses, even if no
            // member has that value.
            var authoObjectType = (Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType)System.Enum.Parse(typeof(Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType), profileType);
            var result = _userHandler.AddUserToProfile(authoObjectType, idCurrentUser, idUser, idProfile);

            // The audit entry is written after the delegated call, whether it returned true or
            // false. If that call throws, nothing is logged.
            LogProfileManagementLog(EventSubType.AdministratorActivity.ProfileAssignment, authoObjectType, idUser, idProfile.ToString());
            return result;
        }

        public List<KeyValueGuid> GetProfiles(string profileType, string profileName, string orgId)
        {
            var authoObjectType = (Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType)System.Enum.Parse(typeof(Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType), profileType);
            return _userHandler.GetProfiles(authoObjectType, profileName, orgId);
        }

        public List<KeyValueVO> GetProfileTypes()
        {
            return _userHandler.GetProfileTypes();
        }

        public bool RemoveUserFromProfile(string profileType, int idCurrentUser, int idUser, string idProfile)
        {
            var authoObjectType = (Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType)System.Enum.Parse(typeof(Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType), profileType);
            var result = _userHandler.RemoveUserFromProfile(authoObjectType, idCurrentUser, idUser, idProfile);

            // Unlike the add path, idProfile is already a string and goes into the log payload
            // unchanged. The add path logs Guid.ToString(), which gives the lowercase hyphenated
            // form.
            LogProfileManagementLog(EventSubType.AdministratorActivity.ProfileRemoval, authoObjectType, idUser, idProfile);

            return result;
        }

        public List<KeyValueVO> GetOrganizations()
        {
            var elements = _organizationManager.getOrganizations();
            List<KeyValueVO> lofOrgs = new List<KeyValueVO>();
            // The explicit element type casts each item, so an item that is not a COrganization
            // throws InvalidCastException.
            foreach (PrireNor.Organization.COrganization element in elements)
            {
                var orgId = element.Id;
                var orgName = element.DisplayName;
                KeyValueVO org = new KeyValueVO(orgId, orgName);
                lofOrgs.Add(org);
            }

            // Sorted by DisplayName with the default string comparer. GetOrganizationsByUser keeps
            // the user's own order instead.
            return lofOrgs.OrderBy(k => k.DisplayName).ToList();
        }

        public List<KeyValueVO> GetOrganizationsByUser(HttpContext httpContext)
        {
            var user = _userHandler.GetCurrentUser(httpContext);
            List<KeyValueVO> lofOrgs = new List<KeyValueVO>();

            // Assumes GetCurrentUser returns a user whose Organizations collection is non-null.
            // Otherwise this throws NullReferenceException.
            foreach (var elem in user.Organizations)
            {
                var org = new KeyValueVO(elem.Id, elem.DisplayName);
                lofOrgs.Add(org);
            }

            return lofOrgs;

        }

        private void LogProfileManagementLog(EventSubType.AdministratorActivity subType, Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType objectType, int idUser, string idProfile)
        {
            // When no credential is available, the audit event is skipped without error, and the
            // add or remove result is still returned.
            GetCredential().IfSome(c =>
                LogAdministratorActivityEvent(
                    subType,
                    CreateEventContent(objectType.ToString(), idUser, idProfile),
                    c));
        }

        /// <summary>
        /// The null-conditional call turns a missing service into null, and Optional maps null to
        /// None. HttpContext.Current is null outside a request thread, and that null is passed on
        /// as is.
        /// </summary>
        Option<ICredential> GetCredential()
            => Optional(_authenticationService?.GetCurrentCredential(httpContext: HttpContext.Current));

        /// <summary>
        /// For objectType "Role", idUser 42 and idProfile "p1", this yields
        /// {"type":"Role","profile":"p1","user":42}. Keys follow the anonymous type's declaration
        /// order.
        /// </summary>
        string CreateEventContent(string objectType, int idUser, string idProfile)
            => JsonConvert.SerializeObject(new { type = objectType, profile = idProfile, user = idUser });

        void LogAdministratorActivityEvent(EventSubType.AdministratorActivity subType, string eventContent, ICredential credential)
        {
            // User name and domain come from the credential of the caller making the change, not
            // from the user being assigned or removed.
            var auditEvent = new AdministratorActivityEvent(
                eventSubType: subType,
                eventContent: eventContent,
                userName: credential.UserName,
                domain: credential.Domain,
                date: null);
            _auditLogger.Log(auditEvent);
        }

    }
}
