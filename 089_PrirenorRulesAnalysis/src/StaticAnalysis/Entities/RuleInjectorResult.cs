#region

using System.Collections.Generic;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents the result of the StatementInjector.
    /// </summary>
    public class RuleInjectorResult
    {
        /// <summary>
        /// The warning messages
        /// </summary>
        private List<string> warningMessages;

        /// <summary>
        /// Gets a value indicating whether [ended with warnings].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ended with warnings]; otherwise, <c>false</c>.
        /// </value>
        public bool EndedWithWarnings { get; private set; }

        /// <summary>
        /// Gets or sets the parsing time.
        /// </summary>
        /// <value>
        /// The parsing time.
        /// </value>
        public double ParsingTime { get; internal set; }

        /// <summary>
        /// Gets the original code.
        /// </summary>
        /// <value>
        /// The original code.
        /// </value>
        public string OriginalCode { get; private set; }

        /// <summary>
        /// Gets or sets the code to save.
        /// </summary>
        /// <value>
        /// The code to save.
        /// </value>
        public string CodeToSave { get; internal set; }

        /// <summary>
        /// Gets the points of lines which makes up the instruction.
        /// </summary>
        /// <value>
        /// The interrumption points.
        /// </value>
        public string InterrumptionsPoints { get; internal set; }

        /// <summary>
        /// Gets the variables.
        /// </summary>
        /// <value>
        /// The lines and type of the variables.
        /// </value>
        public List<VariableInfo> Variables { get; set; } = new List<VariableInfo>();

        /// <summary>
        /// Gets or sets the sentence points.
        /// </summary>
        /// <value>
        /// The sentence points.
        /// </value>
        public List<StatementInfo> Statements { get; set; } = new List<StatementInfo>();

        /// <summary>
        /// Gets additional information.
        /// </summary>
        /// <value>
        /// The additional information.
        /// </value>
        public Dictionary<string, string> AdditionalInfo { get; private set; }

        /// <summary>
        /// Gets the warning messages.
        /// </summary>
        /// <value>
        /// The warning messages.
        /// </value>
        public List<string> Warnings
        {
            get
            {
                return warningMessages;
            }
            internal set
            {
                // This flag is recomputed only on assignment, so adding to the returned list
                // afterwards leaves it unchanged. An empty or null list counts as no warnings.
                EndedWithWarnings = value != null && value.Count > 0;
                warningMessages = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleInjectorResult"/> class.
        /// </summary>
        /// <param name="originalCode">The original code.</param>
        internal RuleInjectorResult(string originalCode)
        {
            EndedWithWarnings = false;
            OriginalCode = originalCode;
            // Warnings is left null until it is assigned.
            AdditionalInfo = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleInjectorResult" /> class.
        /// </summary>
        public RuleInjectorResult()
        {
            EndedWithWarnings = false;
            // OriginalCode stays null with this parameterless constructor.
            AdditionalInfo = new Dictionary<string, string>();
        }
    }
}
