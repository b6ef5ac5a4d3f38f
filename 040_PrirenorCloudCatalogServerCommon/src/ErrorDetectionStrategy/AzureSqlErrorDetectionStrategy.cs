/*
 * Decides whether a database exception is worth retrying and supplies the retry schedule. A
 * failure counts as transient when the library's SQL Database strategy says so, or when the extra
 * SqlException check finds one of its listed codes. RetryStrategy builds a new fixed schedule on
 * each read.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using Prirenor.Cloud.Catalog.Common;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;


namespace Prirenor.Cloud.Catalog.Server.Common.ErrorDetectionStrategy
{
	public class AzureSqlErrorDetectionStrategy : ITransientErrorDetectionStrategy
	{
        private readonly SqlDatabaseTransientErrorDetectionStrategy _sqltransientErrorDetectionStrategy = new SqlDatabaseTransientErrorDetectionStrategy();

        public bool IsTransient(Exception ex)
        {
            return _sqltransientErrorDetectionStrategy.IsTransient(ex) || IsTransientException(ex);
        }

        private static bool IsTransientException(Exception ex)
        {
            var sqlexception = ex as SqlException;
            if (sqlexception != null)
            {
                var sqlWin32Exception = sqlexception.InnerException as Win32Exception;
                // The code is SqlException.Number when there is no inner exception, the inner
                // Win32Exception's NativeErrorCode when there is one, else -1, which matches no
                // case; an inner Win32Exception with NativeErrorCode 121 returns true.
                var sqlError = sqlexception.InnerException == null ? sqlexception.Number : (sqlWin32Exception != null ? sqlWin32Exception.NativeErrorCode : -1);
                var sqlMessageErr = sqlexception.InnerException == null ? sqlexception.Message : (sqlWin32Exception != null ? sqlWin32Exception.Message : null);
                // Logged for every SqlException checked, transient or not.
                Logger.WriteError("[IsTransientException] Detected Win32Exception: NativeErrorCode = " + sqlError + " MessageErr = " + sqlMessageErr);
                switch (sqlError)
                {
                    case 102:
                        return true;
                    case 121:
                        return true;
                    case 258:
                        return true;
                    case 3960:
                        return true;
                    case 1205:
                        return true;
                }
            }
            return false;
        }

        private static int RetryCount { get { return 10; } }
        private static TimeSpan RetryInterval { get { return TimeSpan.FromMilliseconds(250); } }

        public static RetryStrategy RetryStrategy
        {
            get
            {
                // Ten retries 250 ms apart, so about 2.5 seconds of waiting at most before the
                // last failure surfaces.
                return new FixedInterval(RetryCount, RetryInterval);
            }
        }
	}
}
