/*
 * Registers one fixed entity container under a constant identifier in a singleton in-memory
 * source. Init runs from the base constructor, so the container is present as soon as the source
 * exists.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Internal;
using System;

namespace Prirenor.MD.Services.Entities
{
     [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
     internal class EntityContainerSource : InternalSourceBase<EntityContainer>
     {
          public override void Init()
          {
               Add(new EntityContainer(new Guid("2C9FE401-78B1-4810-87C1-9CF22C8B529E"), "EntityContainer-2C9FE401-78B1-4810-87C1-9CF22C8B529E"));
          }
     }
}
