/*
 * Thin adapters that forward an xpath lookup to the getXPath method of a scope, a file upload
 * record or a base entity, returning whatever that call gives.
 */
namespace PrireNor.WFES.Util.MapInfoService
{
    using PrireNor.EntityManager.Entities;
    using Prirenor.Injection.Attributes;
    using PrireNor.PAL;
    using System;

    [Serializable]
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ScopeFacade : IScopeFacade
    {
        #region IScopeFacade Members

        public object GetXPathFromScope(IScopeable scope, string xpath)
        {
            return scope.getXPath(xpath);
        }

        public object GetXPathFromFileRecord(FileUploadRecord fileUploadRecord, string xpath)
        {
            return fileUploadRecord.getXPath(xpath);
        }

        public object GetXPathFromBaseEntity(BaseEntity baseEntity, string xpath)
        {
            return baseEntity.getXPath(xpath);
        }

        public object GetXIdCaseFromScope(PrireNor.PAL.IScopeable scope)
        {
            // The only null-tolerant member: a null scope gives null instead of throwing.
            return scope?.IdCase;
        }

        #endregion
    }
}
