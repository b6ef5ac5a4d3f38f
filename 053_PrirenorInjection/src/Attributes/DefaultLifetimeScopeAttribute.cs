using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// At most one per class and not inherited, so a derived class never picks up its base class's
    /// lifetime.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Class,
        AllowMultiple = false, //multiple attribute instances are not allowed for this attribute. 
        Inherited = false)] // not inherited by derived classes when searching for custom attributes.
    public sealed class DefaultLifetimeScopeAttribute : System.Attribute
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        public DefaultLifetimeScopeAttribute(LifetimeScopeType defaultLifetimeScope)
        {
            LifetimeScope = defaultLifetimeScope;
        }

        #region Properties

        public LifetimeScopeType LifetimeScope { get; set; }

        #endregion
    }
}
