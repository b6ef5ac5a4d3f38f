using PrireNor.Render.Controls;
using PrireNor.Render.Model;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Renders a page or a single control with the control factory for the render type chosen at
    /// construction.
    /// </summary>
    public class RenderEngine
    {
        #region Fields
        
        private RenderingType _renderType;
        
        #endregion

        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderEngine"/> class.
        /// </summary>
        /// <param name="renderType">Type of the render.</param>
        public RenderEngine(RenderingType renderType)
        {
            this._renderType = renderType;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public void Render(RenderContext context)
        {
            // Precondition: the context holds a response. A null response throws here.
            BasicPage page = context.Response.Page;
            this.Render(context,page);
        }
        
        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="page">The page.</param>
        public void Render(RenderContext context, BasicPage page)
        {
            // An unsupported render type fails inside GetControlFactory with an
            // ApplicationException, before the null check below.
            ControlRender controlRender = RenderFactory.Instance.GetControlFactory(this._renderType).GetControl(page);

            // Null means the factory has no renderer for this control type.
            if (controlRender == null)
            {
                throw new NotRendereableException(string.Format("Cannot render this type of render {0}",this._renderType));
            }

            controlRender.Render(context);
        }
        
        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="control">The control.</param>
        public void Render(RenderContext context, GenericControl control)
        {
            // Same as the page overload, but for any single control or container.
            ControlRender controlRender = RenderFactory.Instance.GetControlFactory(this._renderType).GetControl(control);

            if (controlRender == null)
            {
                throw new NotRendereableException(string.Format("Cannot render this type of render {0}", this._renderType));
            }

            controlRender.Render(context);
        }
        
        #endregion
    }
}
