/*
 * Maps each OldRule value to the IOldAuthorizationRule class that serves it, using the FactoryBase
 * binding pattern. The order of the dictionary entries has no effect: OldRestAuthorizationFilter
 * fixes the evaluation order by the order in which it requests the rules.
 */
using Prirenor.Injection;
using PrireNor.Web.Services.Rest.Security.Rules;
using System.Collections.Generic;
using System.Web;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rule factory
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    class OldRuleFactory : FactoryBase<OldRule, IOldAuthorizationRule>, IOldRuleFactory
    {
        public OldRuleFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Being an expression-bodied property, this builds a new dictionary on every read. A new
        /// rule kind needs both an entry here and a place in the filter's list.
        /// </summary>
        protected override Dictionary<OldRule, TypeBinding<IOldAuthorizationRule>> Types => new Dictionary<OldRule, TypeBinding<IOldAuthorizationRule>>
        {
            { OldRule.AllowAnonymousClassAttribute, To<OldAllowAnonymousClassAttributeRule>() },
            { OldRule.AllowUserAuthenticatedAndOAuth2Attribute, To<OldAllowUserAuthenticatedAndOAuth2AttributeRule>() },
            { OldRule.AllowUserAuthenticatedAttribute, To<OldAllowUserAuthenticatedAttributeRule>() },
            { OldRule.AllowAnonymousMethodAttribute, To<OldAllowAnonymousMethodAttributeRule>() },
            { OldRule.AllowOAuth2Attribute, To<OldOAuth2AttributeRule>() }
        };
    }
}
