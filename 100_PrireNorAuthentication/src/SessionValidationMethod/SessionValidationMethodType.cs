/*
 * Numbers the session validation strategies explicitly from 0 to 5.
 */
namespace PrireNor.Authentication.SessionValidationMethod
{
    public enum SessionValidationMethodType
    {
        Cookie = 0,
        PrincipalInjection = 1,
        OAuth2Token = 2,
        Mixed = 3,
        Custom = 4,
        SAML2 = 5
    }
}
