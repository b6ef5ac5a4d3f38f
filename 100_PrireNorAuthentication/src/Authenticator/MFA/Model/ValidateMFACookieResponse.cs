/*
 * Cookie check result; HasError depends only on a non-empty Error, not on Success.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public  class ValidateMFACookieResponse
    {
        public bool Success { get; set; } = false;
        public bool HasError => !string.IsNullOrEmpty(Error);
        public string Error { get; set; }
    }
}
