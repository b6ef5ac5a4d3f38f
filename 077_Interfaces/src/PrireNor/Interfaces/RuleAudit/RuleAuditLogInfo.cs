/*
 * One rule audit entry: an optional single-character action code, a field name, old and new
 * values, and an optional update time.
 */
using System;

namespace Prirenor.Interfaces.RuleAudit
{
    public class RuleAuditLogInfo
    {
        public char? ActionType { get; set; }
        public string FieldName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}
