namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a file deletion
    /// </summary>
    public class DeleteAdhocFileUploadAction : AdhocAttributeAction
    {
        /// <summary>
        /// Identifies the file. It is not written by any JSON override here.
        /// </summary>
        private string _recordId;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteAdhocFileUploadAction() : base()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="instance">Instance id</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="recordId">File id</param>
        public DeleteAdhocFileUploadAction(string instance, string attributeName, string recordId) : base(instance, attributeName, null, null)
        {
            _recordId = recordId;
        }

        /// <summary>
        /// Record id property
        /// </summary>
        public string RecordId
        {
            get
            {
                return this._recordId;
            }
            set
            {
                this._recordId = value;
            }
        }
    }
}
