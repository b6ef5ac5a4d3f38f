namespace Prirenor.DA.Defs
{
    /// <summary>
    /// This enumeration provides a list of known database subtypes supported by Prirenor.
    /// The newer form of Vision.Defs.EProviderSubType, with the later server releases.
    /// </summary>
    public enum EProviderSubType
    {
        /// <summary>
        /// Microsoft SQL Server 2000
        /// </summary>
        MSSqlClient_2000 = 100,
        /// <summary>
        /// Microsoft SQL Server 2005
        /// </summary>
        MSSqlClient_2005 = 101,
        /// <summary>
        /// Microsoft SQL Server 2008
        /// </summary>
        MSSqlClient_2008 = 102,
        /// <summary>
        /// Microsoft SQL Server 2012
        /// </summary>
        MSSqlClient_2012 = 103,
        /// <summary>
        /// Microsoft SQL Server 2014
        /// </summary>
        MSSqlClient_2014 = 104,
        /// <summary>
        /// Microsoft SQL Server 2016
        /// </summary>
        MSSqlClient_2016 = 105,
        /// <summary>
        /// Microsoft SQL Server 2017
        /// </summary>
        MSSqlClient_2017 = 106,
        /// <summary>
        /// Microsoft SQL Server 2019
        /// </summary>
        MSSqlClient_2019 = 107,
        /// <summary>
        /// Oracle 9i
        /// </summary>
        Oracle_9i = 500,
        /// <summary>
        /// Oracle 10G
        /// </summary>
        Oracle_10g = 501,
        /// <summary>
        /// Oracle 11G
        /// </summary>
        Oracle_11g = 502,
        /// <summary>
        /// Oracle 12c
        /// </summary>
        Oracle_12c = 503,
        /// <summary>
        /// Oracle 18c
        /// </summary>
        Oracle_18c = 504,
        /// <summary>
        /// Oracle 19c
        /// </summary>
        Oracle_19c = 505,
        /// <summary>
        /// SubType Undefined
        /// </summary>
        UNDEFINED = -1,

        // Other names the callers use for the same subtypes. SQLServer alone is the version 8
        // server, that is SQL Server 2000.
        Undefined     = UNDEFINED,
        Unknown       = UNDEFINED,
        SQLServer     = MSSqlClient_2000,
        SQLServer2000 = MSSqlClient_2000,
        SQLServer2005 = MSSqlClient_2005,
        SQLServer2008 = MSSqlClient_2008,
        SQLServer2012 = MSSqlClient_2012,
        SQLServer2014 = MSSqlClient_2014,
        SQLServer2016 = MSSqlClient_2016,
        SQLServer2017 = MSSqlClient_2017,
        SQLServer2019 = MSSqlClient_2019,
        Oracle9i      = Oracle_9i,
        Oracle10g     = Oracle_10g,
        Oracle11g     = Oracle_11g,
        Oracle12c     = Oracle_12c,
        Oracle18c     = Oracle_18c,
        Oracle19c     = Oracle_19c,
    }   // End of EProviderSubType enumeration
}   // End of Prirenor.DA.Defs namespace
