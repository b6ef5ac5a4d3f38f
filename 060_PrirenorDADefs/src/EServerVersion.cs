using System;
namespace Prirenor.DA.Defs
{
    /// <summary>
    /// This enumeration provides a list of known database versions supported by Prirenor.
    /// The newer form of Vision.Defs.EServerVersion, with the later server releases.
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
        /// Microsoft SQL Server 2016
        /// </summary>
        SqlServer_2016 = 13,
        /// <summary>
        /// Microsoft SQL Server 2017
        /// </summary>
        SqlServer_2017 = 14,
        /// <summary>
        /// Microsoft SQL Server 2019
        /// </summary>
        SqlServer_2019 = 15,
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
        /// <summary>
        /// Oracle 12c
        /// </summary>
        Oracle_12c = 1200,
        /// <summary>
        /// Oracle 18c
        /// </summary>
        Oracle_18c = 1800,
        /// <summary>
        /// Oracle 19c
        /// </summary>
        Oracle_19c = 1900,

        // Other names the callers use for the same versions.
        Undefined     = None,
        Unknown       = None,
        SQLServer65   = SqlServer_6,
        SQLServer70   = SqlServer_7,
        SQLServer2000 = SqlServer_2000,
        SQLServer2005 = SqlServer_2005,
        SQLServer2008 = SqlServer_2008,
        SQLServer2012 = SqlServer_2012,
        SQLServer2014 = SqlServer_2014,
        SQLServer2016 = SqlServer_2016,
        SQLServer2017 = SqlServer_2017,
        SQLServer2019 = SqlServer_2019,
        Oracle7       = Oracle_7,
        Oracle8       = Oracle_8i,
        Oracle9       = Oracle_9i,
        Oracle10      = Oracle_10g,
        Oracle11      = Oracle_11g,
        Oracle12      = Oracle_12c,
        Oracle18      = Oracle_18c,
        Oracle19      = Oracle_19c,
    }   // End of EServerVersion enumeration
}   // End of Prirenor.DA.Defs namespace
