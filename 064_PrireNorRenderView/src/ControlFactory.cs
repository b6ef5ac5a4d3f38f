using PrireNor.Render.Controls;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Base for output-format factories. Subclasses map each model control to its renderer and
    /// return null when a control type has no renderer.
    /// </summary>
    public abstract class ControlFactory
    {
        #region Properties
        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        public abstract ControlRender GetControl(GenericControl control);
        #endregion

        #region Methods
        /// <summary>
        /// Decorates the container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="renderContainer">The render container.</param>
        /// <returns></returns>
        public ControlRenderContainer DecorateContainer(ContainerControl container, ControlRenderContainer renderContainer)
        {
            // Children are added in model order, which is the order the container later renders
            // them in. Controls with no renderer are skipped silently.
            foreach (GenericControl control in container.Controls)
            {
                ControlRender internalControl = this.GetControl(control);
                if (internalControl != null)
                {
                    renderContainer.AddControl(internalControl);
                    this.ProcessContainerControl(internalControl, renderContainer);
                }
            }
            // Returns the same container instance that was passed in, now filled.
            return renderContainer;
        }

        /// <summary>
        /// Processes the container control.
        /// </summary>
        /// <param name="internalControl">The internal control.</param>
        /// <param name="renderContainer">The render container.</param>
        protected void ProcessContainerControl(ControlRender internalControl, ControlRenderContainer renderContainer)
        {
        }
        #endregion
    }
}
