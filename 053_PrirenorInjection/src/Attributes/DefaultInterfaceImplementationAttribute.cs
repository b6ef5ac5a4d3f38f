using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// May appear several times on one class. It is not inherited, so each implementing class must
    /// carry its own.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Class, 
        AllowMultiple = true, //multiple attribute instances are allowed for this attribute. 
        Inherited = false)] // not inherited by derived classes when searching for custom attributes.
    public sealed class DefaultInterfaceImplementationAttribute : System.Attribute
    {
        /// <summary>
        /// Default type Constructor
        /// </summary>
        public DefaultInterfaceImplementationAttribute() : this(null, LifetimeScopeType.Default) { }

        /// <summary>
        /// Constructor. 
        /// </summary>
        public DefaultInterfaceImplementationAttribute(Type type) : this(type, LifetimeScopeType.Default) { }

        /// <summary>
        /// Constructor. 
        /// </summary>
        public DefaultInterfaceImplementationAttribute(Type type, LifetimeScopeType defaultLifetimeScope)
        {
            // The parameterless constructor leaves Type null. Lifetime falls back to Default,
            // which equals InstancePerDependency.
            Type = type;
            LifetimeScope = defaultLifetimeScope;
        }

        #region Properties

        public Type Type { get; set; }

        public LifetimeScopeType LifetimeScope { get; set; }

        #endregion
    }
}
