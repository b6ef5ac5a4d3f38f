/*
 * Plain data holder for one administration log entry; GuidTask is nullable, so an entry need not
 * refer to a task.
 */
using System;

namespace Prirenor.Interfaces.CaseLog
{
    public class AdminLogInfo
    {
        public int Operation { get; set; }
        public string FullName { get; set; }
        public Guid? GuidTask { get; set; }
        public string Task { get; set; }
        public string AditionalInformation { get; set; }
        public DateTime PrirenorLogDate { get; set; }
    }
}
