namespace PrireNor.WFES.Query
{
    using Prirenor.BusinessEntities.Forms;

    /// <summary>
    /// Render constants CQueryParam compares an attribute's display type with.
    /// The render kind of a "client identifier" (a column whose value is late-bound) is not in the tree:
    /// no RenderType member has that meaning and 049/031/042 name no such value. Until it is known the
    /// constant stays apart from every RenderType member, so SetLateBindingFromPath leaves LateBinding false.
    /// </summary>
    internal static class CRender
    {
        internal const RenderType DisplayTypeClientIdentifier = (RenderType)(-1);
    }
}
