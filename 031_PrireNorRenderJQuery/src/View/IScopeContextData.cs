namespace PrireNor.Render.JQuery.View
{
    /// <summary>
    /// Serializable information to restore the scope of a page (case, entity, metadata or start
    /// scope) when the page cache is read back.
    /// </summary>
    public interface IScopeContextData
    {
    }
}
