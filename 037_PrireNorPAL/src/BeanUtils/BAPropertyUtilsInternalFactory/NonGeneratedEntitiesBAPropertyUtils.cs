/*
 * Implements the property-utils strategy for entities that are not generated as their own classes.
 * Most methods cast the bean to IBaseEntity or call entity factories directly. GetPropertyType
 * builds a BAPropertyType from scope item definitions or from the entity's property type string.
 */
using System;
using System.Reflection;
using Prirenor.Injection.Attributes;
using PrireNor.PAL.historylog;
using PAL.BeanUtils.BAPropertyUtilsInternalFactory;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    class NonGeneratedEntitiesBApropertyUtils : IBehaviourBAPropertyUtils
    {
        /// <summary>
        /// Item type codes compared against IScopeItemDefinition.getItemType(); any code other than
        /// these three falls through to the plain Type.GetType branch.
        /// </summary>
        private const int UnknownItemType = 0;
        private const int EntityItemType = 1;
        private const int CollectionItemType = 3;

        public IBaseEntity CreateEntityInstance(string className)
        {
            return BAGeneratedAssembly.GetBaseEntitiesClassFactory().CreateBaseEntityInstance(className);
        }

        public IBaseEntity CreateEntityInstanceByType(BAPropertyType type)
        {
            return BAPropertyUtils.createEntityInstance(type.PropertyTypeName);
        }

        public object CreateUploadInstance(object parentEntity, string attributeName)
        {
            return ((IBaseEntity) parentEntity).CreateImage(attributeName);
        }

        public string GetClassName(IBaseEntity entity)
        {
            // Example: class name "Customer" with id 42 gives "Customer-42".
            return entity.getClassName() + "-" + entity.getId();
        }

        public string GetPropertyClassName(BAPropertyType propertyType)
        {
            return propertyType.PropertyTypeName;
        }

        public string GetPropertyType(object bean, string name)
        {
            return ((IBaseEntity) bean).GetPropertyTypeString(name);
        }

        public BAPropertyType GetPropertyType(object bean, string name, Assembly assemblyEM)
        {
            if (bean is IBaseEntity)
            {
                // A bean whose runtime type has the same full name as GenericBaseEntity or
                // GenericFileUploadRecord from the given assembly gets null here instead of a
                // BAPropertyType.
                if ((bean as IBaseEntity).GetType().FullName.Equals(assemblyEM.GetType("PrireNor.EntityManager.EntityManager.Entities.GenericBaseEntity").FullName)
                    || (bean as IBaseEntity).GetType().FullName.Equals(assemblyEM.GetType("PrireNor.EntityManager.EntityManager.Entities.GenericFileUploadRecord").FullName))
                {
                    return null;
                }
            }

            var baType = new BAPropertyType();

            Type resultType = null;
            // Stays 0 (UnknownItemType) for beans that are not IScopeable, so those names go
            // through the entity-namespace check below.
            int itemType = 0;
            string aName = null;

            if (bean is IScopeable)
            {
                IScopeItemDefinition itemDef = (bean as IScopeable).getItemDefinition(name);
                itemType = itemDef.getItemType();

                // Example: entity item "Invoice" gives the name
                // "PrireNor.EntityManager.Entities.Invoice"; a collection item gives "ArrayList";
                // any other item type takes its name from the item definition.
                if (itemType == EntityItemType)
                    aName = "PrireNor.EntityManager.Entities." + itemDef.getEntityName();
                else if (itemType == CollectionItemType)
                    aName = "ArrayList";
                else
                    aName = BAPropertyUtils.GetPropertyTypeFromItemDefinition(itemDef);

            }
            else
            {
                aName = (bean as IBaseEntity).GetPropertyTypeString(name);
            }

            if (itemType == UnknownItemType
                || itemType == EntityItemType
                )
            {
                // Names in the entities namespace, except those ending in FileUploadRecord, all
                // resolve to the single NonGeneratedEntity type from the assembly.
                // PropertyTypeName still keeps the specific name, so
                // "PrireNor.EntityManager.Entities.Invoice" yields type NonGeneratedEntity with
                // that name.
                if ((aName.StartsWith("PrireNor.EntityManager.Entities.") && !aName.EndsWith("FileUploadRecord"))
                    )
                {
                    resultType = assemblyEM.GetType("PrireNor.EntityManager.Entities.NonGeneratedEntity");
                }
                else
                {
                    resultType=Type.GetType(aName);
                }


                
                 
            }
            else
                resultType=Type.GetType(aName);

            baType.PropertyType=resultType;
            baType.PropertyTypeName = aName;

            return baType;
        }

        public AttributeAction GetSetXPathEntityAction(object bean, string propertyName, object value, object oldValue)
        {
            var entity = bean as IBaseEntity;

            return ScopeActionFactory.getSetXPathEntityAction(entity.getClassName(), entity.getId(), propertyName, value, oldValue);

        }

        public bool IsValidAssemblyType(Assembly assembly,string typeName )
        {

            // Returns true only when the assembly has no type with this name, and false when the
            // type exists.
            Type testType=assembly.GetType(typeName);
            if ((testType == null))
            {
                return true;
            }
            return false;
        }
    }
}
