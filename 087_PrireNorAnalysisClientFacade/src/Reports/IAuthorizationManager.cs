/*
 * Contract that returns the process ids allowed for a credential.
 */
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IAuthorizationManager
    {
        List<int> GetAllowedProcess(ICredential credential);
    }
}
