/*
 * Names five authorization rule cases. The members take the implicit values 0 to 4 in declaration
 * order, so reordering them changes their numbers.
 */
namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// OAuth2 Atributes
    /// </summary>
    public enum OldRule
    {
        AllowUserAuthenticatedAndOAuth2Attribute,
        AllowUserAuthenticatedAttribute,
        AllowAnonymousMethodAttribute,
        AllowOAuth2Attribute,
        AllowAnonymousClassAttribute
    }
}
