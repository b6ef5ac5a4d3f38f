using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    /// <summary>
    /// One row of a table custom property (models of earlier versions): the values of its
    /// columns, looked up by custom property id.
    /// </summary>
    public class TableRowValues : List<CustomPropertyValue>
    {
        public CustomPropertyValue this[Guid customPropertyId]
        {
            get
            {
                foreach (CustomPropertyValue value in this)
                {
                    if (value.CustomPropertyId.CompareTo(customPropertyId) == 0)
                        return value;
                }
                return null;
            }
        }
    }
}
