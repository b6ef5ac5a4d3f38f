using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.WFES.Query;
using Facade = PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Interfaces.Forms.QueryForms
{
    /// <summary>
    /// Contract for quey form service utilitary methods
    /// </summary>
    public interface IQueryFormsUtil
    {
        /// <summary>
        /// Takes the full data set and returns only the requested page of it, sized by pageSize.
        /// </summary>
        DataSet GetPageEntities(DataSet data, int pageSize, int pageNumber);
        DataSet GetPageCases(DataSet data, int pageSize, int pageNumber);
        /// <summary>
        /// The colour is derived from the estimated solution date alone. No other task data is
        /// passed.
        /// </summary>
        string GetTaskStateColor(DateTime estimatedSolutionDate);

        /// <summary>
        /// Decides whether the specified column can be added to the list
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        bool CanAddColumn(DataColumn column);

        /// <summary>
        /// Extracts the name of the column
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        string ExtractColumnName(DataColumn column, Guid entityGuid, string extendedProperty);

        /// <summary>
        /// Extracts the name of the column data type
        /// </summary>
        /// <param name="column">Column to extract data type from</param>
        /// <returns></returns>
        EDataType ExtractColumnDataType(DataColumn column);

        /// <summary>
        /// Extract the column xpath
        /// </summary>
        /// <param name="column">Column to extract the xpath from</param>
        /// <returns>Attribute xpath</returns>
        string ExtractColumnXpath(DataColumn column);

        /// <summary>
        /// The case state id is passed as a string, not as an int.
        /// </summary>
        string TaskState(string idCaseState);
        string TranslateXpathForQueryEngine(string xpath);

        /// <summary>
        /// Indicates whether there is matching entity and business key value
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="id">The id</param>
        /// <returns>True or False</returns>
        bool IsBusinessKey(object value, ref long id);

        /// <summary>
        /// Indicates whether the value is Json
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True or False</returns>
        bool IsJson(string value);
        /// <summary>
        /// Same signatures as GetEntity and GetEntityIdFromGuid on IEntityHelper.
        /// </summary>
        object GetEntity(int idEntity);
        int GetEntityIdFromGuid(Guid guidEntity);
        /// <summary>
        /// Returns nothing, so any resolved header is visible to the caller only through changes to
        /// parameterList or the headers array.
        /// </summary>
        void ResolveQueryFormSystemHeader(Guid queryFormGuid, List<ParameterVo> parameterList, CellVo[] headers);
    }

}
