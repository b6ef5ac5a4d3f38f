/*
 * Decides whether a failure raised through the Oracle provider should be retried. An exception
 * counts only when it is an OracleException whose Number is in a fixed set, and connection and
 * query failures share that one test.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.DA.HighAvailability.Retry
{
    class OracleProviderPolicy : IProviderPolicy
    {
        ISet<int> retryErrors;

        public OracleProviderPolicy()
        {
            retryErrors = new HashSet<int>(new int[] { 60, 104, 370, 2049, 3170, 4020, 4024, 13772, 19958, 31443, 32704 });
        }

        public Func<Exception, bool> isExceptionValidForConnection()
        {
            return this.genericValidation;
        }

        public Func<Exception, bool> isExceptionValidForQuery()
        {
            return this.genericValidation;
        }

        private Func<Exception, bool> genericValidation
        {
            get
            {
               return (ex) =>
                {
                    bool result = false;

                    Oracle.DataAccess.Client.OracleException oEx = ex as Oracle.DataAccess.Client.OracleException;
                    if (oEx != null)
                    {
                        // Any other exception type yields false, even one carrying an
                        // OracleException as its inner exception, because the cast looks only at
                        // the outer object.
                        result = retryErrors.Contains(oEx.Number);
                    }
                    return result;
                };
            }
        }


    }
}
