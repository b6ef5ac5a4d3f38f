using System;

namespace Prirenor.Injection.Attributes
{
    using System;

    /// <summary>
    /// IMPORTANT! Injector could not assign dependency on method injection, this is only an metadata to show the method has parameter injection
    /// This is a mark, any method decorated with this attribute will indicate that it needs Method Injection
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class DependencyInjectionMethodAttribute : Attribute
    {
        /// <summary>
        /// Marker only; the summary says the injector does not fill these parameters itself.
        /// </summary>
        public DependencyInjectionMethodAttribute()
        {
        }
    }
}
