namespace Vision.Defs
{
    /// <summary>
    /// This enumeration provides a list of known levels for database products supported by Vision.
    /// </summary>
    public enum EServerLevel
    {
        /// <summary>
        /// Undefined
        /// </summary>
        None = -1,
        /// <summary>
        /// Release To Manufacturing (RTM)
        /// </summary>
        RTM = 0,
        /// <summary>
        /// Service Pack 1 (SP1)
        /// </summary>
        SP1 = 1,
        /// <summary>
        /// Service Pack 2 (SP2)
        /// </summary>
        SP2 = 2,
        /// <summary>
        /// Service Pack 3 (SP3)
        /// </summary>
        SP3 = 3,
        /// <summary>
        /// Service Pack 4 (SP4)
        /// </summary>
        SP4 = 4,
        /// <summary>
        /// Service Pack 5 (SP5)
        /// </summary>
        SP5 = 5,
        /// <summary>
        /// Service Pack 6 (SP6)
        /// </summary>
        SP6 = 6,
        /// <summary>
        /// Service Pack 7 (SP7)
        /// </summary>
        SP7 = 7,
        /// <summary>
        /// Service Pack 8 (SP8)
        /// </summary>
        SP8 = 8,
        /// <summary>
        /// Service Pack 9 (SP9)
        /// </summary>
        SP9 = 9,
        /// <summary>
        /// Service Pack 10 (SP10)
        /// </summary>
        SP10 = 10,
        /// <summary>
        /// Released 1 (R1)
        /// </summary>
        R1 = 49,
        /// <summary>
        /// Released 2 (R2)
        /// </summary>
        R2 = 50,

        // Other names the Vision callers use for the same levels.
        Not_Prirenor_Supported = None,
        Release = RTM,
        Release1 = R1,
        Release2 = R2,
        // The RTM build of SQL Server 2012 (11.0.2100) and 2014 (12.0.2000); the support check needs it below SP1.
        NinetyBuild = RTM,
    }   // End of EServerLevel enumeration
}   // End of Vision.Defs namespace
