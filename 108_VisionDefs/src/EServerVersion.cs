using System;
namespace Vision.Defs
{
    /// <summary>
    /// This enumeration provides a list of known database versions supported by Vision.
    /// </summary>
    public enum EServerVersion
    {
        /// <summary>
        /// Undefined Version
        /// </summary>
        None = -1,
        /// <summary>
        /// Microsoft SQL Server 6
        /// </summary>
        SqlServer_6 = 6,
        /// <summary>
        /// Microsoft SQL Server 7
        /// </summary>
        SqlServer_7 = 7,
        /// <summary>
        /// Microsoft SQL Server 2000
        /// </summary>
        SqlServer_2000 = 8,
        /// <summary>
        /// Microsoft SQL Server 2005
        /// </summary>
        SqlServer_2005 = 9,
        /// <summary>
        /// Microsoft SQL Server 2008
        /// </summary>
        SqlServer_2008 = 10,
        /// <summary>
        /// Microsoft SQL Server 2012
        /// </summary>
        SqlServer_2012 = 11,
        /// <summary>
        /// Microsoft SQL Server 2014
        /// </summary>
        SqlServer_2014 = 12,
        /// <summary>
        /// Oracle 7
        /// </summary>
        Oracle_7 = 700,
        /// <summary>
        /// Oracle 8i
        /// </summary>
        Oracle_8i = 800,
        /// <summary>
        /// Oracle 9i
        /// </summary>
        Oracle_9i = 900,
        /// <summary>
        /// Oracle 10G
        /// </summary>
        Oracle_10g = 1000,
        /// <summary>
        /// Oracle 11G
        /// </summary>
        Oracle_11g = 1100,

        // Other names the Vision callers use for the same versions.
        Invalid = None,
        Not_Prirenor_Supported = None,
        SqlServer6 = SqlServer_6,
        SqlServer7 = SqlServer_7,
        SqlServer2000 = SqlServer_2000,
        SqlServer2005 = SqlServer_2005,
        SqlServer2008 = SqlServer_2008,
        SqlServer2012 = SqlServer_2012,
        SqlServer2014 = SqlServer_2014,
        Oracle_8 = Oracle_8i,
        Oracle_9 = Oracle_9i,
        Oracle_10 = Oracle_10g,
        Oracle_11 = Oracle_11g,
    }   // End of EServerVersion enumeration
}   // End of Vision.Defs namespace
