namespace Prirenor.DA.Defs
{
    /// <summary>
    /// This enumeration provides a list of known levels for database products supported by Prirenor.
    /// Same members and values as Vision.Defs.EServerLevel; callers compare levels by their order.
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

        // Other names the callers use for the same levels. The Oracle provider gives release 1
        // and release 2 as SqlServer2005_Level_R2 and SqlServer2005_Level_R3.
        Undefined              = None,
        Unknown                = None,
        ServicePack1           = SP1,
        ServicePack2           = SP2,
        ServicePack3           = SP3,
        SqlServer2005_Level_R2 = R1,
        SqlServer2005_Level_R3 = R2,
    }   // End of EServerLevel enumeration
}   // End of Prirenor.DA.Defs namespace
