// Stand-in for SqlDatabaseTransientErrorDetectionStrategy of Enterprise Library 6's Transient Fault
// Handling block (not served by NuGet): treats as transient the SQL Server / Azure SQL error
// numbers documented as transient (throttling, resource limits, service busy or moved, dropped
// transport) and timeouts.
using System;
using System.Data.SqlClient;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public sealed class SqlDatabaseTransientErrorDetectionStrategy : ITransientErrorDetectionStrategy
    {
        public bool IsTransient(Exception ex)
        {
            if (ex == null) return false;
            var sqlException = ex as SqlException;
            if (sqlException != null)
            {
                foreach (SqlError err in sqlException.Errors)
                {
                    switch (err.Number)
                    {
                        case 40501:   // service busy (throttling)
                        case 10928:   // resource limit reached
                        case 10929:   // resource limit: minimum guarantee
                        case 10053:   // transport-level error, connection aborted
                        case 10054:   // transport-level error, connection reset
                        case 10060:   // network error, connection timed out
                        case 40197:   // service error processing the request
                        case 40540:   // service error processing the request
                        case 40613:   // database not currently available
                        case 40143:   // connection could not be initialised
                        case 233:     // connection established but an error occurred at login
                        case 64:      // connection established but an error occurred at login
                        case 20:      // instance does not support encryption (during failover)
                            return true;
                    }
                }
                return false;
            }
            return ex is TimeoutException;
        }
    }
}
