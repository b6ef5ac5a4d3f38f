/*
 * Disposable factory that maps an attribute type enum value to its attribute type metadata.
 */
using System;
using Prirenor.MD.Services;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA.Defs;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD.AttributeType
{
    public interface IAttributeTypeServiceFactory : IDisposable
    {
        IAttributeTypeMD GetAttributeType(EAttributeType attributeType);
    }
}
