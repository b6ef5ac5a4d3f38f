using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    using PrireNor.Authentication;
    using Prirenor.BusinessEntities.Forms;

    /// <summary>
    /// Request Info with the necessary information for load a Query form
    /// </summary>
    [Serializable]
    public class QueryFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// Id of the Query Form
        /// </summary>
        private int _idQueryForm;

        /// <summary>
        /// The Query Form
        /// </summary>
        private StoredQueryForm _StoredQueryForm;

        #region Public Properties

        /// <summary>
        /// Gets or sets the id of the Query Form
        /// </summary>
        public int IdQueryForm
        {
            get
            {
                return _idQueryForm;
            }

            set
            {
                _idQueryForm = value;
            }
        }

        /// <summary>
        /// Gets or sets the Query Form
        /// </summary>
        public StoredQueryForm StoredQueryForm
        {
            get
            {
                return _StoredQueryForm;
            }

            set
            {
                _StoredQueryForm = value;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFormRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The settings credentials.</param>
        public QueryFormRequestInfo(CCredential credential) : base(credential)
        {
        }
    }

    /// <summary>
    /// Builder to QueryFormRequestInfo
    /// </summary>
    internal class QueryFormRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public QueryFormRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">User Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new QueryFormRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            var QueryFormRequestInfo = (QueryFormRequestInfo)this.RequestInfo;
            // -1 stays when "h_idqueryform" is absent. A non-numeric value throws a
            // FormatException from Convert.ToInt32.
            QueryFormRequestInfo.IdQueryForm = -1;

            // Get requestedIdForm
            if (_contextValues.ContainsKey("h_idform"))
            {
                QueryFormRequestInfo.IdFormRequested = _contextValues["h_idform"].ToString();
            }

            // Get Id form
            if (_contextValues.ContainsKey("h_idqueryform"))
            {
                QueryFormRequestInfo.IdQueryForm = Convert.ToInt32(_contextValues["h_idqueryform"].ToString());
            }
        }
    }
}
