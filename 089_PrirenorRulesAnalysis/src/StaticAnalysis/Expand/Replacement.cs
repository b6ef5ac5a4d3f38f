using System;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expand
{
    /// <summary>
    /// Represents a replacement with an identifier
    /// </summary>
    internal class Replacement
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        internal string Type { get; set; }

        /// <summary>
        /// Gets or sets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        internal Guid Reference { get; set; }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        internal Guid? Context { get; set; }

        /// <summary>
        /// Gets or sets the line.
        /// </summary>
        /// <value>
        /// The line.
        /// </value>
        internal int Line { get; set; }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        internal int Column { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        internal int Length { get; set; }

        /// <summary>
        /// Gets or sets the original code.
        /// </summary>
        /// <value>
        /// The original code.
        /// </value>
        internal string OriginalCode { get; set; }

        /// <summary>
        /// Gets or sets the type of the rule context.
        /// </summary>
        /// <value>
        /// The type of the rule context.
        /// </value>
        internal RuleContextType RuleContextType { get; set; }
    }
}
