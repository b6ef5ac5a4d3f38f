namespace PrireNor.PL.Entities.Commons.XPaths
{
    /// <summary>
    /// Step of a SOA simple xpath with scopes.
    /// </summary>
    public interface ISOASimpleXPathWithScopesItem : IXPathItem
    {
    }
}
