using System;
using System.Collections.Generic;
using Prirenor.Interfaces.RuleAudit;

namespace PrireNor.Log.Loggers
{
    /// <summary>
    /// Service to handle rule audit log
    /// </summary>
    public interface RuleAuditLogService : ILoggerService
    {
        /// <summary>
        /// Records one audit change of a rule field, with its old and new values, the update date
        /// and the rule length.
        /// </summary>
        void AddRuleAuditLog(char actionType, string fieldName, string oldValue, string newValue, DateTime updateDate,
                             int ruleLength);

        /// <summary>
        /// Gets the rule audit log query result.
        /// </summary>
        /// <returns></returns>
        List<RuleAuditLogInfo> GetRuleAuditLogQueryResult();
    }
}
