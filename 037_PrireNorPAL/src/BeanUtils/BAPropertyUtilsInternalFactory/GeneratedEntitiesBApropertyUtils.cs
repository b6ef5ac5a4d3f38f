/*
 * Implements the property-utility behaviour for entities whose classes live in the generated
 * assembly returned by BAGeneratedAssembly. Instances come from the generated factory, from
 * reflection on a resolved property type, or from a "create" method on a parent entity.
 * GetPropertyType(bean, name, assembly) takes a type name from a scope item definition or from the
 * bean's own property class, then looks that name up in the generated assembly. History actions
 * are keyed by the bean's full type name and entity id.
 */
using System;
using System.Linq.Expressions;
using PAL.BeanUtils.BAPropertyUtilsInternalFactory;
using System.Reflection;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    internal class GeneratedEntitiesBApropertyUtils : IBehaviourBAPropertyUtils
    {
        public IBaseEntity CreateEntityInstance(string className)
        {
            return BAGeneratedAssembly.GetBaseEntitiesClassFactory().CreateBaseEntityInstance(className);
        }

        public IBaseEntity CreateEntityInstanceByType(BAPropertyType type)
        {
            // Builds the entity by reflection on the resolved type, so that type needs a
            // parameterless constructor.
            return (IBaseEntity)Activator.CreateInstance(type.PropertyType);
        }

        public object CreateUploadInstance(object parentEntity, string attributeName)
        {
            // The parent's factory method is found by name, "create" plus the method name derived
            // from the attribute, and is invoked with no arguments.
            return MethodUtils.invokeMethod(parentEntity, "create" + BAPropertyUtils.getPropertyMethodName(attributeName), new Type[] { }, new Object[] { });
        }

        /// <summary>
        /// Gets fullname + "-" + id
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <returns>A string with that pattern</returns>
        public string GetClassName(IBaseEntity entity)
        {

            return entity.GetType().FullName + "-" + entity.getId();
        }

        public string GetPropertyClassName(BAPropertyType propertyType)
        {
            return propertyType.PropertyType.FullName;
        }

        public string GetPropertyType(object bean, string name)
        {
            return BAPropertyUtils.getPropertyClass(bean, name).ToString();
        }

        public BAPropertyType GetPropertyType(object bean, string name, Assembly assemblyEM)
        {
            if (bean as IBaseEntity != null)
            {
                IBaseEntity expectedNull = (IBaseEntity)bean;

                //if bean is a GenericBaseEntity or GenericFileUploadRecord better return null
                if (expectedNull.GetType().FullName.Equals(assemblyEM.GetType("PrireNor.EntityManager.EntityManager.Entities.GenericBaseEntity").FullName) ||
                    expectedNull.GetType().FullName.Equals(assemblyEM.GetType("PrireNor.EntityManager.EntityManager.Entities.GenericFileUploadRecord").FullName))
                {
                    return null;
                }
            }

            Assembly generatedAssemblyEM = BAGeneratedAssembly.getAssembly();
            BAPropertyType type = new BAPropertyType();
            Type property = null;
            // Stays 0 when the bean is not scopeable, which later enables the assembly lookup.
            int itemType = 0;
            string className = null;
            if (bean is IScopeable)
            {
                IScopeItemDefinition itemDefinition = ((IScopeable)bean).getItemDefinition(name);

                itemType = itemDefinition.getItemType();
                // Only item types 1 and 3 set a name; any other leaves className null.
                switch (itemType)
                {
                    case 1:
                        className = "PrireNor.EntityManager.Entities." + itemDefinition.getEntityName();
                        break;
                    case 3:
                        className = "ArrayList";
                        break;
                }
            }
            else
            {
                //get the setted property type
                className = GetPropertyType(bean, name);
            }

            // Item type 3 skips the lookup, so the result carries the name "ArrayList" with a null
            // PropertyType.
            if (itemType == 1 || itemType == 0)
            {
                property = generatedAssemblyEM.GetType(className);
            }

            type.PropertyType = property;
            type.PropertyTypeName = className;
            return type;
        }

        public historylog.AttributeAction GetSetXPathEntityAction(object bean, string propertyName, object value, object oldValue)
        {

            IBaseEntity entity = bean as IBaseEntity;
            // The bean must be an IBaseEntity, since its id keys the action.
            return historylog.ScopeActionFactory.getSetXPathEntityAction(bean.GetType().FullName, entity.getId(), propertyName, value, oldValue);
        }

        public bool IsValidAssemblyType(Assembly assemblyNonEntity, string typeName)
        {
            // True only when typeName resolves in the generated assembly.
            Type constainsEntity = (BAGeneratedAssembly.getAssembly().GetType(typeName));
            if (constainsEntity != null)
            {
                return true;
            }
            return false;
        }
    }
}
