namespace PrireNor.Web.Services.Rest.SmartInboxHandler
{
    /// <summary>
    /// Sort direction of a smart inbox's default sorting, as its "type" JSON value ("ascending").
    /// </summary>
    public enum SortingType
    {
        ascending
    }
}
