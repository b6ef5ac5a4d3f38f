using System;

namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Marks an element type member with the category it belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ElementTypeAttribute : Attribute
    {
        public ElementTypeAttribute(ElementTypeCategory category)
        {
            this.Category = category;
        }

        public ElementTypeCategory Category { get; private set; }
    }
}
