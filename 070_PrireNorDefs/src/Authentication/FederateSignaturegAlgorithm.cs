namespace PrireNor.Defs.Authentication {
    /// <summary>
    /// Signature algorithm used in federated authentication
    /// </summary>
    public enum FederateSignaturegAlgorithm {
        /// <summary>
        /// Weaker hash, kept for older federations.
        /// </summary>
        SHA1 = 1,
        /// <summary>
        /// Stronger hash.
        /// </summary>
        SHA256 = 2
    }
}
