using PrireNor.Defs;
using PrireNor.Cache;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using UtilCommons = Prirenor.UtilCommon.UtilCommons;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Provide the logic to documents the authorization page validator
    /// </summary>
    /// <seealso cref="PrireNor.Authorization.Services.IAuthorizationPageValidator" />
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class AuthorizationPageValidator : IAuthorizationPageValidator
    {
        /// <summary>
        /// Validates the only one user authorization.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public bool ValidateOnlyOneUserAuthorization(ICredential credential)
        {
            // A missing cache entry counts as false. A stored value that is not a bool makes the
            // cast throw.
            var onlyOneUserActive = ((CCacheManagerBase)CCacheManager.GlobalCache).GetData("ONLY_ONE_USER", $"User{credential.GuidUser}");

            return onlyOneUserActive != null && (bool)onlyOneUserActive;
        }

        /// <summary>
        /// Verifications the authorization
        /// </summary>
        /// <param name="credential">The credential</param>
        /// <param name="authorizationLogInfoProvider">The authorization log information provider</param>
        /// <param name="pages">The pages</param>
        /// <returns></returns>
        public bool VerificateAuthorization(ICredential credential, Func<AuthorizationPageLogInfo> authorizationLogInfoProvider, params AuthorizationPages[] pages)
        {
            List<AuthorizationPages> rejectedPages = new List<AuthorizationPages>();
            // Access to any one page is enough; pages are tried in the order given.
            bool isAuthorized = false;
            foreach (AuthorizationPages page in pages)
            {
                if (HasAccess(credential, page))
                {
                    isAuthorized = true;
                    break;
                }
                // Pages checked before the granted one are collected, but they are never logged
                // when a later page is granted.
                rejectedPages.Add(page);
            }

            // With no pages the result is false and nothing is logged, though the provider is
            // still called.
            if (!isAuthorized)
            {
                // The provider is called only on refusal, so building the log info costs nothing
                // on success. One audit entry is written per refused page, and all entries share
                // this info.
                AuthorizationPageLogInfo authorizationLogInfo = authorizationLogInfoProvider();
                rejectedPages.ForEach(page =>
                {
                    RegistrerPageAuthorizationLog(credential, authorizationLogInfo.SourcePath, authorizationLogInfo.ClassName, page);
                });
            }

            return isAuthorized;
        }

        /// <summary>
        /// Determines whether the credential has access to the specified page.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <returns>
        ///   <c>true</c> if the specified credential has access; otherwise, <c>false</c>.
        /// </returns>
        private bool HasAccess(ICredential credential, AuthorizationPages page)
        {
            // Check user authorization
            return credential != null && CUserAuthorizationManager.GetUserAuthorizationManager()
                                                               .GetUserAuthorization(credential)
                                                               .HasAccess(page);
        }

        /// <summary>
        /// Registers the page authorization log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="route">The route.</param>
        /// <param name="className">Name of the class.</param>
        /// <param name="page">The page.</param>
        private void RegistrerPageAuthorizationLog(ICredential credential, string route, string className, AuthorizationPages page)
        {
            // Details are written as JSON with page, source and route. A null credential logs a
            // null user name and domain.
            var logEvent = new AuthorizationEvent(EventSubType.Authorization.AuthorizationNotAllowed,
                                                  JsonConvert.SerializeObject(new
                                                  {
                                                      page = page.ToString(),
                                                      source = className,
                                                      route = route
                                                  }),
                                                  credential?.UserName, credential?.Domain);

            GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(logEvent);
        }
    }

    /// <summary>
    /// Provide a settime and gettime at authorization log information
    /// </summary>
    public class AuthorizationPageLogInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizationPageLogInfo"/> class.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="className">Name of the class.</param>
        public AuthorizationPageLogInfo(string sourcePath, string className)
        {
            SourcePath = sourcePath;
            ClassName = className;
        }

        /// <summary>
        /// Gets the source path.
        /// </summary>
        public string SourcePath { get; }

        /// <summary>
        /// Gets the name of the class.
        /// </summary>
        public string ClassName { get; }
    }

    /// <summary>
    /// Provide a locator service for the interface IAuthorizationPageValidator.
    /// </summary>
    /// <seealso cref="Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode{PrireNor.Authorization.Services.IAuthorizationPageValidator}" />
    public class AuthorizationPageValidatorLocator : GlobalLazyComponentForLegacyCode<IAuthorizationPageValidator>
    {
    }
}
