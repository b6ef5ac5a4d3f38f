using Prirenor.Injection.Attributes;
using System;

namespace PrireNor.Interop.BusinessLogic
{
    internal interface IInstantiator
    {
        object GetSimpleObjectInstance(Type type);
        Array GetArrayInstance(Type type, int arrayLength);
    }

    /// <summary>
    /// This class is responsible to create instance of Type
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    [Serializable]
    internal class Instantiator : IInstantiator
    {
        public object GetSimpleObjectInstance(Type type)
        {
            // String and by-ref string types have no parameterless constructor, so they resolve to
            // null instead of reaching Activator.
            if (type == typeof(string) || type.Name.ToUpper().EndsWith("STRING&"))
                return null;

            // A by-ref type such as "Foo&" cannot be instantiated; when it lacks a default
            // constructor, the "&" is stripped and the plain type is loaded from the same
            // assembly.
            if(type.GetConstructor(Type.EmptyTypes) == null && type.FullName.EndsWith("&"))
                type = type.Assembly.GetType(type.FullName.Substring(0, type.FullName.Length - 1));

            // Throws for any remaining type without a public parameterless constructor.
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Get array instance as an object
        /// </summary>
        /// <param name="type">The type of element to add into array instance</param>
        /// <param name="arrayLength"> Array length </param>
        /// <returns>The instance of array</returns>
        public Array GetArrayInstance(Type type, int arrayLength)
        {
            return Array.CreateInstance(type, arrayLength);
        }
    }
}
