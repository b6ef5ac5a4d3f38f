using System.Collections.Generic;

namespace PrireNor.Defs.BusinessRules
{
    /// <summary>
    /// A data class representing the rule parameter
    /// </summary>
    public class CRuleParamVO
    {
        /// <summary>
        /// The id (Attribute id) 
        /// </summary>
        protected int id;
        /// <summary>
        /// Id is an int while Guid is a string; the two are separate values and neither one is
        /// derived from the other.
        /// </summary>
        public int Id { get { return id; } set { id = value; } }

        /// <summary>
        /// The guid
        /// </summary>
        private string guid;
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// The parameter name
        /// </summary>
        protected string name;
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// The parameter description value
        /// </summary>
        protected string description;
        public string Description { get { return description; } set { description = value; } }

        /// <summary>
        /// The data type.
        /// </summary>
        protected ERuleDataType dataType;
        public ERuleDataType DataType { get { return dataType; } set { dataType = value; } }
        
        /// <summary>
        /// The ordinal position in rule's list to reference parameter from a formula
        /// </summary>
        protected int ordinal;
        /// <summary>
        /// Ordinal is not checked for duplicates or gaps, and the list does not keep itself in
        /// ordinal order.
        /// </summary>
        public int Ordinal { get { return ordinal; } set { ordinal = value; } }

        #region Constructors

        /// <summary>
        /// Class constructor		
        /// </summary>
        /// <param name="id">parameter id</param>
        /// <param name="name">parameter name</param>
        /// <param name="description">parameter description</param>
        /// <param name="dataType">parameter data type</param>
        /// <param name="ordinal">parameter order </param>

        public CRuleParamVO(int id, string name, string description, ERuleDataType dataType, int ordinal)
        {
            // The constructor never sets Guid, so it stays null until the property is assigned.
            this.id = id;
            this.ordinal = ordinal;
            this.name = name;
            this.description = description;            
            this.dataType = dataType;
        }

        #endregion
    }

    /// <summary>
    /// A data list containing Rule parameters
    /// </summary>
    public class CRuleParamVOList : List<CRuleParamVO>
    {
     
    }
}
