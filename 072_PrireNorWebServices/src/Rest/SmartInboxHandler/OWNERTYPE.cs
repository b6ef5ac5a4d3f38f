namespace PrireNor.Web.Services.Rest.SmartInboxHandler
{
    /// <summary>
    /// Owner of a smart inbox view, as its "ownerType" JSON value: the user's own view or the default one.
    /// </summary>
    public enum OWNERTYPE
    {
        user,
        @default
    }
}
