/*
 * Implements the util facade by handing each request to a collaborator: operation lookup goes to
 * the operation facade, string encryption and decryption to CAppSettings, password generation to
 * Encryption, mail to the mail service and mobile update lookup to the mobile updates handler.
 * Pending access requests take a longer path. The authentication service returns a DataTable, its
 * row count goes into the caller's PaginationInfo, and HandlerVOAssembler turns the selected rows
 * into observations. All dependencies are fixed in the constructor, and no other state is kept
 * between calls.
 */
using System.Collections.Generic;
using System.Data;
using PrireNor.Authentication.Service;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Interfaces.Operations.Model;
using PrireNor.Web.Interfaces.Rest.Util;
using PrireNor.Commons;
using PrireNor.Defs.Mail;
using PrireNor.Organization;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Util;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using Prirenor.Settings;
using Prirenor.Crypto;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using ECryptType = Prirenor.Crypto.ECryptType;
using Encryption = PrireNor.Commons.Encryption;

namespace PrireNor.Web.Services.Rest.UtilHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class UtilHandlerFacade : IUtilHandlerFacade
    {
        #region Variables

        private readonly IAuthenticationService _authenticationService;
        private readonly HandlerVOAssembler voAssembler;
        private readonly IMobileUpdatesHandler _mobileUpdatesHandler;
        private readonly IMailService _mailService;
        private readonly IOperationFacade _operationFacade;

        #endregion Variables

        #region Properties

        private IAuthenticationService AuthenticationService
        {
            get => _authenticationService;
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The user manager factory is not kept. It goes straight into a new HandlerVOAssembler,
        /// which creates the user manager only when a pending-request page first needs one.
        /// </summary>
        public UtilHandlerFacade(IAuthenticationService authenticationService, IUserManagerFactory userManagerFactory, IMobileUpdatesHandler prirenorUpdatesHandler, IMailService mailService, IOperationFacade operationFacade)
        {
            _authenticationService = authenticationService;
            voAssembler = new HandlerVOAssembler(userManagerFactory);
            _mobileUpdatesHandler = prirenorUpdatesHandler;
            _mailService = mailService;
            _operationFacade = operationFacade;
        }

        #endregion Constructors

        #region Interface implementation

        public Operation GetOperation(OperationType opType)
        {
            return _operationFacade.LoadByType(opType);
        }

        /// <summary>
        ///     Computes a one-way hash: the hashing type of Prirenor.Crypto (CRYPT_2, SHA-512), which has no MD5
        /// </summary>
        public string EncriptString(string entry)
        {
            // A hash cannot be reversed, so DecryptString cannot undo this result.
            return CAppSettings.EncryptString(entry, ECryptType.CRYPT_2);
        }

        /// <summary>
        ///     Uses cryptographic services methods to decrypt a string using a key
        /// </summary>
        public string DecryptString(string value)
        {
            return CAppSettings.DecryptString(value);
        }

        /// <summary>
        ///     Generates a random password.
        /// </summary>
        public string GenerateRandomPassword()
        {
            return Encryption.GenerateRandomPassword(8, 12);
        }

        /// <summary>
        ///     Sends a the email.
        /// </summary>
        public bool SendEmail(EmailAuthenticationData emailData)
        {
            // Any exception is swallowed and reported only as false, so callers get no error
            // detail. This includes one from a null emailData, because its fields are read inside
            // the try.
            try
            {
                _mailService.SendEmailBasic(emailData.EMailTo, emailData.Subject, emailData.Body);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Get the observation from a user about the pending access request that he made.
        /// </summary>
        public RequestInformation GetUserPendingRequests(PaginationInfo pagInfo)
        {
            // The full, unpaged row count is written into the caller's PaginationInfo. That same
            // object is then read by the assembler to pick rows and is returned inside
            // RequestInformation.
            DataTable result = AuthenticationService.GetUserPendingRequests();
            pagInfo.TotalRecords = result.Rows.Count;

            return new RequestInformation(voAssembler.GetRequestInformation(result, pagInfo), pagInfo);
        }

        #endregion Interface implementation

        /// <summary>
        /// Returns the handler's dictionary as is, with the keys name, version, url and status even
        /// when the device has no entry.
        /// </summary>
        public Dictionary<string, string> GetMobileUpdates(string device)
        {
            return _mobileUpdatesHandler.GetMobileUpdates(device);
        }
    }
}
