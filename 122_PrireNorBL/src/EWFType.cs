namespace PrireNor.BL
{
    /// <summary>
    /// The kind of client a business object is created for (042's pages: WEBONLY; 072's web
    /// services: WebClient).
    /// </summary>
    public enum EWFType
    {
        WEBONLY,
        WebClient
    }
}
