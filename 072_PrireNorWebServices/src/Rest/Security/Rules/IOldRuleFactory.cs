using Prirenor.Injection.Factories;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Gives the authorization rule of an old REST authorization attribute rule.
    /// </summary>
    public interface IOldRuleFactory : IFactory<OldRule, IOldAuthorizationRule>
    {
    }
}
