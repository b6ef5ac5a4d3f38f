namespace PrireNor.Web.Services.Rest.EntityHandler
{
    /// <summary>
    /// Hyperlink display kinds EntityHandlerFacade leaves out of the keys listing.
    /// </summary>
    public enum BAFormInstanceHyperlinkType
    {
        Banner = 1003
    }
}
