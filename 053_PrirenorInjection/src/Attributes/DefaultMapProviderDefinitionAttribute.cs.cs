using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Attribute to define the IMapProvider definition
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class DefaultMapProviderDefinitionAttribute : Attribute
    {
        /// <summary>
        /// Properties are set as named arguments; any omitted stay null.
        /// </summary>
        public DefaultMapProviderDefinitionAttribute()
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
        /// Type of the <see cref="IKeyTypeMappingDefinition{TKey,TObject}"/>
        /// </summary>
        public Type KeyTypeMapping { get; set; }
    }
}
