/*
 * Declares a persistence exception that builds its message from a table name and a record id,
 * optionally wrapping an inner exception.
 */
using System;

namespace Prirenor.Persistence.Exceptions
{
    public class InstanceNotFoundException : PersistenceManagerException
    {
        /// <summary>
        /// The id fills the first placeholder and the table the second, e.g. "Record 7 not found in
        /// table Users".
        /// </summary>
        public InstanceNotFoundException(String table, Object id) : 
            base(String.Format("Record {0} not found in table {1}", id, table))
        {
        }


        public InstanceNotFoundException ( String table, Object id, Exception innerException ) :
            base ( string.Format ( "Record {0} not found in table {1}", id, table ), innerException )
        {
            
        }

    }
}
