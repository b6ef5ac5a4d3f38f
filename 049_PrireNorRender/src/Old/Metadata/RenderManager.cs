/*
 * Coordinates form rendering. getForm loads a form's controls, evaluates every non-asynchronous
 * property against the given scope, and then records the leaf controls in the page cache.
 * processProperty evaluates one named property of a cached control on demand.
 */
using PrireNor.PAL;

namespace PrireNor.Render.Old.Metadata
{
    /// <summary>
    /// Represents the manager of a render
    /// </summary>
    public class RenderManager
    {
        /// <summary>
        /// Walks nested containers recursively so only leaf controls reach the cache; containers
        /// themselves are never added.
        /// </summary>
        private void processCache(Container container, PageCache cache)
        {
            foreach (Control control in container.Controls)
            {
                if (control is Container)
                {
                    processCache((Container)control, cache);
                }
                else
                {
                    cache.Add(control);
                }                
            }
        }

        /// <summary>
        /// Proccesses a render's control property
        /// </summary>
        /// <param name="scope">project scope</param>
        /// <param name="control">control to proccess</param>
        /// <param name="propertyName">property name to process</param>
        /// <returns></returns>
        public ControlProperty processProperty(IScopeable scope, Control control, string propertyName)
        {
            RenderProcessor processor = new RenderProcessor(scope);
            // Throws when the control has no property with that name.
            ControlProperty property = control[propertyName];
            processor.processPropertyValue(property);
            return property;
        }

        /// <summary>
        /// Gets a render form
        /// </summary>
        /// <param name="idForm">form identifier</param>
        /// <param name="scope">project scope</param>
        /// <param name="cache">page cache</param>
        /// <returns></returns>
        public Container getForm(int idForm, IScopeable scope, PageCache cache)
        {
            Container container = ControlFactory.getForm(idForm);
            RenderProcessor processor = new RenderProcessor(scope);
            // Properties are evaluated before caching, so cached controls already hold their
            // synchronous values.
            processor.process(container);
            processCache(container, cache);
            return container;
        }
    }
}
