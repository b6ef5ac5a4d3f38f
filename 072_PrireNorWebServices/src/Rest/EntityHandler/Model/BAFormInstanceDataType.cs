namespace PrireNor.Web.Services.Rest.EntityHandler
{
    /// <summary>
    /// Data display kinds EntityHandlerFacade leaves out of the keys listing.
    /// </summary>
    public enum BAFormInstanceDataType
    {
        CheckBox = 1004
    }
}
