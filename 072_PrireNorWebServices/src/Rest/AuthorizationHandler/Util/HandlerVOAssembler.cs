namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Util
{
    /// <summary>
    /// Handler value object assembler
    /// </summary>
    public class HandlerVOAssembler
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public HandlerVOAssembler()
        {
            //Empty Constructor
        }
    }
}
