using PrireNor.WFES.ProcessEngine;
using Prirenor.Injection;
using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model.Request
{
    using PrireNor.Authentication;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Request Info with the necessary information for loading start form(s)
    /// </summary>
    [Serializable]
    public class LoadStartFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// Id of the Process
        /// </summary>
        private int _idProcess;


        /// <summary>
        /// GUID Task.
        /// </summary>
        private Guid _guidTask;

        /// <summary>
        /// Flag to indicate if request is for start form through action link 
        /// </summary>
        private bool _isActionStartForm;

        /// <summary>
        /// The start case scope id
        /// </summary>
        private int _idStartScope;
        /// <summary>
        /// Stays 0 unless a caller sets it; the builder in this file never does.
        /// </summary>
        private int _idCase;
        private List<string> _additionalXpaths;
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

        /// <summary>
        /// Gets or sets the idTask
        /// </summary>
        public Guid GuidTask
        {
            get
            {
                return _guidTask;
            }

            set
            {
                _guidTask = value;
            }
        }

        /// <summary>
        /// Gets or sets isActionStartForm flag to indicate if request is for start form through action link 
        /// </summary>
        public bool IsActionStartForm
        {
            get
            {
                return _isActionStartForm;
            }

            set
            {
                _isActionStartForm = value;
            }
        }

        /// <summary>
        /// Gets or sets the start case scope id
        /// </summary>
        public int IdStartScope
        {
            get
            {
                return _idStartScope;
            }
            set
            {
                _idStartScope = value;
            }
        }

        /// <summary>
        /// Gets or sets the start case id
        /// </summary>
        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }

        /// <summary>
        /// Gets or sets list the additional xpaths
        /// </summary>
        public List<string> AdditionalXpaths
        {
            get
            {
                return _additionalXpaths;
            }
            set
            {
                _additionalXpaths = value;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadStartFormRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The settings credentials.</param>
        public LoadStartFormRequestInfo(CCredential credential) : base(credential)
        {
        }

        /// <summary>
        /// Gets or sets the Mapping stakeholders.
        /// </summary>
        /// <value>The mapping stakeholders.</value>
        public bool MappingStakeholders { get; set; }
    }

    /// <summary>
    /// Builder to LoadStartFormRequestInfo
    /// </summary>
    internal class LoadStartFormRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadStartFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public LoadStartFormRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Current Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new LoadStartFormRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // Repeats the "h_idform" read from BuildCommon, so the result is the same whichever
            // step runs last.
            var startFormRequestInfo = (LoadStartFormRequestInfo)this.RequestInfo;

            // Get requestedIdForm
            if (_contextValues.ContainsKey("h_idform"))
            {
                this.RequestInfo.IdFormRequested = _contextValues["h_idform"].ToString();
            }

            // GUID process
            if (_contextValues.ContainsKey("h_guidprocess"))
            {
                var guidProcessFrom = _contextValues["h_guidprocess"].ToString();
                startFormRequestInfo.IdProcess = ServiceLocator.GlobalLazyComponentForLegacyCode<IProcessEngineManager>.Service.GetIdWfClass(new Guid(guidProcessFrom));
            }

            // Id process
            if (_contextValues.ContainsKey("h_idprocess"))
            {
                startFormRequestInfo.IdProcess = Convert.ToInt32(_contextValues["h_idprocess"].ToString());
            }

            // A missing key yields false. A present value must parse as "true" or "false",
            // ignoring case, or Convert.ToBoolean throws a FormatException.
            startFormRequestInfo.MappingStakeholders = _contextValues.ContainsKey("h_mappingstakeholders") && Convert.ToBoolean(_contextValues["h_mappingstakeholders"].ToString());
            startFormRequestInfo.IsActionStartForm = _contextValues.ContainsKey("h_isactionstartform") && Convert.ToBoolean(_contextValues["h_isactionstartform"].ToString());
            
        }
    }
}
