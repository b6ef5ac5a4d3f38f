
/*
 * Declares a public class in this namespace that has no members or behavior.
 */
namespace PrireNor.Web.Services.Rest.CatalogQLHandler.Util 
{
    public class HandlerVOAssembler
    {
        
    }
}
