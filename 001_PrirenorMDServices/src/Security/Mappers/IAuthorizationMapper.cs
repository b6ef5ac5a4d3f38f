/*
 * Converts PrireNor.BusinessEntities authorization object types into this namespace's
 * Authorization list. The GUID-keyed deployment-state dictionary passes by ref, so the callee may
 * replace it.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.BusinessEntities;
using PrireNor.Commons.Collections;

#endregion

namespace Prirenor.MD.Services.Security.Mappers
{
    public interface IAuthorizationMapper
    {
        List<Authorization> GetAuthorizationBE(List<PrireNor.BusinessEntities.Security.AuthorizationObjectType> authorizationObjectTypes, ref CDictionary<Guid, MetadataDeploymentState> rowsDeploymentStatus);
    }
}
