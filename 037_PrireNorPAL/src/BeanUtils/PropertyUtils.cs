using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory;
using PrireNor.Util;

using Prirenor.Settings;

namespace PrireNor.PAL.BeanUtils
{
    /// <summary>
    /// Property Utils class
    /// </summary>
    public static class PropertyUtils
    {
        /// <summary>
        /// Shared by all threads. Reads and writes both take the lock.
        /// </summary>
        private static readonly Dictionary<Type, FieldInfo[]> typefieldscache = new Dictionary<Type, FieldInfo[]>();

        public static object getPropertyReference(object bean, string name)
        {
            /* Busca el campo (que al estilo prirenor comienza en m_) en la clase dada.
             * Deberia utilizarse getField en lugar de getFields, pero la busqueda solo
             * busca atributos publicos en la clase actual, no busca atributos 
             * heredados de las super clases 
             */
            Type beanClass = bean.GetType();
            // Includes private fields of base classes, which GetFields on the derived type alone
            // would not return.
            FieldInfo[] fields = GetAllFieldsForType(beanClass);
            FieldInfo fieldFound = null;

            string fieldSearched = "m_" + name;
            for (int i = 0; i < fields.Length; i++)
            {
                // The first match in base-to-derived order wins. Either "m_"+name or the bare name
                // matches, ignoring case.
                if (string.Equals(fields[i].Name, fieldSearched, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(fields[i].Name, name, StringComparison.OrdinalIgnoreCase)
                   )
                {
                    fieldFound = fields[i];
                    break;
                }
            }

            if (fieldFound != null)
            {
                return fieldFound.GetValue(bean);
            }

            throw new MissingFieldException(beanClass.FullName,
                                            name
                                           );
        }

        /// <summary>
        /// Retrieves all of the fields for the unioned object
        /// </summary>
        public static FieldInfo[] GetAllFieldsForType(Type type)
        {
            FieldInfo[] found;
            // Reads take the lock so they cannot race with Add on the Dictionary.
            lock (typefieldscache)
            {
                if (typefieldscache.TryGetValue(type, out found))
                    return found;
            }

            List<FieldInfo> fields = new List<FieldInfo>();
            // Base fields come first, so in a name lookup a base-class field shadows a
            // derived-class field of the same name.
            if (type.BaseType != null)
                fields.AddRange(PropertyUtils.GetAllFieldsForType(type.BaseType));
            fields.AddRange(type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance));

            lock (typefieldscache)
            {
                if (!typefieldscache.ContainsKey(type))
                {
                    var toBeCached = fields.ToArray();
                    // Types with no fields are never cached and are scanned again on every
                    // call.
                    if (toBeCached != null && toBeCached.Length > 0)
                    {
                        typefieldscache.Add(type, toBeCached);
                    }

                }
            }

            // Returns a new array each call even on a miss, so callers may modify it.
            return fields.ToArray();
        }

        public static FieldInfo[] GetAllFields(object obj)
        {
            return PropertyUtils.GetAllFieldsForType(obj.GetType());
        }

        public static void setPropertyReference(object bean, string name, object value)
        {
            /* Busca el campo (que al estilo prirenor comienza en m_) en la clase dada.
             * Deberia utilizarse getField en lugar de getFields, pero la busqueda solo
             * busca atributos publicos en la clase actual, no busca atributos 
             * heredados de las super clases 
             */

            // If this is a generated entity, just use SetPropertyValue
             if ((bean is IBaseEntity)
                 && !CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities", false)
                )
            {
                ((IBaseEntity)bean).SetPropertyValue(name,
                                                     value
                                                    );
                return;
            }

            // For non-generated entities, set the private field
            Type beanClass = bean.GetType();
            FieldInfo[] fields = PropertyUtils.GetAllFieldsForType(beanClass);
            FieldInfo fieldFound = null;

            string fieldSearched = "m_" + name;
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i].Name.Equals(fieldSearched, StringComparison.OrdinalIgnoreCase)
                    || fields[i].Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                   )
                {
                    fieldFound = fields[i];
                    break;
                }
            }
            if (fieldFound == null)
            {
                throw new MissingFieldException(beanClass.FullName,
                                                name
                                               );
            }

            // The value is written as given, with no conversion. A type mismatch makes SetValue
            // throw ArgumentException.
            fieldFound.SetValue(bean, value);
        }


        public static void setProperty(object bean, string propertyName, object val)
        {
            // DBNull is normalized to null before it reaches the entity.
            if (isNull(val))
            {
                val = null;
            }

            var entity = bean as IXPathable;

            if (entity != null)
            {
                entity.SetPropertyValue(
                    propertyName,
                    val
                    );
                return;
            }

            throw new Exception("The bean is not a base entity");
        }

        internal static object getProperty(object bean, string name)
        {
            var entity = bean as IXPathable;
            object getPropertyValue;

            // The else branch is only reached for non-IXPathable beans, and getBeanProperty then
            // throws unless they are IBaseEntity.
            if (entity is IXPathable)
            {
                getPropertyValue = entity.GetPropertyValue(name);
                // GetPropertyValue can still return a DBNull -- this must be converted to a null
                if (getPropertyValue == DBNull.Value)
                    getPropertyValue = null;
            }
            else
            {
                getPropertyValue = getBeanProperty(bean, name);
            }

            return getPropertyValue;
        }

        internal static object getCollectionPropertyFromFilter(object bean, string name, string filter)
        {
            var entity = bean as IXPathable;
            object getPropertyValue;

            if (entity is IXPathable)
            {
                getPropertyValue = entity.getCollectionItemsFromFilter(name, filter);
                // GetPropertyValue can still return a DBNull -- this must be converted to a null
                if (getPropertyValue == DBNull.Value)
                    getPropertyValue = null;
            }
            else
            {
                getPropertyValue = getBeanProperty(bean, name);
            }

            return getPropertyValue;
        }
        public static object getBeanProperty(object bean, string name)
        {
            if (!(bean is IBaseEntity))
            {
                throw new Exception("Bean is not a base entity.");
            }
            var baseEntity = bean as IBaseEntity;

            return baseEntity.GetPropertyValue(name);

        }

        internal static bool isNull(object oValue)
        {
            // Treats null, DBNull.Value and any DBNull instance as null.
            return (null == oValue) || (DBNull.Value == oValue) || (oValue is DBNull);
        }

    }
}
