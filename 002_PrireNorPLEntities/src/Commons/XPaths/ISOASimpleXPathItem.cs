namespace PrireNor.PL.Entities.Commons.XPaths
{
    /// <summary>
    /// Step of a SOA simple xpath.
    /// </summary>
    public interface ISOASimpleXPathItem : IXPathItem
    {
    }
}
