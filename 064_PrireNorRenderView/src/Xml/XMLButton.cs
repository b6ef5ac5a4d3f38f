using System;
using PrireNor.Render.Controls;

namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Renders a Button element with the shared attributes, plus its title and, for editable
    /// buttons, its rule id.
    /// </summary>
    public class XMLButton : XMLControl
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XMLButton"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public XMLButton(Button control)
            : base(control)
        {

        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Render(RenderContext context)
        {
            XMLRenderContext renderContext = (XMLRenderContext)context;
            Button button = (Button)this.Control;

            renderContext.StartElement("Button");
            // Attributes must all be written before any child element. Read-only buttons carry no
            // Rule attribute.
            base.RenderAttributes(context);

            //Sets the button title attribute
            renderContext.WriteAttribute("Title", Convert.ToString(button.Title));

            //Writes the id rule only if this button is editable
            if (((Control)button).Editable)
            {
                //Adds the rule id
                renderContext.WriteAttribute("Rule", Convert.ToString(button.IdRule));

            }

            // Buttons render no validations, behaviours or actions, so the element closes with
            // attributes only.
            renderContext.EndElement();
            
        }
        #endregion
    }
}
