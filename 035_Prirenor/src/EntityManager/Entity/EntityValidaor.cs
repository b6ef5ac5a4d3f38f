/*
 * Decides whether an entity's attributes may be updated. A null entity gives false. An
 * administrable entity whose content type is not Work_Portal_Forms is rejected with an exception
 * when the current environment is a relational database. Every other entity gives true.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Entity
{
   // Validates the permission to update an entity
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class EntityValidaor : IEntityValidaor
    {
        public EntityValidaor()
        {
         
        }

        public bool CanUpdateEntityAttrib(CEntity cEntity)
        {
            #region Aministrable cEntity

            if (cEntity != null)
            {
                // Because && short-circuits, the environment service is only called for
                // administrable entities that are not forms, and only then can the exception be
                // thrown.
                if (cEntity.Administrable && cEntity.ContentType != EntityContentType.Work_Portal_Forms && ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType == EnvironmentType.RelationalDatabase)
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.CANNOT_CHANGE_ENTITY_DB, "Could not modify the entity " + cEntity.DisplayName + " in this environment please check its configuration.");
                }
            }
            else
            {
                return false;
            }
            #endregion

            return true;

        }

    }
}
