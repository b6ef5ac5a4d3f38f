/*
 * Declares a check of a credential's access to a case, given the case context as a DataTable and a
 * page.
 */
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using System.Data;

namespace PrireNor.Authorization.Services
{
    public interface ICaseAuthorizationService
    {
        bool ValidateUserCaseAccessByRadnumber(ICredential credential, DataTable caseContext, AuthorizationPages authorizationPages);
    }
}
