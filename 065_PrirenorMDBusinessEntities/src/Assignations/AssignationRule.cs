using System;
using Newtonsoft.Json;
using Prirenor.MD.BusinessEntities.Catalog;
using Newtonsoft.Json.Converters;

namespace Prirenor.MD.BusinessEntities.Assignations
{
    /// <summary>
    /// Enum to Rule Operator
    /// </summary>
    public enum RuleOperatorEnum
    {
        /// <summary>
        /// The equals option: =
        /// </summary>
        Equals = 1,
        
        /// <summary>
        /// The less option
        /// </summary>
        Less = 2,

        /// <summary>
        /// The greater option
        /// </summary>
        Greater = 3,

        /// <summary>
        /// The less equals option
        /// </summary>
        LessEquals = 4,

        /// <summary>
        /// The greater equals option
        /// </summary>
        GreaterEquals = 5,

        /// <summary>
        /// The not equals option: !=
        /// </summary>
        NotEquals = 6,

        /// <summary>
        /// The Like option
        /// </summary>
        Like = 7,

        /// <summary>
        /// The Is option
        /// </summary>
        Is = 8,

        /// <summary>
        /// The Is Null option
        /// </summary>
        IsNull = 9,
    }

    /// <summary>
    /// Class to manage Assignation Rule
    /// </summary>
    public class AssignationRule
    {
        /// <summary>
        /// Holds Assignation rule reference
        /// </summary>
        [JsonProperty("ruleRef")]
        private CatalogReference ruleReference;
        
        /// <summary>
        /// Gets or sets Assignation rule, from the field: 
        /// AssignationUserProperty 
        /// </summary>
        [JsonProperty("idUserProperty", NullValueHandling = NullValueHandling.Ignore)]
        public Guid IdUserProperty { get; set; }

        /// <summary>
        /// Gets or sets Assignation rule
        /// </summary>
        [JsonIgnore]
        public Guid Rule
        {
            // This property maps the Guid to and from the "ruleRef" catalog reference; it is never
            // serialized directly.
            get
            {
                // JSON without "ruleRef" leaves the field null, so an empty reference is created
                // and Guid.Empty is returned.
                if (ruleReference == null)
                {//This manage for compatibility purpose
                    this.ruleReference = new CatalogReference();
                }

                return this.ruleReference.BaRef.Ref;
            }

            // The reference is created on demand before the Guid is stored, so a freshly built
            // rule can be assigned without any setup.
            set
            {
                if (ruleReference == null)
                { //This manage for compatibility purpose
                    this.ruleReference = new CatalogReference();
                }

                // Only the Guid inside the reference changes, so the serialized shape stays
                // {"ruleRef":{"baref":{"ref":...}}}.
                this.ruleReference.BaRef.Ref = value;
            }
        }

        /// <summary>
        /// Gets or sets Comparison criteria Operator, from the field:
        /// AssignationRuleOperator
        /// </summary>
        [JsonProperty("ruleOperator")]
        [JsonConverter(typeof(StringEnumConverter))]
        public RuleOperatorEnum RuleOperatorEnum { get; set; }
        
        /// <summary>
        /// Gets or sets Identification of the assignation rule
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets assigneeRuleExpression property
        /// </summary>
        [JsonProperty("assigneeRuleExpression")]
        public string AssigneeRuleExpression { get; set; }
        
        /// <summary>
        /// Gets or sets property for information of the key value combobox this is used to dont have encoding issues in json process
        /// </summary>
        [JsonProperty("idUserPropertieKeyValue")]
        public int IdUserPropertieKeyValue { get; set; }
    }
}
