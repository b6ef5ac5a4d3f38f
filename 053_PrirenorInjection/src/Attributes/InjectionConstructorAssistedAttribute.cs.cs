using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Tag constructor for assisted injection factory
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
    public sealed class InjectionConstructorAssistedAttribute : Attribute
    {
        /// <summary>
        /// Marker with no data, placed on the constructor an assisted factory should use.
        /// </summary>
        public InjectionConstructorAssistedAttribute()
        {
        }
    }
}
