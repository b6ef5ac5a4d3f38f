/*
 * Holds the identifiers a client sends to locate an ECM file and its metadata: file upload id,
 * work item, scope, attribute, form, xpath and context, current action, names, job id and a
 * summary-form flag. The facade both reads and writes this object: its request check replaces
 * IdScope, and IdWorkitem when one is found, with values from the page cache, so values the client
 * sends for those two are overwritten before use.
 */
namespace PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject
{
    public class ECMMetadataRequestInfo
    {
        #region Attributes

        /// <summary>
        /// Id of the file
        /// </summary>

        private long _idFileUpload;

        /// <summary>
        /// The id workitem.
        /// </summary>
        private long _idWorkItem;

        /// <summary>
        /// Path where the metadata is saved
        /// </summary>

        private string _xPath;

        /// <summary>
        /// attribute used to trigger the metadata service
        /// </summary>
        private int _idAttrib;

        /// <summary>
        /// id Scope
        /// </summary>                                           
        private long _idScope;

        /// <summary>
        /// Id of the form
        /// </summary>
        private int _idRender;

        /// <summary>
        /// Xpath Context where the attribute lives
        /// </summary>
        private string _xpathContext;

        /// <summary>
        /// Current action of the attribute
        /// </summary>
        private int _currentAction;

        /// <summary>
        /// File name
        /// </summary>
        private string _fileName;

        /// <summary>
        /// The RenderName.
        /// </summary>
        private string _renderName;

        /// <summary>
        /// The IdJob.
        /// </summary>
        private long _idJob;

        /// <summary>
        /// Id summary form request information
        /// </summary>
        private bool _isSummaryForm;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id file upload.
        /// </summary>
        /// <value>The id file upload.</value>
        public long IdFileUpload
        {
            get
            {
                // -1 means no file: the facade turns it into a null id, and only values above zero
                // are looked up among a scope's files.
                return _idFileUpload;
            }
            set
            {
                _idFileUpload = value;
            }
        }

        /// <summary>
        /// Gets or sets the id workitem.
        /// </summary>
        /// <value>The id workitem.</value>
        public long IdWorkitem
        {
            get
            {
                // Overwritten by the facade from the previous page cache; on summary forms the
                // client's value is kept when none is found there.
                return _idWorkItem;
            }
            set
            {
                _idWorkItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the path where the metadata is saved.
        /// </summary>
        /// <value>The path where the metadata is saved.</value>
        public string XPath
        {
            get
            {
                // Relative to XpathContext; the facade joins the two with ConcatXPath to get the
                // full path used for file lookup and as cache key.
                return _xPath;
            }
            set
            {
                _xPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the id attribute.
        /// </summary>
        /// <value>The id attributte.</value>
        public int IdAttrib
        {
            get
            {
                return _idAttrib;
            }
            set
            {
                _idAttrib = value;
            }
        }

        /// <summary>
        /// Gets or sets the id scope.
        /// </summary>
        /// <value>The id scope.</value>
        public long IdScope
        {
            get
            {
                // Always replaced by the facade's request check: from the work item's scope on
                // normal forms, from the page cache's current scope on summary forms.
                return _idScope;
            }
            set
            {
                _idScope = value;
            }
        }

        /// <summary>
        /// Gets or sets the id render.
        /// </summary>
        /// <value>The id form.</value>
        public int IdRender
        {
            get
            {
                return _idRender;
            }
            set
            {
                _idRender = value;
            }
        }

        /// <summary>
        /// Gets or sets the xpath context.
        /// </summary>
        /// <value>The xpath context.</value>
        public string XpathContext
        {
            get
            {
                return _xpathContext;
            }
            set
            {
                _xpathContext = value;
            }
        }

        /// <summary>
        /// Gets or sets the current action.
        /// </summary>
        /// <value>The current action.</value>
        public int CurrentAction
        {
            get
            {
                // Turned into an ECMOperations value by parsing its decimal text, e.g. 2 becomes
                // (ECMOperations)2.
                return _currentAction;
            }
            set
            {
                _currentAction = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the RenderName
        /// </summary>
        public string RenderName
        {
            get
            {
                return _renderName;
            }
            set
            {
                _renderName = value;
            }
        }

        /// <summary>
        /// Gets or set the IdJob
        /// </summary>
        public long IdJob
        {
            get
            {
                // Read only when retrying a pending scheduled job.
                return _idJob;
            }
            set
            {
                _idJob = value;
            }
        }

        /// <summary>
        /// Gets  or sets the IsSummaryForm
        /// </summary>
        public bool IsSummaryForm
        {
            get
            {
                // Chooses how the facade finds work item and scope: false requires a work item in
                // the previous page cache, true makes it optional.
                return _isSummaryForm;
            }

            set
            {
                _isSummaryForm = value;
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMMetadataRequestInfo"/> class.
        /// </summary>
        public ECMMetadataRequestInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMMetadataRequestInfo"/> class.
        /// </summary>
        /// <param name="idFileUpload">The id file upload.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <param name="xPath">The x path.</param>
        /// <param name="idAttrib">The id attrib.</param>
        /// <param name="idScope">The id scope.</param>
        /// <param name="idRender">The id render.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="currentAction">The current action.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="renderName">The Render name.</param>
        public ECMMetadataRequestInfo(int idFileUpload, long idWorkitem, string xPath, int idAttrib, long idScope, int idRender, string xpathContext, int currentAction, string fileName, string renderName)
        {
            // idFileUpload arrives as int and is widened to the long property; IdJob and
            // IsSummaryForm are not among the arguments and keep their defaults, 0 and false.
            this.IdFileUpload = idFileUpload;
            this.IdWorkitem = idWorkitem;
            this.XPath = xPath;
            this.IdAttrib = idAttrib;
            this.IdScope = idScope;
            this.IdRender = idRender;
            this.XpathContext = xpathContext;
            this.CurrentAction = currentAction;
            this.FileName = fileName;
            this.RenderName = renderName;
        }

        #endregion
    }
}
