using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// IMPORTANT! Injector could not assign dependency on method injection, this is only an metadata to show the method has parameter injection
    /// This is a mark, any method decorated with this attribute will indicate that it needs Method Injection
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class DependencyInjectionMethodAssistedAttribute : Attribute
    {
        /// <summary>
        /// Marker only, no data; Inherited is true so overrides of a marked method still report it.
        /// </summary>
        public DependencyInjectionMethodAssistedAttribute()
        {
        }
    }
}
