using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Builder for property fetchs
    /// </summary>
    public class PropertyRequestInfoBuilder : RequestInfoBuilder
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        public PropertyRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action)
        {}

        /// <summary>
        /// Creates the request info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        protected override void CreateRequestInfo(Authentication.CCredential credential)
        {
            // The builder casts RequestInfo to PropertyRequestInfo, so the created type must
            // match.
            RequestInfo = new PropertyRequestInfo(credential);
        }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            PropertyRequestInfo rrInfo = (PropertyRequestInfo)RequestInfo;
            // Throws if "h_propertyName" is missing, and the cast fails unless the stored value is
            // a ControlProperty.
            rrInfo.ControlProperty = (Controls.ControlProperty)_contextValues["h_propertyName"];
            // Both keys are required; a missing "containerxpath" throws KeyNotFoundException.
            rrInfo.ContainerXpath = (string)_contextValues["containerxpath"];
        }
    }
}
