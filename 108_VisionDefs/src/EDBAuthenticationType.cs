namespace Vision.Defs
{
    /// <summary>
    /// Specifies the different possibilitys to connect to a database.
    /// </summary>
    public enum EDBAuthenticationType
    {
        /// <summary>
        /// Zero means no login method has been chosen; the SqlServer values are 1 and 2 and the
        /// Oracle value is 3.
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

        // Other names the Vision callers use for the same methods.
        Integrated = SqlServer_WinAuth,
        Specific = SqlServer_DBAuth,
    }   // End of EDBAuthenticationType enumeration
} // End of Vision.Defs namespace
