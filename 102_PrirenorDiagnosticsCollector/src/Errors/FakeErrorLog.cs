/*
 * Implements the error log interface without storing anything: the queries return new empty lists
 * and the register calls return Guid.Empty, so callers get valid empty results with no backing
 * store.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Diagnostics.Collector.Errors
{
    public class FakeErrorLog : IErrorLog
    {
        #region IErrorLog Members

        public List<ErrorLogItem> GetErrorLogs(string filter = null, DateTime? startTime = null, DateTime? endTime = null)
        {
            return new List<ErrorLogItem>();
        }

        public List<ErrorLogItemContent> GetErrorsContent(params Guid[] guids)
        {
            return new List<ErrorLogItemContent>();
        }

        /// <summary>
        /// Every argument is ignored; Guid.Empty is the only id it returns.
        /// </summary>
        public Guid RegisterError(string errorTitle, string errorDescription, DateTime? dateTime = null, string user = null, string source = null)
        {
            return Guid.Empty;
        }

        public Guid RegisterWarning(string warningDescription)
        {
            return Guid.Empty;
        }

        #endregion
    }


}
