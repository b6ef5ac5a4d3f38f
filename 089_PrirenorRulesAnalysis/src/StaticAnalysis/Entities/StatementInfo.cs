namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    using GOLD;

    /// <summary>
    /// Represents the Statement Sentece properties
    /// </summary>
    public class StatementInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatementInfo"/> class.
        /// </summary>
        /// <param name="lastSentence">The last sentence.</param>
        public StatementInfo(StatementInfo lastSentence)
        {
            // Only the position is copied from lastSentence, so a null argument throws
            // NullReferenceException.
            Column = lastSentence.Column;
            Line = lastSentence.Line;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementInfo"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        public StatementInfo(Position position)
        {
            Column = position.Column;
            Line = position.Line;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementInfo"/> class.
        /// </summary>
        /// <param name="line">The line.</param>
        public StatementInfo(int line)
        {
            // A line-only statement is placed at column 0.
            Column = 0;
            Line = line;
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        public int Column { get; set; }

        /// <summary>
        /// Gets or sets the line.
        /// </summary>
        /// <value>
        /// The line.
        /// </value>
        public int Line { get; set; }
    }
}
