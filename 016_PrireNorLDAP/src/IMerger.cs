using System;
using Prirenor.Metadata.LDAP;

namespace Prirenor.LDAP
{
    // Interface to define the basic features that should be avalaible to a Merger object
    public interface IMerger
    {
        /// <summary>
        /// Environment configuration
        /// </summary>
        LdapEnvironment Configuration { get;}

        /// <summary>
        /// Indicates that the sync has finished
        /// </summary>
        bool SyncFinished { get; set; }

        /// <summary>
        /// Merges the LDAP users into the Prirenor users table
        /// </summary>
        void Merge();
    }

    
}
