namespace Prirenor.DA.Defs
{
    /// <summary>
    /// Specifies the different possibilitys to connect to a database.
    /// Same members and values as Vision.Defs.EDBAuthenticationType.
    /// </summary>
    public enum EDBAuthenticationType
    {
        /// <summary>
        /// No login method chosen; EDBAuthenticationTypeNames falls back to it.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// SqlServer Win authentication
        /// </summary>
        SqlServer_WinAuth = 1,
        /// <summary>
        /// SqlServer authentication 
        /// </summary>
        SqlServer_DBAuth = 2,
        /// <summary>
        /// Oracle authentication 
        /// </summary>
        Oracle_DBAuth = 3,

        // Other names the callers use for the same methods.
        Windows   = SqlServer_WinAuth,
        NT        = SqlServer_WinAuth,
        SQLServer = SqlServer_DBAuth,
        SQL       = SqlServer_DBAuth,
        Oracle    = Oracle_DBAuth,
    }   // End of EDBAuthenticationType enumeration
} // End of Prirenor.DA.Defs namespace
