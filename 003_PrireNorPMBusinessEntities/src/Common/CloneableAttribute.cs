using System;

namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Attribute that identifies if a property is cloneable
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class CloneableAttribute : System.Attribute
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CloneableAttribute() : base()
        {
            // With no argument, the property is deep-copied rather than copied by reference.
            this.CloneType = CloneType.Clone;
        }

        /// <summary>
        /// Constructor that receives the clone type
        /// </summary>
        /// <param name="cloneType">Clone type</param>
        public CloneableAttribute(CloneType cloneType)
            : base()
        {
            this.CloneType = cloneType;
        }

        /// <summary>
        /// Clone type
        /// </summary>
        /// <remarks>
        /// Indicates if this property should be cloned (deep copy) or just copying the reference
        /// </remarks>
        public CloneType CloneType { get; set; }
    }
}
