namespace PrireNor.PL.Entities.Commons.XPaths
{
    /// <summary>
    /// Step of a simple xpath (entity attribute or fact).
    /// </summary>
    public interface ISimpleXPathItem : IXPathItem
    {
    }
}
