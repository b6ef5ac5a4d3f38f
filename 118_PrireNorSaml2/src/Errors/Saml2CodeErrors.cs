/*
 * Lists the SAML2 error codes as explicit consecutive values from 6000 to 6027, so reordering the
 * members never changes a code. Saml2ErrorResponse casts them to int for Name and Status and uses
 * their member names in State. In JSON a value appears as "UserNotFound" rather than 6007.
 */
namespace PrireNor.Saml2.Errors
{
    /// <summary>
    /// The SAML2 error codes (6000 on; WS-Federation uses 7000 on). Serialized as names.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum Saml2CodeErrors
    {
        Generic = 6000,
        CanNotLogout = 6001,
        AssertionNotFoundInRequest = 6002,
        AssertionNameIDNotFound = 6003,
        UserNotBelongToMultipleAuthenticatorDomain = 6004,
        UserNotEnabled = 6005,
        InvalidSessionTime = 6006,
        UserNotFound = 6007,
        EmailDuplicate = 6008,
        IdPEndpoints = 6009,
        PrivateKeyNotFound = 6010,
        EncryptionKeyNotFound = 6011,
        LoginBindingNotSupported = 6012,
        NoPassive = 6013,
        ForgotPassword = 6014,
        Status = 6015,
        MetadataLoad = 6016,
        AssertionSignatureCouldNotBeVerified = 6017,
        EncryptionCertificateNotFound = 6018,
        AssertionIsExpired = 6019,
        LogoutRequestIsMalformed = 6020,
        LogoutBindingNotSupported = 6021,
        CanNotFindMetadataForIdP = 6022,
        Binding = 6023,
        UnknownIDP = 6024,
        SignatureNotPresent = 6025,
        UnsupportedRequestType = 6026,
        /// <summary>
        /// This is the last code, so the next free one is 6028.
        /// </summary>
        UserLockedAccount = 6027
    }
}
