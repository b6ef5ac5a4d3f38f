namespace PrireNor.Render.JQuery.Model
{
    /// <summary>
    /// State a page cache manager keeps on the render engine between the calls of one request
    /// (the global-cache manager keeps the global cache, page and server ids in it).
    /// </summary>
    public interface IPageCacheContext
    {
    }
}
