#region

using System.Collections.Generic;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents the rule analysis result.
    /// </summary>
    public class RuleAnalysisResult
    {
        /// <summary>
        /// The details
        /// </summary>
        private List<ResultDetail> details;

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
        /// Gets or sets the XPaths.
        /// </summary>
        /// <value>
        /// The X paths.
        /// </value>
        public List<ImplicitXpathReference> XPaths { get; internal set; }

        /// <summary>
        /// Gets or sets the additive XPaths.
        /// </summary>
        /// <value>
        /// The X paths.
        /// </value>
        public List<ImplicitXpathReference> AdditiveXPaths { get; internal set; }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        public List<ImplicitObjectReference> References { get; internal set; }

        /// <summary>
        /// Gets or sets the additional information.
        /// </summary>
        /// <value>
        /// The additional information.
        /// </value>
        public Dictionary<string, string> AdditionalInfo { get; private set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        /// <value>
        /// The details.
        /// </value>
        public List<ResultDetail> Details
        {
            get { return details; }
            internal set
            {
                // EndedWithWarnings is recomputed only when this setter runs. Items added later to
                // the same list do not update it.
                EndedWithWarnings = value != null && value.Exists(p => p.ResultType == ResultLevel.Warning || p.ResultType == ResultLevel.Error);
                details = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleAnalysisResult"/> class.
        /// </summary>
        /// <param name="originalCode">The original code.</param>
        internal RuleAnalysisResult(string originalCode)
        {
            // Details stays null until it is assigned, so callers must check for null before
            // reading it.
            EndedWithWarnings = false;
            OriginalCode = originalCode;
            XPaths = new List<ImplicitXpathReference>();
            AdditiveXPaths = new List<ImplicitXpathReference>();
            References = new List<ImplicitObjectReference>();
            AdditionalInfo = new Dictionary<string, string>();
        }
    }
}
