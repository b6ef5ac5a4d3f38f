/*
 * Declares two ways to build a base entity from Guid identifiers, one of which also takes a
 * property name.
 */
using System;

namespace PrireNor.PAL
{
    public interface IAdhocBEClassFactory
    {
        IBaseEntity CreateBaseEntityInstance(Guid entityGuid, Guid instance, bool isFileUpload);
        IBaseEntity CreatePredefinedEntityInstance(Guid processId, Guid instanceId, string property);
    }
}
