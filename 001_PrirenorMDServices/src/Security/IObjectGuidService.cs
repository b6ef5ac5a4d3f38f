/*
 * Declares a single mapping from an integer object id to a GUID.
 */
#region

using System;
using Prirenor.MD.BusinessEntities.Security;

#endregion

namespace Prirenor.MD.Services.Security
{
    public interface IObjectGuidService
    {
        Guid GetObjectGuid(int objectId);
    }
}
