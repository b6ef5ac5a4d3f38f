/*
 * Writes and reads rule audit entries in the BABIZRULEAUDITLOG table through a data provider built
 * from the default configuration. Each public method opens its own provider in a using block, so
 * the connection is released when the method returns or throws. The insert binds one parameter per
 * column. The read loads every row, newest first, and maps each row to a RuleAuditLogInfo, turning
 * database nulls into null properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.Interfaces.RuleAudit;
using Prirenor.DA.Defs;
using PrireNor.Log.Loggers;

namespace PrireNor.Log.DA.LocalSQL
{
    /// <summary>
    /// Defines the operations to work with the RuleAuditLog
    /// </summary> 
    public class RuleAuditLogDA : RuleAuditLogService, ILoggerService
    {
        /// <summary>
        /// Adds a rule audit log info.
        /// </summary>
        /// <param name="actionType">Action type.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="oldFormula">Old formula.</param>
        /// <param name="newFormula">New formula.</param>      
        /// <param name="updateDate">Update date.</param>
        public void AddRuleAuditLog(char actionType, string fieldName, string oldFormula, string newFormula, DateTime updateDate, int ruleLength)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string insert = "INSERT INTO BABIZRULEAUDITLOG(actionType, fieldName, oldValue, newValue, updateDate) VALUES (@actionType, @fieldName, @oldValue, @newValue, @updateDate)";
                dataProvider.AddParameter("@actionType", EDataType.Char, 1, actionType);
                // Field names are bound with a 30-character size.
                dataProvider.AddParameter("@fieldName", EDataType.NVarChar, 30, fieldName);
                // Old and new formulas share the caller's ruleLength as their parameter size, so
                // one limit covers both values.
                dataProvider.AddParameter("@oldValue", EDataType.Image, ruleLength, oldFormula);
                dataProvider.AddParameter("@newValue", EDataType.Image, ruleLength, newFormula);
                dataProvider.AddParameter("@updateDate", EDataType.DateTime, 0, DateTime.Now);
                // The table and identity column names passed here must match the table named in
                // the insert text.
                dataProvider.RunInsertIdentity(insert, new Prirenor.DA.AppTablesSchema.AppTableIdentity("BABizRuleAuditLog", "idBABizRuleAuditLog"));
            }
        }

        /// <summary>
        /// Gets the Rule Audit log query result, ordering the operation by date.
        /// </summary>
        public List<RuleAuditLogInfo> GetRuleAuditLogQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Sorting by updateDate descending puts the latest change first; rows with equal
                // dates come back in no fixed order.
                string query = " SELECT actionType, fieldName, oldValue, newValue, updateDate FROM BABIZRULEAUDITLOG ORDER BY updateDate DESC";
                DataSet dsRuleAudit = dataProvider.RunQuery(query.ToString(), "BABIZRULEAUDITLOG");
                // The table is read back under the same name given to RunQuery, so the two strings
                // must stay equal.
                DataTable dtRuleAudit = dsRuleAudit.Tables["BABIZRULEAUDITLOG"];
                return GetRuleAuditLogInfoList(dtRuleAudit.Rows);
            }
        }

        private List<RuleAuditLogInfo> GetRuleAuditLogInfoList(DataRowCollection rows)
        {
            List<RuleAuditLogInfo> ruleAuditLogList = new List<RuleAuditLogInfo>();
            // An empty table yields an empty list, not null.
            foreach (DataRow row in rows)
            {
                ruleAuditLogList.Add(GetRuleAuditLogInfoElem(row));
            }
            return ruleAuditLogList;
        }

        private RuleAuditLogInfo GetRuleAuditLogInfoElem(DataRow row)
        {
            var elem = new RuleAuditLogInfo();
            // Each column is checked for DBNull on its own, so a row missing only actionType still
            // fills the other properties and leaves ActionType null.
            elem.ActionType = row["actionType"] is System.DBNull ? (char?)null : Convert.ToChar(row["actionType"]);
            elem.FieldName = row["fieldName"] is System.DBNull ? (string)null : Convert.ToString(row["fieldName"]);
            elem.NewValue = row["newValue"] is System.DBNull ? (string)null : Convert.ToString(row["newValue"]);
            elem.OldValue = row["oldValue"] is System.DBNull ? (string)null : Convert.ToString(row["oldValue"]);
            elem.UpdateDate = row["updateDate"] is System.DBNull ? (DateTime?)null : Convert.ToDateTime(row["updateDate"]);
            return elem;
        }
    }
}
