/*
 * Supplies WfClassIds, and ICProcessAuthorizationManagerHelper.GetWfClassItems takes this service
 * as its oDA argument.
 */
using System.Collections.Generic;

namespace PrireNor.Authorization.Services
{
    public interface IProcessAuthorizationManagerService
    {
        List<WfClassIds> GetWFClassItems();
    }
}
