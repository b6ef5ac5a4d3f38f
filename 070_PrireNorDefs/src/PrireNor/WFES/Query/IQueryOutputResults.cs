namespace PrireNor.WFES.Query
{
    using System.Collections.Generic;

    /// <summary>
    /// Struct needed to allocate the results for customized output 
    /// </summary>
    public struct CustomizedDataResults
    {
        #region Properties

        /// <summary>
        /// Indicates if the query is allow to filter the subprocess
        /// </summary>
        public bool IsSubProcess;

        /// <summary>
        /// Application unique identifier
        /// </summary>
        public System.Guid? GuidApplication;

        /// <summary>
        /// Class unique identifier
        /// </summary>
        public System.Guid? GuidWfClass;

        /// <summary>
        /// Ancestor path
        /// </summary>
        public string AncestorPath;

        /// <summary>
        /// Indicates if the query has multiple application
        /// </summary>
        public bool HasMultipleApp;
        #endregion
    }

    /// <summary>
    /// Interface for QueryExecution Data
    /// </summary>
    public interface IQueryOutputResults
    {
        #region Properties

        /// <summary>
        /// Gets the Output Results options to only show the "closed" cases
        /// </summary>
        bool OnlyClosedOrAbortedCases { get; }

        /// <summary>
        /// Gets a value indicating whether the query allows to show the graphic columns
        /// </summary>
        bool ShowGraphicQueryColumn { get; }

        /// <summary>
        /// Gets the name of the column that contains the Task Name
        /// </summary>
        string TaskColumnName { get; }

        /// <summary>
        /// Gets the struct data needed to asign the query results to a customized query output
        /// </summary>
        CustomizedDataResults CustomizedDataResults { get; }

        /// <summary>
        /// Gets the columns to allow aggregate security validations based on entity params
        /// </summary>
        List<string> EntityParamColumns { get; }

        /// <summary>
        /// Gets a value indicating if the query has more than the allowed results.
        /// </summary>
        bool TooMuchResults { get; }

        /// <summary>
        /// Gets a value indicating if the query can list all results
        /// </summary>
        bool AllowAllResults { get; }

        /// <summary>
        /// Gets a value indicating if the query can list all results
        /// when the search is executed
        /// </summary>
        bool AllowAllResultsSearch { get; }

        #endregion Properties
    }
}
