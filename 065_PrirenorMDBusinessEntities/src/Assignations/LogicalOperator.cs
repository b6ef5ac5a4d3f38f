namespace Prirenor.MD.BusinessEntities.Assignations
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Types of logical operator
    /// </summary>
    public enum LogicalOperatorEnum
    {
        /// <summary>
        /// The and option: &&
        /// </summary>
        And = 0, 
        
        /// <summary>
        /// The or option: ||
        /// </summary>
        Or = 1,
    }
    
    /// <summary>
    /// The logical operator class
    /// </summary>
    public class LogicalOperator
    {
        #region Properties

        /// <summary>
        /// Initialize variable
        /// </summary>
        private List<AssignationRule> _assignationRules = new List<AssignationRule>();

        /// <summary>
        /// Initialize variable
        /// </summary>
        private List<LogicalOperator> _childrens = new List<LogicalOperator>();

        /// <summary>
        /// Gets or sets Logical operator
        /// </summary>
        [JsonProperty("operator")]
        [JsonConverter(typeof(StringEnumConverter))]
        public LogicalOperatorEnum OperatorEnum { get; set; }

        /// <summary>
        /// Gets or sets Bool include property
        /// </summary>
        [JsonProperty("include")]
        public bool Include { get; set; }

        /// <summary>
        /// Gets or sets Childrens list
        /// </summary>
        [JsonProperty("children")]
        public List<LogicalOperator> Childrens
        {
            // A LogicalOperator node forms a tree: its children are nested operator groups, and
            // its AssignationRules are the leaf conditions of this node.
            get
            {
                return this._childrens; 
            }

            set
            {
                // A null value is stored as given; the default empty list applies only until
                // something is assigned.
                this._childrens = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Assignations listed
        /// </summary>
        [JsonProperty("assignationRules")]
        public List<AssignationRule> AssignationRules
        {
            // The list starts empty, not null, for operators that are built in code.
            get
            {
                return this._assignationRules;
            }
            
            set
            {
                this._assignationRules = value;
            }
        }

        /// <summary>
        /// Gets The AND or the OR display in the canvas
        /// </summary>
        public string OperatorName
        {
            // This is the text drawn between operands in the canvas. The surrounding spaces let it
            // be concatenated directly, for example "A" + " AND " + "B".
            get
            {
                var name = string.Empty;
                // OperatorEnum defaults to And (value 0), so a new operator shows " AND ".
                switch (OperatorEnum)
                {
                    case LogicalOperatorEnum.And:
                        name = " AND ";
                        break;
                    case LogicalOperatorEnum.Or:
                        name = " OR ";
                        break;
                }

                // Any value outside the two defined options yields an empty string.
                return name;
            }
        }

        #endregion Properties
    }
}
