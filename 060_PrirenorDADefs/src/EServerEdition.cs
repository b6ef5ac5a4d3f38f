namespace Prirenor.DA.Defs
{
    /// <summary>
    /// This enumeration provides a list of known editions for database products supported by Prirenor.
    /// Same members and values as Vision.Defs.EServerEdition.
    /// </summary>
    public enum EServerEdition
    {
        /// <summary>
        /// Edition is not defined
        /// </summary>
        None = -1,
        Desktop = 1,
        Personal = 2,
        Express = 3,
        ExpressWithAdvancedServices = 4,
        Standard = 5,
        StandardOne = 6,
        Enterprise = 7,
        EnterpriseEvaluation = 8,
        WindowsEmbeddedSQL = 9,
        Workgroup = 10,
        Developer = 11,
        Web = 12,
        EnterpriseEditionCoreBasedLicensing = 13,
        BusinessIntelligence = 14,

        // Other names the callers use for the same editions.
        Undefined         = None,
        Unknown           = None,
        ExpressAdvanced   = ExpressWithAdvancedServices,
        Enterprise64      = Enterprise,
        EnterpriseEdition = Enterprise,
        Evaluation        = EnterpriseEvaluation,
    }   // End of EServerEdition enumeration
}   // End of Prirenor.DA.Defs namespace
