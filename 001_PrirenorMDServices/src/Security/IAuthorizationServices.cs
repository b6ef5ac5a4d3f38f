/*
 * Declares authorization lookups on top of CRUD: by GUID with or without indexes, by parent and
 * object type, and a shallow list of all.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Security;

#endregion

namespace Prirenor.MD.Services.Security
{
    public interface IAuthorizationServices : ICrudServices<Authorization>
    {
        List<Authorization> ShallowGetAll();
        bool HasOverrideByParent(Guid parentId, AuthorizationObjectType authorizationObjectType);
        /// <summary>
        /// Returns Guid?, so no id may come back.
        /// </summary>
        Guid? GetObjectAuthorizationId(Guid parentId, AuthorizationObjectType authorizationObjectType);
        /// <summary>
        /// parentId is nullable here, while the two parent checks above require one.
        /// </summary>
        Authorization GetByParentIdAndType(Guid? parentId, AuthorizationObjectType authorizationObjectType);
        Authorization GetById(Guid guid);
        Authorization GetByIdWithoutIndexes(Guid guid);
    }
}
