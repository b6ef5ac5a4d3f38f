namespace PrireNor.PL.Entities.PrireNorObjects.Environments.Constant
{
    /// <summary>
    /// List the environmentes of prireNor.
    /// This are especific to the Installations.
    /// The development corresponds to the first install 
    /// and all the versions engine should have the same type
    /// Development.
    /// </summary>
    public enum EnvironmentTypeDefinition
    {
        /// <summary>
        /// Numbering starts at 1, so an unset field of this type holds 0, which matches no
        /// environment.
        /// </summary>
        Development = 1,  
        DevelopmentOffline = 2,
        Test = 3,
        Synchronization = 4,
        Staging = 5,
        Mirror = 6,
        ProductionMetadata = 7,
        Production = 8,
        Upgrade = 9     
    }
}
