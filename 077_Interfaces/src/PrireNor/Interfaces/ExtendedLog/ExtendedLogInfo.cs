/*
 * Plain holder for one free-text log entry of a case, with its date and id.
 */
using System;

namespace Prirenor.Interfaces.ExtendedLog
{
    public class ExtendedLogInfo
    {
        public int IdCase { get; set; }
        public DateTime ElEntryDate { get; set; }
        public string ElEntry { get; set; }
        public int IdExtendedLog { get; set; }
    }
}
