namespace Vision.Defs
{
    /// <summary>
    /// This enumeration provides a list of known editions for database products supported by Vision.
    /// </summary>
    public enum EServerEdition
    {
        /// <summary>
        /// Edition is not defined
        /// </summary>
        None = -1,
        /// <summary>
        /// None is -1, so an edition that is left at zero by default is not a defined member.
        /// </summary>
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
        /// <summary>
        /// The editions are numbered 1 to 14 with no gaps, with BusinessIntelligence as the last
        /// one.
        /// </summary>
        BusinessIntelligence = 14,
        // Editions the SQL Server provider of Vision.DA recognises by EditionID.
        SqlServerManagementStudio = 15,
        SqlServerStandardEvaluationVersion = 16,

        // Other names the Vision callers use for the same editions.
        Not_Prirenor_Supported = None,
        SqlServerExpressEdition = Express,
        SqlServerStandard = Standard,
        SqlServerEnterprise = Enterprise,
        SqlServerEnterpriseEvaluation = EnterpriseEvaluation,
        SqlServerEvaluation = EnterpriseEvaluation,
        SqlServerEmbededEdition = WindowsEmbeddedSQL,
        SqlServerWorkGroup = Workgroup,
        SqlServerDeveloper = Developer,
        SqlServerWebEdition = Web,
        SqlServerBusinessIntelligence = BusinessIntelligence,
    }   // End of EServerEdition enumeration
}   // End of Vision.Defs namespace
