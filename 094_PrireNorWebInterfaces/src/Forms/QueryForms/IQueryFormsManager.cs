using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Forms.OfflineForms;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Interfaces.Forms.QueryForms
{
    /// <summary>
    /// QueryFormManager contract
    /// </summary>
    public interface IQueryFormsManager
    {
        /// <summary>
        /// Searches the specified query form unique.
        /// </summary>
        /// <param name="queryFormGuid">The query form unique.</param>
        /// <param name="numberOfRows">The number of rows.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="entityGuid">The entity unique.</param>
        /// <param name="queryType">Type of the query.</param>
        /// <param name="incluyeAllUsers">if set to <c>true</c> [include all users].</param>
        /// <param name="parameterList">The parameter list.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        QueryFormResponse Search(Guid queryFormGuid, int numberOfRows, int pageNumber, Guid entityGuid, EQueryClass queryType, bool incluyeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults = false, bool showDisabledInstances = false);

        /// <summary>
        /// Searches the specified query form unique.
        /// </summary>
        /// <param name="queryFormGuid">The query form unique.</param>
        /// <param name="numberOfRows">The number of rows.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="entityGuid">The entity unique.</param>
        /// <param name="queryType">Type of the query.</param>
        /// <param name="incluyeAllUsers">if set to <c>true</c> [include all users].</param>
        /// <param name="parameterList">The parameter list.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        QueryFormResponse Search(Guid queryFormGuid, int numberOfRows, int pageNumber, Guid entityGuid, EQueryClass queryType, bool incluyeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults = false, bool includeRecompileOption = false, bool showDisabledInstances = false);

        /// <summary>
        /// Searches the specified entity GUID.
        /// </summary>
        /// <param name="entityGuid">The entity unique.</param>
        /// <param name="queryType">Type of the query.</param>
        /// <param name="includeAllUsers">if set to <c>true</c> [include all users].</param>
        /// <param name="parameterList">The parameter list.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        QueryFormResponse Search(Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential);

        /// <summary>
        /// Takes the same arguments as the unpaged Search overload. It needs a different name
        /// because an overload with identical parameter types would not compile.
        /// </summary>
        QueryFormResponse SearchExcel(Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential);

        /// <summary>
        /// Gets the query result.
        /// </summary>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="entityGuid">The entity unique.</param>
        /// <param name="queryType">Type of the query.</param>
        /// <param name="includeAllUsers">if set to <c>true</c> [include all users].</param>
        /// <param name="parameterList">The parameter list.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        QueryResultsHandler GetQueryResult(int pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults = false);

        /// <summary>
        /// Gets the query result.
        /// </summary>
        /// <param name="entityGuid">The entity unique.</param>
        /// <param name="queryType">Type of the query.</param>
        /// <param name="includeAllUsers">if set to <c>true</c> [include all users].</param>
        /// <param name="parameterList">The parameter list.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        QueryResultsHandler GetQueryResult(Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential);

        /// <summary>
        /// pageSize is nullable here, unlike the other paged overload, and there is no
        /// includeAllUsers parameter. Only onlyLocalResults is optional, so calculateFilters and
        /// showDisabledInstances must always be given.
        /// </summary>
        QueryResultsHandler GetQueryResult(int? pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, List<ParameterVo> parameters, ICredential credential, bool calculateFilters, bool showDisabledInstances, bool onlyLocalResults = false);

        /// <summary>
        /// includeRecompileOption has no default and must be given. onlyForOData is a nullable bool
        /// defaulting to false, so null is a third state separate from false.
        /// </summary>
        QueryResultsHandler SearchCasesWithAvoidPlanAndLiveProcesses(int pageSize, int pageNumber, Guid entityGuid, bool includeAllUsers,
            List<ParameterVo> parameters, ICredential credential, bool includeRecompileOption, bool showDisabledInstances = false, bool? onlyForOData = false);
    }
}
