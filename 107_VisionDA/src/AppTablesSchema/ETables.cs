namespace Vision.DA.AppTablesSchema
{
    /// <summary>
    /// Catalogue ids of the log tables that the LogDb schema classes (AppTables.LogFromRuleLog.cs) pass to
    /// their base. The ids are those CAppTables gives the same tables. The last four tables have
    /// no id anywhere in the project, so they get -1, the id of a table made on the fly.
    /// </summary>
    public enum ETables
    {
        RuleLog = 104,
        TransitionLog = 105,
        WIStateLog = 106,
        JobLog = 155,
        ReassignLog = 156,
        CustomJobLog = 226,
        AuthLog = 235,
        BAEntityFormLog = 252,
        BAExtendedLog = 284,
        BAXPathLog = 285,
        BARepLog = 309,
        FactLog = 332,
        BAPolicyChanges = 338,
        BAScheduleLog = 404,
        BAAuditLog = -1,
        BAUserAccessLog = -1,
        BABizRuleAuditLog = -1,
        BAWfCaseLog = -1,
    }
}
