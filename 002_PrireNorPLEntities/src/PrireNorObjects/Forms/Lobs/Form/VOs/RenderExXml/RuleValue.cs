/*
 * Wraps a Rule as an IRenderExValue whose Type is always Rule and whose Value is the rule's Name.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    /// <summary>
    /// Represents a rule value for a renderExtended
    /// </summary>
    public class RuleValue : IRenderExValue
    {
        private Rule _value;

        /// <summary>
        /// Constructor
        /// </summary>
        public RuleValue(Rule rule)
        {
            this.Rule = rule;
        }

        #region IRenderExValue Members

        public ERenderExValueType Type
        {
            get { return ERenderExValueType.Rule; }
        }

        public string Value
        {
            // Reads Rule.Name on every call, so renaming the rule changes Value, and a null Rule
            // makes this getter throw a NullReferenceException.
            get { return Rule.Name; }
        }

        [ReferenceRelationUsed(false), ReferencingMethod(ReferencingMethodType.ById)]
        public Rule Rule
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion
    }
}
