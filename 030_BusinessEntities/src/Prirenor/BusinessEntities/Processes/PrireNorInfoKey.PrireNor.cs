using System;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Set of info key that can exist in the cmInfo table
    /// </summary>
    public enum PrireNorInfoKey
    {
        /// <summary>
        /// These values are implicitly numbered from 0. Inserting a member renumbers every later
        /// key, so append new keys at the end.
        /// </summary>
        Build,
        Client,
        ClientGUID,
        DBRevision,
        Environment,
        SP,
        UnicodeSupport,
        Version,
        AdvancedDply
    } // End of enum PrireNorInfoKey
} // eof PrireNor.BusinessEntities.Processes
