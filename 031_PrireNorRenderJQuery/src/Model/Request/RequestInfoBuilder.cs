using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Base for builders that fill only subclass fields; its own BuildRequestInfo leaves the
    /// request unchanged.
    /// </summary>
    public class RequestInfoBuilder : AbstractRequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestInfoBuilder"/> class.
        /// </summary>
        public RequestInfoBuilder(ContextType type, Actions action) :
            base(type, action) { }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
        }
    }
}
