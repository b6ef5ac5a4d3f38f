namespace Prirenor.MD.BusinessEntities.Assignations
{
    using System;
    using Prirenor.MD.BusinessEntities.Catalog;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Class to manage Assignation Precondition Rule
    /// </summary>
    [Serializable]
    public class AssignationPrecondition
    {
        /// <summary>
        /// Holds Assignation rule reference
        /// </summary>
        [JsonProperty("ruleRef")]
        private CatalogReference ruleReference;

        /// <summary>
        /// Gets or sets Assignation rule name
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets Assignation Task
        /// </summary>
        [JsonProperty("task", NullValueHandling = NullValueHandling.Ignore)]
        public Guid Task { get; set; }

        /// <summary>
        /// Gets or sets Assignation method
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("assignationMethod")]
        public AssignationsMethodType AssignationMethod { get; set; }

        /// <summary>
        /// Gets or sets Logical Operator
        /// </summary>
        [JsonProperty("logicalOperator")]
        public LogicalOperator LogicalOperator
        {
            // The backing field starts as a new LogicalOperator, so this is not null unless null
            // is assigned or deserialized.
            get
            {
                return this._logicalOperator;
            }

            set
            {
                this._logicalOperator = value;
            }
        }

        /// <summary>
        /// Gets or sets Assignation rule
        /// </summary>
        [JsonIgnore]
        public Guid Rule
        {
            // The precondition's JSON carries the rule as a nested "ruleRef" reference; this
            // property exposes only its Guid.
            get
            {
                // Data without "ruleRef" leaves the field null. Creating an empty reference makes
                // the getter return Guid.Empty instead of throwing.
                if (ruleReference == null)
                {//This manage for compatibility purpose
                    this.ruleReference = new CatalogReference();
                }

                return this.ruleReference.BaRef.Ref;
            }

            // Setting the rule on an instance that lacks "ruleRef" creates the reference first, so
            // the Guid is included when the object is serialized.
            set
            {
                if (ruleReference == null)
                { //This manage for compatibility purpose
                    this.ruleReference = new CatalogReference();
                }

                this.ruleReference.BaRef.Ref = value;
            }
        }

        /// <summary>
        /// Gets or sets Id identification purpose
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public Guid Id { get; set; }

        /// <summary>
        /// Initialize variable
        /// </summary>
        private LogicalOperator _logicalOperator = new LogicalOperator();
    }
}
