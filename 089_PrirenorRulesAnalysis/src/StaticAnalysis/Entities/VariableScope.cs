#region

using GOLD;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Defines the lines start and end of a variable scope
    /// </summary>
    public class VariableScope
    {
        /// <summary>
        /// Gets or sets the start line.
        /// </summary>
        /// <value>
        /// The start line.
        /// </value>
        internal int StartLine { get; set; }

        /// <summary>
        /// Gets or sets the end line.
        /// </summary>
        /// <value>
        /// The end line.
        /// </value>
        internal int EndLine { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // This prints, for example, "(3:10)" for StartLine 3 and EndLine 10.
            return $"({StartLine}:{EndLine})";
        }
    }
}
