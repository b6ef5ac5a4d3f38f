namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Builds the application part of a report query for one workflow table and its alias.
    /// </summary>
    internal interface IAppQueryPartGenerator
    {
        /// <summary>
        /// This method generates all of the SQL fragment for the query
        /// </summary>
        /// <param name="type">The CasesType enum specifying the state of the parameters.</param>
        /// <param name="table">The workflow table.</param>
        /// <param name="alias">The workflow table alias.</param>
        /// <returns>General SQL fragment with application information.</returns>
        string GetQueryPart(CasesType type, string table, string alias);
    }
}
