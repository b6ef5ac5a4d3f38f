using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    /// <summary>
    /// QueryHandler actions
    /// </summary>
    public enum QueryHandlerActions
    {
        /// <summary>
        /// Search entity for render
        /// </summary>
        [NamedValue("searchEntityForRender")]
        SEARCHENTITYFORRENDER,

        /// <summary>
        /// Query cases
        /// </summary>
        [NamedValue("queryCases")]
        QUERYCASES,

        /// <summary>
        /// Query entitites
        /// </summary>
        [NamedValue("queryEntities")]
        QUERYENTITIES,

        /// <summary>
        /// Search cases
        /// </summary>
        [NamedValue("searchCases")]
        SEARCHCASES,

        /// <summary>
        /// The GE tt CASE HEADERS
        /// </summary>
        [NamedValue("getCasesHeaders")]
        GETCASESHEADERS,

        /// <summary>
        /// The GE tt INTERNAL DATA
        /// </summary>
        [NamedValue("getInternalData")]
        GETINTERNALDATA,
      
        /// <summary>
        /// The GE tt S UGGEST VALUES
        /// </summary>
        [NamedValue("getSuggestValues")]
        GETSUGGESTVALUES,

        /// <summary>
        /// The GE tt ANALISYS CASES
        /// </summary>
        [NamedValue("getAnalisysCases")]
        getAnalisysCases,

        /// <summary>
        /// The GE tt CASES
        /// </summary>
        [NamedValue("getCases")]
        getCases,

        /// <summary>
        /// The GE TT CUSTOMIZED COLUMNS HEADERS
        /// </summary>
        [NamedValue("getCustomizedColumnsHeaders")]
        getCustomizedColumnsHeaders
    }
}
