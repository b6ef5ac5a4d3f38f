namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// Authorization pages constants
    /// </summary>
    public enum AuthorizationPages
    {
        /// <summary>
        /// Sentinel for no page; its value sits below every real page so it can never collide with
        /// an assigned identifier.
        /// </summary>
        None = -1,
        /// <summary>
        /// Values are explicit and may be stored or compared as integers in access rights, so keep
        /// existing numbers fixed and append new pages after Inbox with the next value, 49.
        /// </summary>
        ProcessAnalyzer = 0,
        CockPit = 1,
        UserAdmin = 2,
        EntityAdmin = 3,
        CaseAdmin = 4,
        AlarmAdmin = 5,
        EncryptionAdmin = 6,
        StateLog = 7,
        PrintableVersion = 8,
        SupervisorView = 9,
        UserPendingRequests = 10,
        AuthenticationLogQuery = 11,
        CasesMonitor = 12,
        AsynchronousWorkitemRetries = 13,
        Admin = 14,
        GraphicAnalysis = 15,
        SmartFolders = 16,
        CustomFolders = 17,
        BusinessPolicies = 18,
        CurrentUserAdministration = 19,
        PrirenorQueries = 20,
        NewCase = 21,
        Pending = 22,
        Closed = 23,
        Search = 24,
        Cases = 25,
        UsersActivity = 26,
        Profiles = 27,
        UserDefaultAssignation = 28,
        Licenses = 29,
        AnalysisReports = 30,
        BAMProcess = 31,
        BAMTask = 32,
        AnalyticsProcess = 33,
        AnalyticsTask = 34,
        LocationResources = 35,
        AnalysisQueries = 36,
        AnalyticsSensor = 37,
        GRDimensionAdmin = 38,
        ProcessAdmin = 39,
        CaseInformation = 40,
        BAMResourceMonitor = 41,
        DocumentTemplates = 42,
        ThemeBuilder = 43,
        Multilanguage = 44,
        MobileUpdatesAdmin = 45,
        GraphicQuery = 46,
        ProjectName = 47,
        Inbox = 48
    }
}
