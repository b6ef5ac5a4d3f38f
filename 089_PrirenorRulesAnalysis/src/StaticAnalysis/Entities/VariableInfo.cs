namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents all the infomration related to a variable
    /// </summary>
    public class VariableInfo
    {
        /// <summary>
        /// Gets or sets the variable scope.
        /// </summary>
        /// <value>
        /// The scope.
        /// </value>
        public VariableScope VarScope { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
    }
}
