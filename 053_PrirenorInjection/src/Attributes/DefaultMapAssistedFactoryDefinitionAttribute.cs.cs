using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Attribute to define the IMapAssistedFactory definition
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class DefaultMapAssistedFactoryDefinitionAttribute : Attribute
    {
        /// <summary>
        /// All settings come through named properties; any left unset stay null.
        /// </summary>
        public DefaultMapAssistedFactoryDefinitionAttribute()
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

        /// <summary>
        /// Not described; left null unless named in the attribute usage.
        /// </summary>
        public Type ConcreteAssistedFactoryType { get; set; }
    }
}
