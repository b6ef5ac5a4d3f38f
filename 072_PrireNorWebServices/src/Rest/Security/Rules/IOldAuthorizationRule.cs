namespace PrireNor.Web.Services.Rest.Security.Rules
{

    /// <summary>
    /// One authorization check, evaluated against the attribute flags of the current action.
    /// </summary>
    public interface IOldAuthorizationRule
    {
        /// <summary>
        /// Eval a specific rule
        /// </summary>
        bool Eval(IOldAttributeRestActionRule enviromentRule);
    }
}
