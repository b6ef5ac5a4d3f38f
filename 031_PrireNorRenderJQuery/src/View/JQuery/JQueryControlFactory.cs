/*
 * Chooses the jQuery view wrapper for a form control and sets the JSON key used when that control
 * is rendered. Search forms and page controls get form wrappers, and a page's container type comes
 * from its "type" property. Container controls map by RenderType to a "container" or "render"
 * wrapper. Links, buttons and icons become "button" wrappers, and anything else a "render"
 * wrapper. Every container result then goes to DecorateContainer. Instance lazily creates one
 * shared factory.
 */
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using Prirenor.BusinessEntities.Forms;

using System;
namespace PrireNor.Render.JQuery.View.JQuery
{
    internal class JQueryControlFactory : ControlFactory
    {
        private static RenderTrace _log = new RenderTrace(typeof(JQueryControlFactory));
        private static JQueryControlFactory _instance;

        public override ViewControl GetControl(BasicControl control)
        {
            _log.LogParameters("GetControl", control);

            JqueryControl output = null;


            // The first matching branch wins, so a control that passes several of these type tests
            // takes the earliest one.
            if (control is SearchForm)
            {
                output = new JquerySearchFormControl(control, "form");
            }
            else if (control is PageControl)
            {
                // The "type" property, when set, becomes the page's container type through
                // ToString; otherwise it defaults to "form".
                var container_type = control.GetPropertyValue("type") != null ? control.GetPropertyValue("type").ToString() : "form";
                output = new JqueryPageControl(control, "form", container_type);
            }
            else if (control is ContainerControl)
            {
                switch (((RenderControl)control).RenderType)
                {
                    case RenderType.CONTAINER:
                    case RenderType.DATAGRID:
                    case RenderType.GRID:
                    case RenderType.GROUPBOX:
                    case RenderType.MULTIRELATION:
                    case RenderType.Form:
                    case RenderType.TAB:
                    case RenderType.TABLEGRID:
                    case RenderType.Panel:
                    case RenderType.XVTABLEGRID:
                    case RenderType.INFINITESCROLLGRID:
                    case RenderType.HORIZONTAL:
                    case RenderType.ACCORDION:
                    case RenderType.ACCORDIONITEM:
                    case RenderType.TABITEM:
                    case RenderType.CollectionNavigator:
                        output = new JqueryContainerControl(control, "container");
                        break;
                    case RenderType.RENDERFORM:
                        output = new JqueryContainerControl(control, "render");
                        break;
                    default:
                        // Any other RenderType on a container throws, so a new container
                        // RenderType has to be listed above to render.
                        throw new Exception("Invalid container type");
                }
            }
            else if (((RenderControl)control).RenderType == RenderType.Link || ((RenderControl)control).RenderType == RenderType.Button || ((RenderControl)control).RenderType == RenderType.ICON)
                output = new JqueryControl(control, "button");
            else 
                output = new JqueryControl(control, "render");

            // A ContainerControl always lands in one of the first three branches. Each wrapper
            // built there derives from JqueryContainerControl, so the cast to ViewContainerControl
            // holds.
            if(control is ContainerControl)
            {
                DecorateContainer((ContainerControl)control, (ViewContainerControl) output);
            }

            _log.LogReturnValue("GetJqueryControl", output);
            return output;
        }

        public static JQueryControlFactory Instance
        {
            get
            {
                // Creates the factory on first access and returns the same instance afterwards.
                if (_instance == null)
                {
                    _instance = new JQueryControlFactory();
                }
                return _instance;
            }
        }

        public JQueryControlFactory()
        {
        }
    }
}
