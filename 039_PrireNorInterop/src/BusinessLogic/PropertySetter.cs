/*
 * Assigns a value to a named public instance member by reflection. A property is written through a
 * typed delegate built from its set method, and each object argument is cast to the holder and
 * property types. When no such property exists, a public field is written instead.
 */
using Prirenor.Injection.Attributes;

using System;
using System.Linq.Expressions;
using System.Reflection;
using Prirenor.UtilCommon;

namespace PrireNor.Interop.BusinessLogic
{
    internal interface IPropertySetter
    {
        void SetProperty(Type type, string propertyName, object objectToAssign, object propertyValue);
    }

    /// <summary>
    /// This class is responsible to assign one value to a specfic property from an object
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    [Serializable]
    internal class DelegateCachedReflectionPropertySetter : IPropertySetter
    {
        /// <summary>
        /// Holds the delegate from the most recent SetProperty call; every call builds a new
        /// delegate and replaces it.
        /// </summary>
        private Action<object, object> _propertySetter;

        /// <summary>
        /// A missing or read-only property raises NotSupportedException. Otherwise
        /// UtilCommons.MakeGenericDelegate receives the generic BuildDelegate template with the
        /// holder and property types, and the resulting BuildSetterDelegate is invoked.
        /// </summary>
        private Action<object, object> BuildDelegate(PropertyInfo property, Type type, string propertyName)
        {
            if (property == null || !property.CanWrite)
            {
                throw new NotSupportedException();
            }
            return UtilCommons.MakeGenericDelegate<BuildSetterDelegate>(
                            () => BuildDelegate<object, object>(null, null),
                            new[] { type, property.PropertyType },
                            this)
                                     .Invoke(type, property);
        }

        private delegate Action<object, object> BuildSetterDelegate(Type type, PropertyInfo property);

        private Action<object, object> BuildDelegate<TPropertyHolder, TProperty>(Type type, PropertyInfo property)
        {
            // The set method is bound without a target, so the holder comes in as the first
            // argument. The lambda casts both object arguments, so a value of the wrong type
            // throws InvalidCastException only when invoked.
            var propertySetter = (Action<TPropertyHolder, TProperty>)Delegate.CreateDelegate(typeof(Action<TPropertyHolder, TProperty>), property.GetSetMethod());
            return (propertyHolderObject, newPropertyValue) => propertySetter(
                (TPropertyHolder)propertyHolderObject,
                (TProperty)newPropertyValue);
        }

        public void SetProperty(Type type, string propertyName, object objectToAssign, object propertyValue)
        {
            PropertyInfo property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                _propertySetter = BuildDelegate(property, type, propertyName);
                _propertySetter(objectToAssign, propertyValue);
            }
            else
            {
                // A missing field as well raises ApplicationException naming the member.
                FieldInfo field = type.GetField(propertyName, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    throw new ApplicationException(string.Format("Member '{0}' not found", propertyName));
                field.SetValue(objectToAssign, propertyValue);
            }
        }
    }
}
