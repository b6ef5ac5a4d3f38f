using System.Collections.Generic;
using PrireNor.Render.Controls;
using PrireNor.Render.Model;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Shared state for one render pass: the request, the response, and the xpath table used to
    /// resolve rule expressions.
    /// </summary>
    public abstract class RenderContext
    {
        #region Properties

        /// <summary>
        /// Gets or sets the response.
        /// </summary>
        /// <value>The response.</value>
        public ResponseInfo Response { get; set; }

        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        /// <value>The request.</value>
        public RequestInfo Request { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public Model Model { get; set; }

        /// <summary>
        /// Filled before rendering, with the same xpath as key and value. Rule expressions are
        /// resolved against this table.
        /// </summary>
        private Dictionary<string, string> _htRenderXpaths = new Dictionary<string, string>();
        /// <summary>
        /// Gets or sets the ht render xpaths.
        /// </summary>
        /// <value>The ht render xpaths.</value>
        public Dictionary<string, string> HtRenderXpaths
        {
            get { return this._htRenderXpaths; }
            set { this._htRenderXpaths = value; }
        }
        #endregion
    }
}
