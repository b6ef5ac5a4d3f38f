/*
 * Selects a persistence manager from a fixed mode string. With the mode set to "FileSystem",
 * callers always get the file-system manager, and the other modes throw.
 */
using System;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.Persistence
{
    /// <summary>
    /// Provides the persistence manager for the current persistence mode
    /// </summary>
    public class PersistenceFactory
    {
        /// <summary>
        /// Creates a new manager on every call, so callers share no instance.
        /// </summary>
        public IPersistenceManager CreatePersistenceManager() 
        {
            // Because this is a constant, only one branch can run; changing the value here
            // switches the persistence mode.
            const string persistence = "FileSystem"; 

            if (persistence == "FileSystem")
            {
                return new BackwardCompatibility.FileSystemPersistenceManagerV2();
            }
            else if (persistence == "Repository") 
            {
                throw new NotImplementedException("Repository persistence mode not implemented");
            }
            else if (persistence == "PrireNor")
            {
                throw new NotImplementedException("PrireNor persistence mode not implemented");
             } 
            else
            {
                // Any mode not listed above throws, and the message names that mode.
                throw new NotImplementedException(
                    String.Format("{0} persistence mode not implemented", persistence)
                 );
            }

        }
    }
}
