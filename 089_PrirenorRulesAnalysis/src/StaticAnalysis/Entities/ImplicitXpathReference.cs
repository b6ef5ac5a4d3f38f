using System;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents a rule implicit xpath reference, it is should been replaced by form {xpath:X} where X is the identifier
    /// </summary>
    public class ImplicitXpathReference
    {
        /// <summary>
        /// The type constant
        /// </summary>
        internal const string Type = "xpath";

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public Guid Context { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; private set; }

        /// <summary>
        /// Gets the rule context.
        /// </summary>
        /// <value>
        /// The rule context.
        /// </value>
        public RuleContextType RuleContextType { get; private set; }

        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        public Guid reference { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImplicitXpathReference"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="context">The context.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="value">The value.</param>
        /// <param name="ruleContextType">The type of the rule context.</param>
        internal ImplicitXpathReference(int id, Guid context, Guid reference, string value, RuleContextType ruleContextType)
        {
            // Id matches the n in the "{xpath:n}" placeholder, and equals the list index after
            // ExpressionReplacer reverses its list. Additive xpaths always have 0 here.
            Id = id;
            Context = context;
            this.reference = reference;
            Value = value;
            RuleContextType = ruleContextType;
        }

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
        {
            // This produces, for example, "xpath:1 > text = [context:reference]".
            return $"{Type}:{Id} > {Value} = [{Context}:{reference}]";
        }
    }
}
