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
        SHA256 = 2,
        /// <summary>
        /// No algorithm (an unknown or empty setting; 100 Saml2OptionsBuilder).
        /// </summary>
        NONE = 0
    }
}
