using PrireNor.Render.Controls;

namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Wraps the standard control output in an Association element.
    /// </summary>
    public class XMLAssociation : XMLControl
    {
        public XMLAssociation(Association control)
            : base(control)
        {
        }

        public override void Render(RenderContext context)
        {
            XMLRenderContext renderContext = (XMLRenderContext)context;

            // The base render writes its attributes and rule blocks into the element opened here,
            // so the element must be started first.
            renderContext.StartElement("Association");
            // Let the base class rend... we have nothing else to do...
            base.Render(context);
            renderContext.EndElement();
        }
    }
}
