using System.Runtime.CompilerServices;
using System.Threading;
using Prirenor.Settings;

namespace PrireNor.WFES
{
    /// <summary>
    /// Indicates that the execution can or cannot be canceled
    /// </summary>
    internal class ExecutionContext
    {
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public CancellationToken Token { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [throw exception].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [throw exception]; otherwise, <c>false</c>.
        /// </value>
        public bool ThrowException { get; set; }
    }
}
