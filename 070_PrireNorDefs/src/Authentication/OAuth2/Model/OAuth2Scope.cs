/*
 * OAuth2 scopes numbered 0 to 8, with None at zero as the default value.
 */
namespace PrireNor.Defs.Authentication.OAuth2.Model {
    /// <summary>
    /// OAuth2 scopes
    /// </summary>
    public enum OAuth2Scope {
        None = 0,
        Login = 1,
        Api = 2,
        OpenId = 3,
        UserSync = 4,
        ODataQuery = 5,
        RPA = 6,
        ODataRules = 7,
        ErrorLogs = 8
    }
}
