using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Attribute to define the <see cref="KeyTypeMapping{TKey,TObject}"/> definition
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute : Attribute
    {
        /// <summary>
        /// Properties are optional named arguments; unset ones stay null.
        /// </summary>
        public DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute()
        {
        }

        /// <summary>
        /// Type of the the object used as key
        /// </summary>
        public Type KeyType { get; set; }

        /// <summary>
        /// Base type of the object used as instance
        /// </summary>
        public Type BaseType { get; set; }

        /// <summary>
        /// Type of the <see cref="IMapAssistedFactory{TKey,TObject,TAssistedFactory}"/>
        /// </summary>
        public Type MapAssistedFactoryType { get; set; }

        /// <summary>
        /// Not described; null unless given.
        /// </summary>
        public Type ConcreteAssistedFactoryType { get; set; }
    }
}
