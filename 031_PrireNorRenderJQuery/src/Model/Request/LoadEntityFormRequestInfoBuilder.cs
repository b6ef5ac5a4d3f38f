using System;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Request Info with the necessary information for loading entity forms
    /// </summary>
    [Serializable]
    public class LoadEntityFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// private variable for idEntity
        /// </summary>
        private Guid _guidEntity;
        #region Public Properties

        /// <summary>
        /// Gets or sets the GUID entity.
        /// </summary>
        /// <value>
        /// The GUID entity.
        /// </value>
        public Guid GuidEntity
        {
            get
            {
                return _guidEntity;
            }

            set
            {
                _guidEntity = value;
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadEntityFormRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public LoadEntityFormRequestInfo(CCredential credential) : base(credential)
        {

        }
    }

    /// <summary>
    /// Builder to LoadEntityFormRequestInfo
    /// </summary>
    internal class LoadEntityFormRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadEntityFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public LoadEntityFormRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Current Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new LoadEntityFormRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            var loadTemplateRequestInfo = (LoadEntityFormRequestInfo)this.RequestInfo;

            // GUID Entity
            if (_contextValues.ContainsKey("h_guidEntity"))
            {
                // A malformed guid makes Guid.Parse throw and stops the build. A missing key
                // leaves the guid empty.
                loadTemplateRequestInfo.GuidEntity = Guid.Parse(_contextValues["h_guidEntity"].ToString());
            }

            // Get requestedIdForm
            if (_contextValues.ContainsKey("h_guidform"))
            {
                this.RequestInfo.IdFormRequested = _contextValues["h_guidform"].ToString();
            }
        }
    }

    /// <summary>
    /// Request Info with the necessary information for loading off-line forms
    /// </summary>
    [Serializable]
    public class LoadOfflineFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// Id of the Process
        /// </summary>
        private int _idProcess;

        #region Public Properties

        /// <summary>
        /// Gets or sets the id of the process
        /// </summary>
        public int IdProcess
        {
            get
            {
                return _idProcess;
            }

            set
            {
                _idProcess = value;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadOfflineFormRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The settings credentials.</param>
        public LoadOfflineFormRequestInfo(CCredential credential) : base(credential)
        {
        }
    }

    /// <summary>
    /// Builder to LoadOfflineFormRequestInfo
    /// </summary>
    internal class LoadOfflineFormRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadOfflineFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public LoadOfflineFormRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">User Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new LoadOfflineFormRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // Need to store information
            var loadStartFormRequestInfo = (LoadOfflineFormRequestInfo)this.RequestInfo;

            // Get requestedIdForm
            if (_contextValues.ContainsKey("h_idform"))
            {
                this.RequestInfo.IdFormRequested = _contextValues["h_idform"].ToString();
            }

            // Get Id process
            if (_contextValues.ContainsKey("h_idprocess"))
            {
                // A missing "h_idprocess" leaves IdProcess at 0; a non-numeric value throws a
                // FormatException.
                loadStartFormRequestInfo.IdProcess = Convert.ToInt32(_contextValues["h_idprocess"].ToString());
            }
        }
    }
}
