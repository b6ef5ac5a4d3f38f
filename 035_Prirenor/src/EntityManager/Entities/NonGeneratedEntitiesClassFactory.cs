/*
 * Creates entity objects for entities that have no generated class, in three ways. The first is an
 * empty generic record tagged with an instance Guid and an entity Guid. The second is a
 * NonGeneratedEntity carrying metadata copied by class name from CEntityManager. The third is a
 * generic entity whose data comes from a live process's predefined instance.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.EntityManager.Entities
{
    using System;

    using PrireNor.EntityManager.EntityManager.Entities;
    using PrireNor.PAL;

    using Prirenor.Injection;
    using Prirenor.Metadata.Process.AdHoc;

    using PrireNor.Web.Interfaces.AdhocProcesses;

    /// <summary>
    /// Factory that return BaseEntity instances for entities that are not going to get a generated class
    /// </summary>
    public class NonGeneratedEntitiesClassFactory : IBEClassFactory, IAdhocBEClassFactory
    {
        public IBaseEntity CreateBaseEntityInstance(Guid entityGuid, Guid instance, bool isFileUpload)
        {
            // The file-upload flag picks the GenericFileUploadRecord subclass; both start empty
            // apart from the two Guids set next.
            GenericBaseEntity newInstance = isFileUpload ? new GenericFileUploadRecord() : new GenericBaseEntity();
            newInstance.SetGuid(instance);
            newInstance.SetGuidEnt(entityGuid);
            return newInstance;
        }

        public IBaseEntity CreateBaseEntityInstance(string className)
        {
            var entityname = className; //generic component have packete structure, example: a.b.MyEntityname
            // Only the part after the last dot is used. For example, "a.b.Customer" becomes
            // "Customer", a name with no dot is used whole, and a trailing dot leaves an empty
            // name.
            int pos = className.LastIndexOf('.');
            if (pos != -1)
            {
                entityname = className.Substring(pos + 1); //get only myEntityName
            }

            return new NonGeneratedEntity(AdapterEntityToVO(entityname));
        }

        private static EntityMetadataVO AdapterEntityToVO(string entityname)
        {
            var vo = new EntityMetadataVO();
            // The cast throws InvalidCastException if the manager returns something other than a
            // CEntity.
            var instance = (CEntity)CEntityManager.GetEntityForMetadata(entityname); //cast is ok because is metadata
            vo.Type = instance.Type;
            vo.Name = instance.Name;
            vo.GuidEnt = instance.GuidEnt;
            vo.Id = instance.Id;
            vo.Attributes = instance.Attributes;
            vo.Facts = instance.Facts;
            vo.SurrogateKey = instance.SurrogateKey;
            vo.SystemAttributes = instance.SystemAttributes;
            vo.IsVirtual = instance.IsVirtual;
            vo.IsAdministrable = instance.Administrable;
            // Business key attributes are copied only for virtual entities and left null for all
            // others.
            vo.BizKeyAttributes = instance.IsVirtual ? instance.BizKeyAttributes : null;
            return vo;
        }

        public IBaseEntity CreatePredefinedEntityInstance(Guid processId, Guid instanceId, string property)
        {
            // The service takes the instance id before the process id, which is the reverse of
            // this method's parameter order.
            var predefinedEntity = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessDataSchemaService>.Service.GetPredefinedInstance(instanceId, processId, property);
            var instance = new GenericBaseEntity(true)
            {
                Data = (System.Collections.Generic.Dictionary<string, object>)predefinedEntity.DataMap
            };
            instance.SetGuid(instanceId);
            // The process id is stored as the entity Guid, so these records are tied to a process,
            // not an entity.
            instance.SetGuidEnt(processId);
            return instance;
        }
    }
}
