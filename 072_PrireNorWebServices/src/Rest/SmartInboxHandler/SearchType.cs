namespace PrireNor.Web.Services.Rest.SmartInboxHandler
{
    /// <summary>
    /// Filter operators of a smart inbox column, as its "operator" JSON value ("in", "between"; "not-in" is compared as text).
    /// </summary>
    public enum SearchType
    {
        @in,
        between
    }
}
