using Prirenor.Interfaces.AuthLog;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// The IAuthenticator members that basic HTTP authorization does not offer: it keeps no
    /// passwords of its own and writes no authentication log of its own.
    /// </summary>
    public partial class HttpBasicAuthenticator
    {
        /// <summary>
        /// This overload does nothing for basic HTTP authorization.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            // Not implemented for this type of authenticator
            return false;
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            // Not implemented for this type of authenticator
            return false;
        }
    }
}
