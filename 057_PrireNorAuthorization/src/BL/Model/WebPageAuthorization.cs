namespace PrireNor.Authorization.BL.Model
{
    /// <summary>
    /// A web page with its authorization.
    /// </summary>
    public class WebPageAuthorization
    {
        public Prirenor.Metadata.Webpage.WebPage WebPage { get; set; }

        /// <summary>
        /// When Items is null, HasAuthorization lets every user open the page.
        /// </summary>
        public Prirenor.Metadata.Authorization.Authorization Authorization { get; set; }
    }
}
