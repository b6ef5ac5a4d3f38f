namespace PrireNor.Render.JQuery.Services
{
    /// <summary>
    /// Tags of the form metadata the specific form queries filter on (the name is the tag).
    /// </summary>
    public enum TagsValue
    {
        SupportOffline
    }
}
