using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon;
using System;
using System.Data;
using System.Linq;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Provide the logic to validate a user case access
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class CaseAuthorizationService : ICaseAuthorizationService
    {
        private readonly IBLAuthorization _bLAuthorization;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseAuthorizationService"/> class.
        /// </summary>
        /// <param name="bLAuthorization">The b l authorization.</param>
        public CaseAuthorizationService(IBLAuthorization bLAuthorization)
        {
            _bLAuthorization = bLAuthorization;
        }

        /// <summary>
        /// Validates the user case access by radnumber
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="caseContext">The case context.</param>
        /// <param name="authorizationPages">The authorization pages.</param>
        /// <returns></returns>
        public bool ValidateUserCaseAccessByRadnumber(ICredential credential, DataTable caseContext, AuthorizationPages authorizationPages)
        {
            // Checks run in order and stop at the first failure: application, then process view
            // permission, then page. A null or empty case context is refused.
            bool isValid = true;
            var userApplicationsList = _bLAuthorization.GetUserAuthorizedApplications(credential, false);
            if (caseContext != null && caseContext.Rows.Count > 0)
            {

                if (!userApplicationsList.Any(app => {
                    // Only the first row of caseContext is read; any other rows are ignored.
                    Guid uGuidWFClass = UtilCommons.NullToGuid(caseContext.Rows[0]["GuidApplication"]);
                    return app.Guid == uGuidWFClass;
                }))
                {
                    return false;
                }

                // The case's process must grant View to the user.
                isValid = ValidateAccessToUser(AuthorizationObjectType.WfClass, credential, UtilCommons.NullToGuid(caseContext.Rows[0]["GuidWFClass"]));
                if (!isValid)
                {
                    return false;
                }

                // Unknown skips the page check, so the result rests on the application and process
                // checks alone.
                if (authorizationPages != AuthorizationPages.None)
                {
                    isValid = _bLAuthorization.HasAccessToPage(credential, authorizationPages);
                    if (!isValid)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return isValid;
        }

        /// <summary>Validates the access to user.</summary>
        /// <param name="authorizationObjectType">int oEntityType</param>
        /// <param name="credential">System.String UserName</param>
        /// <param name="guid">Guid.</param>
        /// <returns>True if the user have access otherwise false</returns>
        private bool ValidateAccessToUser(AuthorizationObjectType authorizationObjectType, ICredential credential, Guid guid)
        {
            bool isValid = _bLAuthorization.IsPermissionGranted(authorizationObjectType, guid,
                                AuthorizationPermissionType.ViewData, credential) == AuthorizationJsonPermissionStatus.Allow;
            return isValid;
        }
    }
}
