/*
 * Holds what a query-handler call needs beyond what BaseRequestInfo keeps: the query definition
 * given at construction, plus paging, ordering, analysis and event settings that callers assign
 * afterwards. Each property reads and writes its own field directly, with no lazy creation,
 * validation or link between members.
 */
using System;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.QueryHandler.Controller;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.QueryHandler.Model.Request
{
    public class QueryHandlerRequestInfo : BaseRequestInfo
    {
        #region Fields

        private QueryDefinition _queryDefinition;
        /// <summary>
        /// Defaults to 0, and nothing here checks it against PaginationInfo.
        /// </summary>
        private int requestedPage;
        /// <summary>
        /// Stays null unless a caller sets it, so code reading AnalisysCasesRequestInfo must handle
        /// null.
        /// </summary>
        private AnalisysCasesRequestInfo _analisysCasesRequestInfo;
        private PaginationInfo _pagInfo;
        private bool _eventAsTasks;
        private String _orderField;
        /// <summary>
        /// OrderField, Order and OrderType are set independently, and nothing here keeps the string
        /// Order and the int OrderType consistent.
        /// </summary>
        private int _orderType;
        private String _order;


        #endregion

        #region Properties

        /// <summary>
        /// Only queryDefinition is stored here. Context, credential and locale go to the base
        /// constructor, and all other members keep their defaults (null, 0 or false) until
        /// assigned.
        /// </summary>
        public QueryHandlerRequestInfo(HttpContext context, CCredential credential,
            System.Globalization.CultureInfo i18nLocale, QueryHandlerActions action, QueryDefinition queryDefinition)
            : base(context, credential, i18nLocale)
        {
            _queryDefinition = queryDefinition;
        }


        public QueryDefinition QueryDefinition
        {
            get
            {
                return _queryDefinition;
            }
            set
            {
                _queryDefinition = value;
            }
        }

        public int RequestedPage
        {
            get
            {
                return requestedPage;
            }
            set
            {
                requestedPage = value;
            }
        }

        public AnalisysCasesRequestInfo AnalisysCasesRequestInfo
        {
            get
            {
                return _analisysCasesRequestInfo;
            }
            set
            {
                _analisysCasesRequestInfo = value;
            }
        }
        
        public PaginationInfo PaginationInfo
        {
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        public string OrderField {
            get { return _orderField; }
            set { _orderField = value; }
        }

        public string Order {
            get { return _order; }
            set { _order = value; }
        }

        public int OrderType {
            get { return _orderType; }
            set { _orderType = value; }
        }

        public bool EventAsTasks
        {
            get { return _eventAsTasks; }
            set { _eventAsTasks = value; }
        }
        #endregion
    }
}
