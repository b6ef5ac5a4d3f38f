/*
 * Pairs a request info and the HTTP context, both handed to the base handler model, with the
 * metadata handler action to perform. The action is given at construction and can be replaced
 * later through the property.
 */
using System.Web;

using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataHandler.Controller;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Model
{
    /// <summary>
    /// This class have the main behavior of the request, response models
    /// </summary>
    public class MetadataHandlerModel : BaseHandlerModel
    {
        #region Attributes

        /// <summary>
        /// The action
        /// </summary>
        private MetadataHandlerActions _action;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <remarks>Do not delete the documentation tags, like Remarks, Params, etc., these are used to create a technical documentation.</remarks>
        public MetadataHandlerActions Action
        {
            get
            {
                return _action;
            }
            set
            {
                // Reassigning changes which action the model reports from then on.
                _action = value;
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataHandlerModel"/> class.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        /// <param name="context">The context.</param>
        /// <param name="action">The action.</param>
        public MetadataHandlerModel(BaseRequestInfo requestInfo, HttpContext context, MetadataHandlerActions action)
            : base(requestInfo, context)
        {
            // Stored after the base constructor has run, so base construction never sees the
            // action.
            _action = action;
        }
        #endregion
    }
}
