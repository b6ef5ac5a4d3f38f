/*
 * Declares three credential-scoped lookups: a list of CApplicationVO, one application's processes
 * as CWorkflowClassVO, and a CategoriesData tree filtered by application, category, two flags and
 * an AuthorizationObjectType.
 */
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Web.Services.Rest.ApplicationHandler.Model;
using Prirenor.Metadata.Authorization;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Web.Services.Rest.ApplicationHandler.Facade
{
    public interface IApplicationHandlerFacade
    {
        List<CApplicationVO> GetApplications(ICredential credential);
        CategoriesData GetProcessesTree(ICredential credential, int idApp, int idCategory, bool v, bool filterStartEvent, AuthorizationObjectType authObjectType);
        List<CWorkflowClassVO> GetApplicationProcesses(ICredential credential, int idApp);
    }
}
