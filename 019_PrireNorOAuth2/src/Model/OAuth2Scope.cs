namespace PrireNor.OAuth2.Model
{
    /// <summary>
    /// Represents all the posible scopes that can be used for the app or token
    /// </summary>
    public enum OAuth2Scope
    {
        /// <summary>
        /// None comes first, so it is 0 and the default of any unset OAuth2Scope.
        /// </summary>
        None,
        Login,
        Api,
        OpenId,
        UserSync,
        ODataQuery,
        RPA,
        ODataRules,
        ErrorLogs
    }
}
