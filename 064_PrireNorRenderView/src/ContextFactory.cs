using PrireNor.Render.Controls;
using PrireNor.Render.View.Xml;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Builds the XML render context and fills its xpath table with the xpath of every leaf control
    /// on the form, so rule expressions can later be resolved against the fields that are actually
    /// rendered.
    /// </summary>
    public class ContextFactory
    {
        #region Methods
        /// <summary>
        /// Gets the XML context.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <param name="responseInfo">The response information.</param>
        /// <returns></returns>
        public XMLRenderContext GetXMLContext(Render.Model.RequestInfo requestInfo, Render.Model.ResponseInfo responseInfo)
        {
            XMLRenderContext context = new XMLRenderContext();
            context.Request = requestInfo;
            context.Response = responseInfo;
            
            // With no response there is no page to walk, so the context is returned with an empty
            // xpath table.
            if (context.Response != null)
            {
                this.GetFormXPaths(context);
            }
            return context;
        }

        /// <summary>
        /// Gets all form xpaths.
        /// </summary>
        /// <param name="context"></param>
        private void GetFormXPaths(XMLRenderContext context)
        {
            // Assumes the page is a container whose first child is the form. Any other shape
            // throws an invalid cast or index error.
            FormControl form = (FormControl)((ContainerControl)context.Response.Page).Controls[0];

            // Loop through the controls in this container to determine which subcontainers are children of this form.
            for (int i = 0; i < form.Controls.Count; i++)
            {
                // Nested containers are walked recursively. Only non-container controls add
                // xpaths.
                if (form.Controls[i] is ContainerControl)
                {
                    this.GetControlContainer((ContainerControl)form.Controls[i], context);
                }
                else if (form.Controls[i] is Control)
                {
                    this.AddControlXpath((Control)form.Controls[i], context);
                }
            }           
        }

        /// <summary>
        /// Gets all container xpaths.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="context"></param>
        private void GetControlContainer(ContainerControl container, XMLRenderContext context)
        {
            // Loop through the controls in this container to determine which subcontainers are children of this form.
            for (int i = 0; i < container.Controls.Count; i++)
            {
                if (container.Controls[i] is ContainerControl)
                {
                    // Recursion depth follows the nesting of groups and tabs inside the form.
                    this.GetControlContainer((ContainerControl)container.Controls[i], context);
                }
                else if (container.Controls[i] is Control)
                {
                    this.AddControlXpath((Control)container.Controls[i], context);
                }
            }
        }

        /// <summary>
        /// Adds the Xpath for the rendered control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="context"></param>
        private void AddControlXpath(Control control, XMLRenderContext context)
        {
            // Several controls may share one xpath. The key check keeps the first one and avoids
            // the duplicate-key exception from Dictionary.Add. Key and value are the same string,
            // so the table works as a set.
            if (!context.HtRenderXpaths.ContainsKey(control.Xpath))
            {
                context.HtRenderXpaths.Add(control.Xpath, control.Xpath);
            }
        }

        #endregion
    }
}
