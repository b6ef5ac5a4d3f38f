/*
 * Names an OAuth2 flow; OAuth2GrantOptions.ActiveFlow matches Name ignoring case.
 */
namespace PrireNor.Defs.Authentication.OAuth2
{
    public class OAuth2FlowOptions
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public IOAuth2Properties Properties { get; set; }
    }
}
