namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a general attribute action - on adhoc entities
    /// </summary>
    public class AdhocAttributeAction : AttributeAction
    {
        /// <summary>
        /// Identifies the instance record. ActionHash files this action under "GenericBaseEntity@"
        /// plus this value.
        /// </summary>
        private string _businessKey;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AdhocAttributeAction() : base()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="businessKey">Instance key</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="newValue">New value</param>
        /// <param name="oldValue">Old value</param>
        public AdhocAttributeAction(string businessKey, string attributeName, object newValue, object oldValue) : base(attributeName, newValue, oldValue)
        {
            this._businessKey = businessKey;
        }

        /// <summary>
        /// Property for instance key
        /// </summary>
        public string BusinessKey
        {
            get
            {
                return _businessKey;
            }
            set
            {
                this._businessKey = value;
            }
        }
    }
}
