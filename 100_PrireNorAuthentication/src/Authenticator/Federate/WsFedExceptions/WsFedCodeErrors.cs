/*
 * Numbers the WS-Federation failure kinds with consecutive codes 7000 to 7010; the
 * StringEnumConverter attribute makes Json.NET write each value by its name, such as "TokenNull",
 * rather than 7004.
 */
namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum WsFedCodeErrors
    {
        GenericError = 7000,
        MetadataLocationNotFoundError = 7001,
        MessageNotFound = 7002,
        WResultNull = 7003,
        TokenNull = 7004,
        PrincipalNull = 7005,
        UserNotEnabledError = 7006,
        AssertionNameIdNotFound = 7007,
        UserNotFoundError = 7008,
        ConfigurationNotFound = 7009,
        RequiredParametersMissing = 7010
    }
}
