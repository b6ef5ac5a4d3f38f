/*
 * Carries a list of QueryObject values as a response payload behind IResponseInfo; the list is
 * exposed through a plain get/set property with no copying and no null check.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.Web.Services.Rest.Base;
namespace PrireNor.Web.Services.Rest.QueryHandler.Model.Response
{
    /// <summary>
    /// Response class for Query forms
    /// </summary>
    public class QueryFormsResponseInfo : IResponseInfo
    {
        #region Properties
        /// <summary>
        /// QueryObject
        /// </summary>
        private List<QueryObject> _queryObject;
        public List<QueryObject> QueryObject
        {
            get { return _queryObject; }
            set { _queryObject = value; }
        }

        #endregion


    }
}
