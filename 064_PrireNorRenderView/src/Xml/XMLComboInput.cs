using PrireNor.Render.Controls;

namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Same output as the combo box, but in a ComboInput element, with rule blocks in the order
    /// validations, actions, behaviours.
    /// </summary>
    public class XMLComboInput : XMLComboBox
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XMLComboInput"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public XMLComboInput(Control control)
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

            renderContext.StartElement("ComboInput");
            // Writes the attributes and Options before any rule block, because the attributes
            // cannot follow child elements.
            RenderCombo(context);

            base.RenderValidations(renderContext);
            base.RenderActions(renderContext);
            base.RenderBehaviours(renderContext);

            renderContext.EndElement();
        }
        #endregion
    }
}
