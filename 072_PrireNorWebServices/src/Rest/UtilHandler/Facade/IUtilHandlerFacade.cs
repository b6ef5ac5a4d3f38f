/*
 * Declares utility operations: encrypting and decrypting strings, generating a random password,
 * sending email from EmailAuthenticationData, fetching per-device mobile updates as a string
 * dictionary, and retrieving an Operation by OperationType.
 */
using PrireNor.Defs;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.Operations.Model;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UtilHandler.Facade
{
    public interface IUtilHandlerFacade
    {
        string EncriptString(string entry);

        string DecryptString(string value);

        string GenerateRandomPassword();

        bool SendEmail(EmailAuthenticationData emailData);

        Dictionary<string, string> GetMobileUpdates(string device);

        Operation GetOperation(OperationType opType);
    }
}
