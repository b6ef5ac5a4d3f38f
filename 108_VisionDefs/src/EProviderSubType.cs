namespace Vision.Defs
{
    /// <summary>
    /// This enumeration provides a list of known database subtypes supported by Vision.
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
        /// SubType Undefined
        /// </summary>
        UNDEFINED = -1,

        // Other names the Vision callers use for the same subtypes.
        SqlServer2000 = MSSqlClient_2000,
        SqlServer2005 = MSSqlClient_2005,
        SqlServer2008 = MSSqlClient_2008,
        SqlServer2012 = MSSqlClient_2012,
        SqlServer2014 = MSSqlClient_2014,
        Oracle_9 = Oracle_9i,
        Oracle_10 = Oracle_10g,
        Oracle_11 = Oracle_11g,
    }   // End of EProviderSubType enumeration
}   // End of Vision.Defs namespace
