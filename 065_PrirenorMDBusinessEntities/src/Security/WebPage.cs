namespace Prirenor.MD.BusinessEntities.Security
{
    using System;
    using Prirenor.Catalog;

    /// <summary>
    /// Metadata web page
    /// </summary>
    public class WebPage : MetadataObject
    {
        /// <summary>
        /// Gets or sets the authorization page type
        /// </summary>
        public AuthorizationPages WebPageType { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // Web pages are reported as Objects.WebPage.
            get { return Objects.WebPage; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebPage"/> class
        /// </summary>
        public WebPage() : base(System.Guid.Empty, string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebPage"/> class
        /// </summary>
        /// <param name="guid">The web page identifier.</param>
        /// <param name="webPageType">Type of the web page.</param>
        public WebPage(Guid guid, AuthorizationPages webPageType)
            : base(guid, webPageType.ToString()) {

            // The name is taken from the page type's enum text, so two pages of the same type
            // share a name and differ only by Guid.
            this.WebPageType = webPageType;
        }
    }
}
