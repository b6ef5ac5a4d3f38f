using System;
namespace Vision.Defs
{
    /// <summary>
    /// This enumeration provides a list of known database types supported by Vision.
    /// </summary>
    public enum EProviderType
    {
        /// <summary>
        /// Microsoft SQL Server
        /// </summary>
        MSSqlClient = 1,
        /// <summary>
        /// Other name of MSSqlClient, declared just after it so that Enum.GetName still gives MSSqlClient.
        /// </summary>
        SqlServer   = MSSqlClient,
        /// <summary>
        /// Microsoft OleDB
        /// </summary>
        MSOleDb     = 2,
        /// <summary>
        /// Oracle
        /// </summary>
        Oracle      = 5,
        /// <summary>
        /// Type Undefined
        /// </summary>
        NONE        = -1
    }   // End of EProviderType enumeration
}   // End of Vision.Defs namespace
