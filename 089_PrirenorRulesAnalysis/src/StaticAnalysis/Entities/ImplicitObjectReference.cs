using System;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents a rule implicit object reference, it is should been replaced by form {ref:X} where X is the identifier
    /// </summary>
    public class ImplicitObjectReference
    {
        /// <summary>
        /// The type constant
        /// </summary>
        internal const string Type = "ref";

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        public Guid Reference { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImplicitObjectReference"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="replacement">The replacement.</param>
        internal ImplicitObjectReference(int id, Expand.Replacement replacement)
        {
            // Value keeps the source text that the placeholder "{ref:Id}" replaced.
            this.Id = id;
            this.Reference = replacement.Reference;
            this.Value = replacement.OriginalCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImplicitObjectReference"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="value">The value.</param>
        internal ImplicitObjectReference(int id, Guid reference, string value)
        {
            this.Id = id;
            this.Reference = reference;
            this.Value = value;
        }

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
        {
            // This produces, for example, "ref:2 > text = [guid]".
            return $"{Type}:{Id} > {Value} = [{Reference}]";
        }
    }
}
