namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Report kinds, with explicit values starting at 1, so no member has the default zero value.
    /// </summary>
    public enum ReportSet
    {
        /// <summary>
        ///  The Process report 
        /// </summary>
        BAMProcess = 1,

        /// <summary>
        /// The Task report 
        /// </summary>
        BAMTask = 2,

        /// <summary>
        /// The Analytics Process report
        /// </summary>
        AnalyticsProcess = 3,

        /// <summary>
        ///  The Analytics task report
        /// </summary>
        AnalyticsTask = 4,

        /// <summary>
        ///  The Analytics sensor report
        /// </summary>
        AnalyticsSensor = 5,

        /// <summary>
        /// The Resources report
        /// </summary>
        BAMResource = 6,

        // Older case/process report sets AnalysisQueriesHelper.IsDateTimeReport gives a time range
        Case = 7,
        Process = 8,
        CaseByProcess = 9
    }
}
