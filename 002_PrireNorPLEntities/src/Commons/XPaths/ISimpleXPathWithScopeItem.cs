namespace PrireNor.PL.Entities.Commons.XPaths
{
    /// <summary>
    /// Step of a simple xpath with scopes (entity attribute, fact or scope attribute).
    /// </summary>
    public interface ISimpleXPathWithScopeItem : IXPathItem
    {
    }
}
