namespace PrireNor.Web.Services.Rest.SmartInboxHandler
{
    /// <summary>
    /// Kind of a smart inbox custom column, as its "type" JSON value (columns of entity type filter by entity values).
    /// </summary>
    public enum ECustomColumnTypes
    {
        entity
    }
}
