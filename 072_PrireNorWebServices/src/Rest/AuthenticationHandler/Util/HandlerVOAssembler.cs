/*
 * Declares a public class that has no members, state or behavior.
 */
namespace PrireNor.Web.Services.Rest.AuthenticationHandler.Util 
{
    public class HandlerVOAssembler
    {
        
    }
}
