/*
 * Renders a form, group or tab as an XML element and then renders its child renderers inside it.
 * Children arrive through AddControl, which ControlFactory.DecorateContainer calls for each
 * non-null renderer it builds, and Render visits them in insertion order. FormControl gives a Form
 * element, and a Container gives Group or Tab according to its ContainerType.
 */
using System;
using PrireNor.Render.Controls;
using System.Collections;

using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Render.View.Xml
{
    public abstract class XMLContainer : XMLControl, XMLControlContainer, ControlRenderContainer
    {
        #region Fields

        /// <summary>
        /// Holds the child renderers; the setter replaces the whole list, and Render iterates
        /// whichever list is current.
        /// </summary>
        private ArrayList _controls = new ArrayList();
        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the controls.
        /// </summary>
        /// <value>The controls.</value>
        public ArrayList Controls
        {
            get
            {
                return this._controls;
            }
            set
            {
                this._controls = value;
            }
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Adds the control.
        /// </summary>
        /// <param name="control">The control.</param>
        public void AddControl(ControlRender control)
        {
            // Only XMLControl instances are accepted; any other ControlRender fails the cast with
            // InvalidCastException.
            this._controls.Add((XMLControl)control);
        }

        public XMLContainer(GenericControl control) : base(control) { }

        /// <summary>
        ///             Renders the container control and any other subcontainers nested within.
        /// </summary>
        /// <param name="context"></param>
        public override void Render(RenderContext context)
        {
            XMLRenderContext renderContext = (XMLRenderContext)context;
            GenericControl genericControl = this.Control;

            // Check to see which type of container is being rendered.
            if (genericControl is FormControl)
            {
                renderContext.StartElement("Form");
                renderContext.WriteAttribute("RenderId", Convert.ToString(((FormControl)genericControl).Id));
                renderContext.WriteAttribute("Editable", Convert.ToString(((FormControl)genericControl).Editable));

                // ConfirmationRequired is added only when it is true, because WriteAttribute would
                // still write the string False.
                if (((FormControl)genericControl).ConfirmationRequired)
                {
                    renderContext.WriteAttribute("ConfirmationRequired", Convert.ToString(((FormControl)genericControl).ConfirmationRequired));
                }
            }
            else if (genericControl is Container)
            {
                Container subContainer = ((Container)genericControl);
                EContainerType containerType = subContainer.ContainerType;
                switch (containerType)
                {
                    case EContainerType.Group:

                        renderContext.StartElement("Group");
                        renderContext.WriteAttribute("IdGroup", subContainer.Id.ToString());

                        break;

                    case EContainerType.Tab:

                        renderContext.StartElement("Tab");
                        renderContext.WriteAttribute("IdTab",  subContainer.Id.ToString());

                        break;
                }
            }

            // Adding display name in all containers
            if (genericControl is ContainerControl)
            {
                // DisplayName goes on the element just opened, and it must come before the child
                // loop, which starts the element's content.
                renderContext.WriteAttribute("DisplayName", ((ContainerControl)genericControl).DisplayName);
            }

            // Each child writes its own element nested in this one, so nested containers recurse
            // to any depth.
            foreach (ControlRender control in this.Controls)
            {
                control.Render(context);
            }

            renderContext.EndElement();
        }
        #endregion
    }
}
