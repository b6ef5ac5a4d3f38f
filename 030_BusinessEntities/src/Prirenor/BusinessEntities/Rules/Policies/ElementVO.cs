using Prirenor.DA.Defs;
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// A value picked in an argument, with its display form and an optional linked entity and
    /// business key.
    /// </summary>
    [System.Serializable]
    public class ElementVO
    {
        /// <summary>
        /// Gets/sets the value
        /// </summary>
        public string Value
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets the type data
        /// </summary>
        public EDataType DataType
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets the visible value
        /// </summary>
        public string VisibleValue
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets the entity value
        /// </summary>
        public string EntityValue
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets the display attribute value
        /// </summary>
        public string DisplayAttributeValue
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets a guide to entity
        /// </summary>
        public Guid? Entity
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets the business key values
        /// </summary>
        public BusinessKeyValuesVO BusinessKeyValues
        {
            get;
            set;
        }

    }
}
