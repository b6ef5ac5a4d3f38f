using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using System;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Request Info with the necessary information for refreshing a control
    /// </summary>
    [Serializable]
    internal class RefreshControlRequestInfo : RequestInfo
    {
        /// <summary>
        /// The id process
        /// </summary>
        private int _idProcess;

        /// <summary>
        /// Stores the Instance of Guid tasks
        /// </summary>
        private Guid _guidTask;

        /// <summary>
        /// Control to refresh
        /// </summary>
        private Controls.RenderControl _control;

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>
        /// The control.
        /// </value>
        public Controls.RenderControl Control
        {
            get
            {
                return _control;
            }

            set
            {
                _control = value;
            }
        }

        /// <summary>
        /// Xpath to identify the container where the control should be refreshed
        /// </summary>
        private string containerXpath;
        /// <summary>
        /// Gets or sets the container xpath.
        /// </summary>
        /// <value>
        /// The container xpath.
        /// </value>
        public string ContainerXpath
        {
            get
            {
                return containerXpath;
            }

            set
            {
                containerXpath = value;
            }
        }

        /// <summary>
        /// Gets or sets the id process.
        /// </summary>
        /// <value>
        /// The id process.
        /// </value>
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
        /// Stores the GUID_TASK
        /// </summary>
        /// <value>
        /// The unique identifier task.
        /// </value>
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
        /// Initializes a new instance of the <see cref="RefreshControlRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public RefreshControlRequestInfo(CCredential credential) : base(credential)
        {
        }
    }

    /// <summary>
    /// Builder to RefreshControlRequestInfo
    /// </summary>
    public class RefreshControlRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshControlRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public RefreshControlRequestInfoBuilder(ContextType type, Actions action)
            : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">The credential</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new RefreshControlRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // Need to store information
            var refreshControlRequestInfo = (RefreshControlRequestInfo)this.RequestInfo;
            // Both keys must be present or the indexer throws. Build later fills IdProcess on
            // REFRESH when the previous scope is a start scope.
            refreshControlRequestInfo.Control = (Controls.RenderControl)_contextValues["h_renderControl"];
            // A non-string value under "containerxpath" makes this direct cast throw
            // InvalidCastException; a null value passes through as null.
            refreshControlRequestInfo.ContainerXpath = (string)_contextValues["containerxpath"];
        }
    }

    /// <summary>
    /// Request Info with the necessary information for refreshing a control
    /// </summary>
    [Serializable]
    public class RefreshGridRequestInfo : RequestInfo
    {
        /// <summary>
        /// Grid Xpath
        /// </summary>
        private string _gridXpath;

        /// <summary>
        /// Grid data property
        /// </summary>
        private ControlProperty _gridDataProperty;

        /// <summary>
        /// Description xpath for column
        /// </summary>
        private string _columnXpath;

        /// <summary>
        /// container Xpath for column
        /// </summary>
        private string _containerxpath;

        /// <summary>
        /// Editable Property
        /// </summary>
        private string _editableProperty;

        /// <summary>
        /// Visible Property
        /// </summary>
        private string _visibleProperty;

        /// <summary>
        /// Gets or sets the grid xpath.
        /// </summary>
        /// <value>
        /// The grid xpath.
        /// </value>
        public string GridXpath
        {
            get
            {
                return _gridXpath;
            }

            set
            {
                _gridXpath = value;
            }
        }

        /// <summary>
        /// Gets or sets the grid datae property.
        /// </summary>
        /// <value>
        /// The grid data property.
        /// </value>
        public ControlProperty GridDataProperty
        {
            get
            {
                return _gridDataProperty;
            }

            set
            {
                _gridDataProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets the column xpath.
        /// </summary>
        /// <value>
        /// The column xpath.
        /// </value>
        public string ColumnXpath
        {
            get
            {
                return _columnXpath;
            }

            set
            {
                _columnXpath = value;
            }
        }

        /// <summary>
        /// Gets or sets the containerxpath.
        /// </summary>
        /// <value>
        /// The containerxpath.
        /// </value>
        public string Containerxpath
        {
            get
            {
                return _containerxpath;
            }

            set
            {
                _containerxpath = value;
            }
        }

        /// <summary>
        /// Gets or sets the editable property.
        /// </summary>
        /// <value>
        /// The editable property.
        /// </value>
        public string EditableProperty
        {
            get
            {
                return _editableProperty;
            }

            set
            {
                _editableProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets the visible property.
        /// </summary>
        /// <value>
        /// The visible property.
        /// </value>
        public string VisibleProperty
        {
            get
            {
                return _visibleProperty;
            }

            set
            {
                _visibleProperty = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshGridRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public RefreshGridRequestInfo(CCredential credential) : base(credential)
        {
        }
    }

    /// <summary>
    /// Builder to RefreshGridRequestInfo
    /// </summary>
    public class RefreshGridRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshGridRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public RefreshGridRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Current credential user</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new RefreshGridRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // Need to store information
            var refreshGridRequestInfo = (RefreshGridRequestInfo)this.RequestInfo;
            // Every key here must be present or the indexer throws KeyNotFoundException. A value
            // of the wrong type becomes null through "as" instead of failing.
            refreshGridRequestInfo.ColumnXpath = _contextValues["columnXpath"] as string;
            refreshGridRequestInfo.Containerxpath = _contextValues["containerxpath"] as string;
            refreshGridRequestInfo.GridDataProperty = _contextValues["propertyData"] as ControlProperty;
            refreshGridRequestInfo.GridXpath = _contextValues["gridXpath"] as string;
            refreshGridRequestInfo.EditableProperty = _contextValues["editableProperty"] as string;
            refreshGridRequestInfo.VisibleProperty = _contextValues["visibleProperty"] as string;
        }
    }
}
