using System.Data;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Prepares case list data and builds the detail list model from it.
    /// </summary>
    internal interface ICaseListHelper
    {
        /// <summary>
        /// The post process data table method 
        /// </summary>
        /// <param name="data">The data</param>
        void PostProcessDataTable(DataSet data);

        /// <summary>
        /// Returns the requested case list type.
        /// </summary>
        /// <param name="reportName">Name of the report.</param>
        /// <param name="isNullTaskTable">if set to <c>true</c> [is null task table].</param>
        /// <returns>String with the requested list type</returns>
        string CaseListType(string reportName, bool isNullTaskTable);

        /// <summary>
        /// Builds the case list model for a report from the data set, shaped by the credential's
        /// access.
        /// </summary>
        AnalysisDetailLisModel BuildModel(DataSet data, ICredential credential, string reportName);
    }
}
