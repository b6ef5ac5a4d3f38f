/*
 * Plain case log row holder; Duration is nullable, so a row may lack one.
 */
using System;

namespace Prirenor.Interfaces.CaseLog
{
    public class CaseLogInfo
    {
        public int IdCase { get; set; }
        public int IdState { get; set; }
        public int IdUser { get; set; }
        public DateTime CslEntryDate { get; set; }
        public int? Duration { get; set; }
    }
}
