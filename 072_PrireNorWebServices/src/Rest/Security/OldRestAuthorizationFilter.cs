/*
 * Decides whether a REST action or an ASHX handler may run. It obtains an attribute snapshot
 * (OldAttributeRestActionRule) for the target, reusing the copy held in the global cache when
 * there is one. It then runs five rules obtained from IOldRuleFactory in a fixed order, and allows
 * the request on the first rule that succeeds. If every rule fails, IOldResponseError writes the
 * error response and the method returns false. The snapshot is built once per action key and
 * shared by all later requests for that key.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.OAuth2.CustomAttributes;
using Prirenor.Web.RestServices.Framework.UrlResolution.Definitions.Models;
using PrireNor.Web.Services.Rest.Security.Errors;
using PrireNor.Web.Services.Rest.Security.Rules;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Web;
using Prirenor.Injection.Factories;
using Prirenor.Web.RestServices.Framework.Security;

namespace PrireNor.Web.Services.Rest.Security
{
    /// <summary>
    /// Rest Authorization filter
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    class OldRestAuthorizationFilter : IRestAuthorizationFilter
    {
        private readonly IOldResponseError _responseError;
        private readonly IOldRuleFactory _ruleFactory;
        private readonly IAuthenticationService _authenticationService;

        public OldRestAuthorizationFilter(
            IAuthenticationService authenticationService,
            IOldRuleFactory ruleFactory,
            IOldResponseError responseError)
        {
            _authenticationService = authenticationService;
            _ruleFactory = ruleFactory;
            _responseError = responseError;
        }

        /// <summary>
        /// Execute rules in order to allow or not the response from the service.
        /// </summary>
        /// <param name="actionContext">
        /// Action context that has the request
        /// </param>
        /// <param name="httpContext">
        /// Http Context
        /// </param>
        public bool OnAuthorization(RestActionContext actionContext, HttpContext httpContext)
        {
            // Despite its name, this variable holds the cached attribute snapshot, not the
            // incoming RestActionContext.
            IOldAttributeRestActionRule restActionContext = CreateOldAttributeRestActionRule(actionContext, httpContext);

            //Evaluate Rules Chain in order of precedence
            List<IOldAuthorizationRule> rules = new List<IOldAuthorizationRule>();
            // The list order is the precedence. The anonymous checks run before any rule that
            // needs a principal, and the combined user-and-OAuth2 rule runs before the separate
            // user and OAuth2 rules. New rule instances are requested from the factory on every
            // call.
            rules.Add(_ruleFactory.GetInstance(OldRule.AllowAnonymousMethodAttribute));
            rules.Add(_ruleFactory.GetInstance(OldRule.AllowAnonymousClassAttribute));
            rules.Add(_ruleFactory.GetInstance(OldRule.AllowUserAuthenticatedAndOAuth2Attribute));
            rules.Add(_ruleFactory.GetInstance(OldRule.AllowUserAuthenticatedAttribute));
            rules.Add(_ruleFactory.GetInstance(OldRule.AllowOAuth2Attribute));

            foreach (IOldAuthorizationRule rule in rules)
            {
                // Evaluation stops at the first success, so any rule that writes to the response,
                // such as the OAuth2 scope rule, only runs when every earlier rule has failed.
                if (rule.Eval(restActionContext))
                {
                    return true;
                }
            }
            
            // This is reached only after all five rules have returned false.
            _responseError.SendResponseError(httpContext, restActionContext);

            return false;
        }

        /// <summary>
        /// Uses the cache first: it looks the snapshot up by key and, when nothing is found, builds
        /// it and stores it.
        /// </summary>
        private OldAttributeRestActionRule CreateOldAttributeRestActionRule(RestActionContext actionContext, HttpContext httpContext)
        {
            string fullNameAction = GetFullNameAction(actionContext);

            OldAttributeRestActionRule oldAttributeRestActionRule = GetOldAttributeRestActionRuleFromCache(fullNameAction);
            
            if (oldAttributeRestActionRule == null)
            {
                oldAttributeRestActionRule = new OldAttributeRestActionRule(actionContext, httpContext);
                StoreOldAttributeRestActionRuleInCache(fullNameAction, oldAttributeRestActionRule);
            }
            return oldAttributeRestActionRule;
        }
        
        /// <summary>
        /// Builds the cache key. For a handler the key is its type's full name, for example
        /// "A.Web.PingHandler". For a method it is type.Name-signature, for example
        /// "A.Api.Users.Get-System.String Get(Int32)", and the MethodInfo.ToString part keeps
        /// overloads apart.
        /// </summary>
        private string GetFullNameAction(RestActionContext actionContext)
        {
            StringBuilder actionKey = new StringBuilder();
            
            if (actionContext.IsAshxHandlerResource)
            {
                actionKey.Append(actionContext.HandlerType.FullName);
            }
            else
            {
                actionKey.Append(actionContext.Method.DeclaringType.FullName);
                actionKey.Append(".");
                actionKey.Append(actionContext.Method.Name);
                actionKey.Append("-");
                actionKey.Append(actionContext.Method.ToString());
            }

            return actionKey.ToString();
        }

        private OldAttributeRestActionRule GetOldAttributeRestActionRuleFromCache(string fullNameAction)
        {
            // An empty key skips the cache entirely, so a new snapshot is built on every call with
            // that key.
            if (!string.IsNullOrEmpty(fullNameAction))
            {
                // Entries live in the "OldRestActionContext" region of the global cache.
                object oldValue = CCacheManager.GlobalCache.GetData("OldRestActionContext", fullNameAction);
                if (oldValue != null)
                {
                    // If the cached object is of another type, the 'as' cast yields null and the
                    // caller builds a new snapshot and stores it again.
                    return oldValue as OldAttributeRestActionRule;
                }
            }

            return null;
        }
        
        private void StoreOldAttributeRestActionRuleInCache(string fullNameAction, OldAttributeRestActionRule oldAttributeRestActionRule)
        {
            if (!string.IsNullOrEmpty(fullNameAction))
            {
                CCacheManager.GlobalCache.Add("OldRestActionContext", fullNameAction, oldAttributeRestActionRule);
            }
        }
    }
}
