using System;
using System.Data;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Interfaces.AuthLog;

namespace PrireNor.Defs
{
    /// <summary>
    /// Exposes methods to perform authentication tasks
    /// </summary>
    public interface IBLAuthentication : IDisposable
    {
        /// <summary>
        /// Authenticate's an existing user and password based on the system 
        /// authentication type configured on administration.
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. Username to be authenticated,
        /// depending on the authentication type could be SAMAccountName
        /// for Windows authentication, or email for Prirenor Authentication</param>
        /// <param name="oPassword">String. User's password to perform authentication</param>
        /// <returns>ICredential. Object that contains whether the authentication was successfull or not and other user related data</returns>
        ICredential Authenticate(string sDomain, string sUsername, string oPassword);

        /// <summary>
        /// Authenticate's an existing user and password based on the system 
        /// authentication type configured on administration.
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. Username to be authenticated,
        /// depending on the authentication type could be SAMAccountName
        /// for Windows authentication, or email for Prirenor Authentication</param>
        /// <param name="sIpAddress">String. Remote's user IP Adress</param>
        /// <param name="oPassword">String. User's password to perform authentication</param>
        /// <returns>ICredential. Object that contains whether the authentication was successfull or not and other user related data</returns>
        ICredential Authenticate(string sDomain, string sUsername, string sIpAddress, string oPassword);

        /// <summary>
        /// Checks user existence with the given SAMAccount username
        /// </summary>
        /// <param name="sSAMAccountName">String. win32_sam_account_name property of the user record</param>
        /// <returns>Boolean. Whether there is a user with the given name or not</returns>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorConfigurationException">If there is no registered domain name on configuration file</exception>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorAuthenticationException">If the username has an invalid format</exception>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorAuthenticationException">If there is no user with the specified username on the acive directory</exception>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorAuthenticationException">If the user was located, but it is not allowed to login on Prirenor</exception>
        bool ExistsUser(string sSAMAccountName);

        /// <summary>
        /// Checks user existence with the given SAMAccount username and domain name
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. win32_sam_account_name property of the user record</param>
        /// <returns>Boolean. Whether there is a user with the given name or not</returns>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorConfigurationException">If there is no registered domain name on configuration file</exception>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorAuthenticationException">If the username has an invalid format</exception>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorAuthenticationException">If there is no user with the specified username on the acive directory</exception>
        /// <exception cref="PrireNor.Defs.Exceptions.PrireNorAuthenticationException">If the user was located, but it is not allowed to login on Prirenor</exception>
        bool ExistsUser(string sDomain, string sUsername);

        /// <summary>
        /// Gets the authentication options to be used on different scenarios depending
        /// on the authentication mode configured on administration
        /// </summary>
        /// <param name="authenticationType">AuthenticationType enum. User authentication mode configured on administration</param>
        /// <returns>IAuthenticationOptions. Object that contains the option values</returns>
        IAuthenticationOptions GetAuthenticationOptions(EAuthenticationType authenticationType);

        /// <summary>
        /// Loads the authentication information
        /// </summary>
        /// <param name="idUser">Integer. Id of the user</param>
        /// <returns>CAuthenticationInfo. Object that contains user authentication information related to pending pprocess</returns>
        CAuthenticationInfo LoadAuthenticationInfo(int idUser);

        /// <summary>
        /// Persists the user authentication status data
        /// </summary>
        /// <param name="authInfo">CAuthenticationInfo</param>
        void PersistAuthenticationInfo(CAuthenticationInfo authInfo);

        /// <summary>
        /// Process a user pending request
        /// </summary>
        /// <param name="authInfo">CAuthenticationInfo</param>
        void ProcessUserPendingRequest(CAuthenticationInfo authInfo);

        /// <summary>
        /// Gets the authentication type
        /// </summary>
        /// <returns>EAuthenticationType. Configured authentication type on administration</returns>
        EAuthenticationType GetAuthenticationType();

        /// <summary>
        /// Executes the chage password opoeration for the user
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. User's username</param>
        /// <param name="sOldPassword">String. Current user's password</param>
        /// <param name="sNewPassword">String. New user's password</param>
        void ChangePassword(string sDomain, string sUsername, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer);

        /// <summary>
        /// Executes the chage password opoeration for the user
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. User's username</param>
        /// <param name="sIpAddress">String. Remote user IP Address</param>
        /// <param name="sOldPassword">String. Current user's password</param>
        /// <param name="sNewPassword">String. New user's password</param>
        void ChangePassword(string sDomain, string sUsername, string sIpAddress, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer);


        /// <summary>
        /// Logs off the user from the system releasing any resources associated with the user session
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. User's username</param>
        void LogOff(string sDomain, string sUsername);
        /// <summary>
        /// Ask for unlock user
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. User's username</param>
        /// <param name="sPassword">String. User's password</param>
        /// <param name="sObservation">String. Notes about unlock account</param>
        void SendUnlockAccountRequest(string sDomain, string sUsername, string sPassword, string sObservation);

        /// <summary>
        /// Asserts if the specified user has access to the system after verifying 
        /// the secret answer
        /// </summary>
        /// <param name="sDomain">String. Domain name of the user</param>
        /// <param name="sUsername">String. User's username</param>
        /// <param name="sSecretAnswer">String. User answer for secret question</param>
        /// <returns>Boolean. Indicates whether the autentication was verified or not</returns>
        bool VerifySecretAnswer(string sDomain, string sUsername, string sSecretAnswer);

        /// <summary>
        /// Gets the user pending operations
        /// </summary>
        DataTable GetUserPendingRequests();

        /// <summary>
        /// Gets specific authentication log query
        /// </summary>
        DataTable GetAuthLogQueryResult(string sDomain, string sUsername,
                                        Prirenor.Interfaces.AuthLog.AuthenticationLogEventType eAuthEventType,
                                            Prirenor.Interfaces.AuthLog.AuthenticationLogEventSubType eAuthEventSubType,
                                                object dtFrom, object dtTo);

        /// <summary>
        /// Adds the account information to the authentication log 
        /// </summary>
        /// <param name="sSAMAccount"></param>
        void addToAuthenticationLog(string sSAMAccount);

        /// <summary>
        /// This overload also records the remote IP address of the user.
        /// </summary>
        void addToAuthenticationLog(string sSAMAccount, string sIpAddress);

        /// <summary>
        /// Gets if the authentication type is Prirenor
        /// </summary>
        bool IsPrirenorAuthentication();
    }
}
