/*
 * Returns the process class ids that the user's authorization filter allows, read through the user
 * authorization singleton; MetadataHelper turns this list into an SQL filter on wfc.idWfClass.
 */
using PrireNor.Defs;
using PrireNor.Authorization;
using Prirenor.Injection.Attributes;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class AuthorizationManager : IAuthorizationManager
    {
        public List<int> GetAllowedProcess(ICredential credential)
        {
            return CUserAuthorizationManager.GetUserAuthorizationManager().GetUserAuthorization(credential).GetWfClassAuthorizedFilterItems();
        }
    }
}
