/*
 * Serves single business entities by Guid to the relational source base, whose public Load calls
 * OverrideLoad(Guid) and turns a null result into KeyNotFoundException. The record is read through
 * the static DataContext and copied into a business Entity by GetEntity.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;
using PrireNor.DataServices;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Entities
{
     [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
     internal class EntitySource : RelationalSourceBase<Entity>, IEntitySource
     {
          protected override List<Entity> OverrideLoad()
          {
               throw new NotImplementedException();
          }

          protected override Entity OverrideLoad(Guid id)
          {
               // An empty Guid is rejected before any data access, so it never reaches the lookup.
               if (id == Guid.Empty)
               {
                    throw new ArgumentException("id");
               }


               Prirenor.BusinessEntities.Entities.Entity entity = DataContext.Entities.GetObjectByGuid<Prirenor.BusinessEntities.Entities.Entity>(id);
               // An entity not found yields null.
               if (entity == null)
               {
                    // The base Load turns this null into KeyNotFoundException.
                    return null;
               }
               var ret = GetEntity(entity);
               return ret;
          }

          protected override List<Entity> OverrideQuery(string defName, Operator oper, object value)
          {
               throw new NotImplementedException();
          }

          public override bool ExistsById(Guid id)
          {
               throw new NotImplementedException();
          }

          public override bool ExistsByName(string name)
          {
               throw new NotImplementedException();
          }

          public override bool ExistsByName(string name, Guid? parentId)
          {
               throw new NotImplementedException();
          }



          /// <summary>
          /// Gets the entity.
          /// </summary>
          /// <param name="oldEntity">old entity.</param>
          /// <returns></returns>
          private Entity GetEntity(Prirenor.BusinessEntities.Entities.Entity oldEntity)
          {
               // Same mapping as EntityServices.GetEntity; both copies must change together if the
               // mapped fields change.
               var entity = new Entity(oldEntity.Guid, oldEntity.Name, oldEntity.DisplayName)
               {
                    EntityType = (EntityType)oldEntity.Type
               };

               return entity;
          }
     }
}
