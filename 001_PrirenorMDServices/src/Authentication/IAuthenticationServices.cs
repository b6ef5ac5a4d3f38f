/*
 * Declares the data operations behind user sign-in, all keyed by an int user id: reading and
 * rewriting a user's stored credentials and flags, counting logins, keeping a password history and
 * handling pending requests per user.
 */
using System.Data;

namespace Prirenor.MD.Services.Authentication
{
    /// <summary>
    /// Sign-in data of the users (USERAUTH, password history and USERPENDINGREQUEST), reached through
    /// IMetadataRelationalFacade.AuthenticationServices by the authentication part.
    /// </summary>
    public interface IAuthenticationServices
    {
        /// <summary>
        /// Returns one untyped DataRow, so callers read its columns by name, and the implementation
        /// decides which columns exist.
        /// </summary>
        DataRow GetAuthenticationInfo(int idUser);
        void UpdateAuthenticationInfo(int idUser, string encryptedPassword, string encryptedSecretQuestion, string encryptedSecretAnswer,
                                      bool locked, bool expired, bool passwordChanged);
        void IncrementFailedLogin(int idUser);
        void RegisterSuccessfulLogin(int idUser);
        void AddPasswordToHistory(string password, string username, int idUser, int enforcePasswordHistory);
        DataTable GetUserPasswordHistory(int idUser);
        void CreateUserPendingRequest(int idUser, string observation);
        /// <summary>
        /// This is the only read here that takes no user id; GetUserPendingRequest below returns a
        /// single typed UserPendingRequest for one user.
        /// </summary>
        DataTable GetUserPendingRequests();
        UserPendingRequest GetUserPendingRequest(int idUser);
        void ProcessUserPendingRequest(int idUser);
    }
}
