using System;
namespace Prirenor.DA.Defs
{
    /// <summary>
    /// This enumeration provides a list of known database types supported by Prirenor.
    /// The newer form of Vision.Defs.EProviderType: the same members and values, plus PostgreSQL,
    /// Firebird and the other two names the callers use (Unknown, SqlServer).
    /// </summary>
    /// <remarks>
    /// Enum.GetName and ToString give the name that a binary search over the sorted values finds,
    /// and callers read that name back (ProviderTypeName is compared with "Oracle" and keys the
    /// script resources, e.g. Entity_Delete_MSSqlClient). The values sort as unsigned numbers, so NONE
    /// comes last; the other names are declared where the search still lands on NONE and MSSqlClient;
    /// a test holds this. Add no further other names.
    /// </remarks>
    public enum EProviderType
    {
        /// <summary>
        /// Type Undefined
        /// </summary>
        NONE        = -1,
        /// <summary>
        /// Other name of NONE.
        /// </summary>
        Unknown     = NONE,
        /// <summary>
        /// Other name of MSSqlClient.
        /// </summary>
        SqlServer   = MSSqlClient,
        /// <summary>
        /// Microsoft SQL Server
        /// </summary>
        MSSqlClient = 1,
        /// <summary>
        /// Microsoft OleDB
        /// </summary>
        MSOleDb     = 2,
        /// <summary>
        /// Oracle
        /// </summary>
        Oracle      = 5,
        /// <summary>
        /// PostgreSQL
        /// </summary>
        PostgreSQL  = 6,
        /// <summary>
        /// Firebird
        /// </summary>
        Firebird    = 7,
        // Names 035 (the entity manager) uses that this enum lacked.
        Odbc        = 8,
        VirtualFake = 9,
    }   // End of EProviderType enumeration
}   // End of Prirenor.DA.Defs namespace
