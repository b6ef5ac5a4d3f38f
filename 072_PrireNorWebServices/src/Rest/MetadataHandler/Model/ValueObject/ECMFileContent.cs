/*
 * Bundles file content with the Content-Disposition method and the file name to present with it.
 * The facade's ViewFile fills it through the three-argument constructor, passing a method already
 * limited to inline or attachment; the parameterless constructor leaves all three null.
 */
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject
{
    /// <summary>
    /// This class handle the information regarding to FileContent 
    /// </summary>
    public class ECMFileContent
    {
        #region Attributes

        /// <summary>
        /// The information about the fileContent
        /// </summary>
        private CFileContent _fileContent;

        /// <summary>
        /// Content Disposition Method
        /// </summary>
        private string _contentDispositionMethod;

        /// <summary>
        /// File name.
        /// </summary>
        private string _fileName;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the fileContent.
        /// </summary>
        public CFileContent FileContent
        {
            get
            {
                return _fileContent;
            }
            set
            {
                _fileContent = value;
            }
        }

        /// <summary>
        /// Gets or sets the contentDisposition.
        /// </summary>
        public string ContentDispositionMethod
        {
            get
            {
                // Expected to be inline or attachment; the setter does not check, so a value
                // assigned directly is kept as given.
                return _contentDispositionMethod;
            }
            set
            {
                _contentDispositionMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get
            {
                // Comes from the request's file name, not from the stored content.
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        #endregion

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMFileContent"/> class.
        /// </summary>
        public ECMFileContent()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMFileContent"/> class.
        /// </summary>
        /// <param name="fileContent">File content.</param>
        /// <param name="contentDispositionMethod">Content disposition.</param>
        /// <param name="fileName">File name.</param>
        public ECMFileContent(CFileContent fileContent, string contentDispositionMethod,string fileName)
        {
            // Goes through the property setters, which store the values without checks.
            this.FileContent = fileContent;
            this.ContentDispositionMethod = contentDispositionMethod;
            this.FileName = fileName;
        }
        #endregion
    }
}
