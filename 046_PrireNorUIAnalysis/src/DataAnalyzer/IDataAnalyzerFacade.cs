using System.Collections.Generic;
using System.Data;
using PrireNor.WFES.Query.Processor;
using PrireNor.UI.Analysis.DataAnalyzer.VO;
using PrireNor.Authentication;
using PrireNor.Defs;
using System.Collections.Specialized;
using System.Globalization;
using System.Collections;


namespace PrireNor.UI.Analysis.DataAnalyzer
{
    /// <summary>
    /// Operations the reporting screens use to load query data, manage cubes, and turn the stored
    /// dimensions and measures into grouped tables.
    /// </summary>
    public interface IDataAnalyzerFacade
    {
        DataTable FixDataTable(DataTable table, ArrayList selectedDimensions);

        /// <summary>
        /// Extract all the required Information for the DataAnalyzer
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        DataAnalyzerQueryInformation ExtractQueryInformation(DataTable table);

        /// <summary>
        /// Use local cache to retrieve a requested dataset. If the information
        /// doesn't exists, then it executes the stored query and stores it.
        /// </summary>
        /// <returns>Requested dataset</returns>
        DataSet GetQueryDataSet(string sFullKey, IBLAuthorization blAuthorization, CCredential userCredential, CultureInfo currentUICulture, CultureInfo currencyCulture, bool excludePlansAndLiveProcesses = false);

        /// <summary>
        /// Builds the key that GetQueryDataSet uses for its cache, from the request values and the
        /// user id.
        /// </summary>
        string GetQueryCacheKey(NameValueCollection keyValuesList, IQueryProcessorFacade queryProcessorFacade, int idUser);

        /// <summary>
        /// Creates a DataAnalyzerQueryInformation according with the AnalysisCube
        /// </summary>
        /// <param name="table"></param>
        /// <param name="idCube"></param>
        /// <returns></returns>
        DataAnalyzerQueryInformation GetCubeInformation(DataTable table, int idCube);

        /// <summary>
        /// Lists the cubes saved for a stored query.
        /// </summary>
        List<CubeInformation> GetCubes(int idStoredQuery, bool isFrankensteinQuery);

        int GetCubeStoredQueryId(int idCube);

        /// <summary>
        /// Returns the query information as saved, so callers should use the returned object.
        /// </summary>
        DataAnalyzerQueryInformation SaveCubeInformation(DataAnalyzerQueryInformation queryInformation);

        void DeleteCube(int idCube);

        ArrayList ExtractDimensionsCollection(DataAnalyzerQueryInformation queryInfo);

        Hashtable ExtractDimensionsFilterCollection(DataAnalyzerQueryInformation queryInfo);

        NameValueCollection ExtractMeasuresCollection(DataAnalyzerQueryInformation queryInfo);

        /// <summary>
        /// Performs all the required transformations upon the queried data in order to display it
        /// based on non-technical requirements
        /// </summary>
        /// <param name="table"></param>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        DataTable AnalyzeData(DataTable table, DataAnalyzerQueryInformation queryInfo);

        string GetExcelReport(DataTable table, ISite PageContext);
    }
}
