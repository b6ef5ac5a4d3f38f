using System;

namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Attribute that identifies if a class is self cloneable
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class SelfCloneableAttribute : System.Attribute
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SelfCloneableAttribute()
            : base()
        {
        }
    }
}
