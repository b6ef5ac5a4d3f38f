/*
 * Renders a Check control as a Check element: first the shared layout attributes, then Value and
 * SubmitOnChange, then the Actions, Behaviours and ClientValidations sections in that order.
 */
using System;
using PrireNor.Render.Controls;

namespace PrireNor.Render.View.Xml
{
    public class XMLCheck : XMLControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XMLCheck"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public XMLCheck(Check control) : base(control) {}
        #endregion

        #region Methods
        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Render(RenderContext context)
        {
            XMLRenderContext renderContext = (XMLRenderContext)context;
            Check checkControl = (Check)this.Control;

            renderContext.StartElement("Check");

            // All attributes must be written before the section methods below open child elements,
            // because the writer accepts none after that.
            base.RenderAttributes(context);
            // WriteAttribute trims each value and drops it when it ends up empty.
            renderContext.WriteAttribute("Value", Convert.ToString(checkControl.Value));      
                             
            renderContext.WriteAttribute("SubmitOnChange", System.Convert.ToString(checkControl.SubmitOnChange));


            base.RenderActions(renderContext);
            base.RenderBehaviours(renderContext);
            base.RenderValidations(renderContext);

            renderContext.EndElement();
        }
        #endregion
    }
}
