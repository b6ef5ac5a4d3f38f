/*
 * Classifies SqlClient failures as retryable. An exception qualifies only when it is a
 * SqlException whose Number is in a fixed set built once per instance, and the connection and
 * query checks share that test.
 */
using System;
using System.Collections.Generic;

using System.Data.SqlClient;

namespace Prirenor.DA.HighAvailability.Retry
{
    public class SqlProviderPolicy : IProviderPolicy
    {
        ISet<int> retryErrors;

        public SqlProviderPolicy()
        {
            retryErrors = new HashSet<int>(new int[] { -2, 2, 53, 233, 10928, 10929, 10053, 10054, 10060, 40197, 40540, 40613, 40143, 40501 });
        }

        public Func<Exception, bool> isExceptionValidForConnection()
        {
            return (ex) => isExceptionValid(ex);
        }

        public Func<Exception, bool> isExceptionValidForQuery()
        {
            return (ex) => isExceptionValid(ex);
        }

        private bool isExceptionValid(Exception ex)
        {
            bool result = false;
            // A null input or any non-SqlException makes the cast yield null, so the result stays
            // false.
            SqlException sqlEx = ex as SqlException;

            if (sqlEx != null)
            {
                result = retryErrors.Contains(sqlEx.Number);
            }
            return result;
        }
    }
}
