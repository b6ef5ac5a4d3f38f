namespace PrireNor.Render.JQuery.View
{    
    using PrireNor.Render.JQuery.Model.Controls;
    using PrireNor.Render.JQuery.Trace;

    /// <summary>
    /// Generic abstraction of a ControlFactory
    /// </summary>
    public abstract class ControlFactory
    {        
        /// <summary>
        /// Responsible of logging
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(ControlFactory));

        /// <summary>
        /// Build and return the control.
        /// </summary>
        /// <param name="control">Form control</param>
        /// <returns>View of the control</returns>
        public abstract ViewControl GetControl(BasicControl control);
        
        /// <summary>
        /// Decorates the specified container.
        /// </summary>
        /// <param name="container">Container.</param>
        /// <param name="renderContainer">RenderContainer.</param>
        protected void DecorateContainer(ContainerControl container, ViewContainerControl renderContainer)
        {
            // Children are decorated recursively through GetControl, so nested containers are
            // built before being added to their parent.
            _log.LogParameters("DecorateContainer", container, renderContainer);

            // Decorate all of container childs
            foreach (var childControl in container.ChildControls)
            {
                // Obtain the child control
                ViewControl child = GetControl(childControl);

                // Adds the view control
                renderContainer.AddInnerControl(child);
            }

            // Decorate extra buttons
            foreach (var btn in container.Buttons)
            {
                renderContainer.AddButton(GetControl(btn));
            }

            // Transitions may be null, and then none are added; child controls and buttons are
            // iterated without such a check.
            if (container.Transitions != null)
            {
                foreach (Transitions transition in container.Transitions)
                {
                    renderContainer.AddTransition(transition);
                }
            }

            // The process path is copied after children and buttons have been added.
            renderContainer.ProcessPath = container.ProcessPath;
        }        
    }
}
