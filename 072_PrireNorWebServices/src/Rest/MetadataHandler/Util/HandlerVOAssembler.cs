using PrireNor.Web.Services.Rest.MetadataHandler.Model;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Util
{
    /// <summary>
    /// Assembler VO/Request Response Info
    /// </summary>
    public class HandlerVOAssembler
    {
    }
}
