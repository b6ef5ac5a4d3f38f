using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    using Prirenor.Metadata.Forms;
    using PrireNor.Authentication;

    /// <summary>
    /// Request Info with the necessary information for loading templates
    /// </summary>
    [Serializable]
    public class LoadTemplateRequestInfo : RequestInfo
    {
        /// <summary>
        /// private variable for idEntity
        /// </summary>
        private Guid _guidEntity;

        /// <summary>
        /// private variable for deviceType
        /// </summary>
        private EDeviceType _deviceType;
        #region Public Properties
        /// <summary>
        /// Gets or sets the id entity.
        /// </summary>
        /// <value>
        /// The id entity.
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

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        /// <value>
        /// The device type.
        /// </value>
        public EDeviceType DeviceType
        {
            get
            {
                return _deviceType;
            }

            set
            {
                _deviceType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is process data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is process data; otherwise, <c>false</c>.
        /// </value>
        public bool IsProcessData { get; set; }

        /// <summary>
        /// Gets or sets the type of the template.
        /// </summary>
        /// <value>
        /// The type of the template.
        /// </value>
        public TemplateType TemplateType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show in processes].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show in processes]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInProcesses { get; set; }

        /// <summary>
        /// Gets or sets the template unique identifier, if this is empty is ignored in serch process
        /// </summary>
        /// <value>
        /// The template unique identifier.
        /// </value>
        public Guid TemplateGuid{ get; set; }
        #endregion Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadTemplateRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public LoadTemplateRequestInfo(CCredential credential) : base(credential)
        {

        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default template.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is default template; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultTemplate { get; set; }
    }

    /// <summary>
    /// Builder to LoadTemplateRequestInfo
    /// </summary>
    internal class LoadTemplateRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadTemplateRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public LoadTemplateRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Current Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new LoadTemplateRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            var loadTemplateRequestInfo = (LoadTemplateRequestInfo)this.RequestInfo;

            // GUID Entity
            if (_contextValues.ContainsKey("h_guidEntity"))
            {
                // Guid.Parse throws a FormatException on a malformed value, which aborts the whole
                // build.
                loadTemplateRequestInfo.GuidEntity = Guid.Parse(_contextValues["h_guidEntity"].ToString());
            }

            // Get requestedIdForm
            if (_contextValues.ContainsKey("h_guidform"))
            {
                this.RequestInfo.IdFormRequested = _contextValues["h_guidform"].ToString();
            }

            // device type form 
            if (_contextValues.ContainsKey("h_devicetype"))
            {
                EDeviceType deviceType;
                // An unknown device type name falls back to Canvas rather than failing; parsing
                // ignores case. A numeric string parses even when it matches no named value.
                if (!Enum.TryParse(_contextValues["h_devicetype"].ToString(), true, out deviceType))
                {
                    deviceType = EDeviceType.Canvas;
                }

                loadTemplateRequestInfo.DeviceType = deviceType;
            }

            // is process data
            if (_contextValues.ContainsKey("h_isprocessdata")
                && _contextValues["h_isprocessdata"] != null
                && !string.IsNullOrWhiteSpace(_contextValues["h_isprocessdata"].ToString()))
            {
                loadTemplateRequestInfo.IsProcessData = Convert.ToBoolean(_contextValues["h_isprocessdata"]);
            }

            // template type
            if (_contextValues.ContainsKey("h_templatetype"))
            {
                TemplateType templateType;
                // An unknown template type name falls back to TemplateType.Unknown.
                if (!Enum.TryParse(_contextValues["h_templatetype"].ToString(), true, out templateType))
                {
                    templateType = TemplateType.Unknown;
                }

                loadTemplateRequestInfo.TemplateType = templateType;
            }

            // show in processes
            if (_contextValues.ContainsKey("h_showinprocesses")
                && _contextValues["h_showinprocesses"] != null
                && !string.IsNullOrWhiteSpace(_contextValues["h_showinprocesses"].ToString()))
            {
                loadTemplateRequestInfo.ShowInProcesses = Convert.ToBoolean(_contextValues["h_showinprocesses"]);
            }

            // template guid
            if (_contextValues.ContainsKey("h_templateguid"))
            {
                loadTemplateRequestInfo.TemplateGuid = Guid.Parse(_contextValues["h_templateguid"].ToString());
            }

            if (_contextValues.ContainsKey("h_isdefaulttemplate"))
            {
                loadTemplateRequestInfo.IsDefaultTemplate = Convert.ToBoolean(_contextValues["h_isdefaulttemplate"].ToString());
            }
 
                // This always overwrites the "h_guidform" value read above, so for templates the
                // requested form id ends up as the all-zero guid string.
                this.RequestInfo.IdFormRequested = Guid.Empty.ToString();


        }
    }
}
