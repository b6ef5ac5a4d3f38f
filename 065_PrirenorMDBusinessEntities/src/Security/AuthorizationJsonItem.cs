namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// One item of an authorization configuration, as sent in JSON.
    /// </summary>
    public class AuthorizationJsonItem
    {
    }
}
