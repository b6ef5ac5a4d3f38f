namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Class that represents the claims sent and required by the provider to get user assertions
    /// </summary>
    public class ClaimModel
    {
        /// <summary>
        /// Gets or sets the type of the claim.
        /// </summary>
        /// <value>
        /// The type of the claim.
        /// </value>
        public string ClaimType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is optional.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is optional; otherwise, <c>false</c>.
        /// </value>
        public bool IsOptional { get; set; }
    }
}
