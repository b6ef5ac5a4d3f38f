/*
 * Plain data holder pairing a case id and number with an entry date.
 */
using System;

namespace Prirenor.Interfaces.CaseLog
{
    public class BAWFCaseLogInfo
    {
        public int IdCase { get; set; }
        public string RadNumber { get; set; }
        public DateTime WfCaseLogEntryDate { get; set; }
    }
}
