using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Rules.Policies;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// A business key for an entity: its name, the columns forming the key and their values.
    /// </summary>
    [System.Serializable]
    public class BusinessKeyValuesVO
    {
        #region Property
        /// <summary>
        /// Gets/sets the entity of business key
        /// </summary>
        public String ContextEntity { get; set; }
        /// <summary>
        /// Gets/sets the key concatenate the names with commas as delimited
        /// </summary>
        public String DataText { get; set; }
        /// <summary>
        /// Gets/sets the columns with value
        /// </summary>
        public List<ColumnValueVO> ColumnValues
        {
            get;
            set;
        }
        /// <summary>
        /// Gets/sets the display attribute to entity
        /// </summary>
        public String DisplayAttribute
        {
            get;
            set;
        }
        public Guid? EntityvalueGuid
        {
            get;
            set;
        }
        #endregion
    }

}
