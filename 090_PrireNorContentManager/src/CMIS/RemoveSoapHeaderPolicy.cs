using Microsoft.Web.Services3.Design;

namespace PrireNor.ContentManager.CMIS
{
    /// <summary>
    /// Policy for FileNet: the WS-Security header is not sent, so the store authenticates the call
    /// by its HTTP credentials alone.
    /// </summary>
    public class RemoveSoapHeaderPolicy : PolicyAssertion
    {
    }
}
