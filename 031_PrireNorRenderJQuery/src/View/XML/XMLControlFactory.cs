using Prirenor.BusinessEntities.Forms;

using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.View.XML
{
	/// <summary>
	/// Control Factory to get an XML ViewEngine for the respective jsonControl.
	/// </summary>
	internal class XMLControlFactory: ControlFactory
	{
		private static RenderTrace _log = new RenderTrace(typeof(XMLControlFactory));

        private static XMLControlFactory _instance = null;

		public override ViewControl GetControl(BasicControl control)
		{
			_log.LogParameters("GetControl",control);
			XMLControl result = null;

			ContainerControl container = control as ContainerControl;
			// Pages are tested before containers so that they get XMLPageControl. The page checks
			// the same control for actions and validations as a ContainerControl.
			if (control is PageControl)
			{
				result = new XMLPageControl(control);
			
			}
			else if (container != null)
			{
				result = new XMLContainerControl(container);
			}
			else
			{
				result = new XMLControl(control);
			}

            // Every container, page included, receives either XMLPageControl or
            // XMLContainerControl above. The cast to ViewContainerControl relies on that.
            if (container != null)
			{
				//If the control is a container, then decorate with the container's features
				DecorateContainer(container, (ViewContainerControl)result);
			}

			_log.LogReturnValue("GetControl", result);

			return result;
		}

		/// <summary>
		/// Singleton instance
		/// </summary>
		public static XMLControlFactory Instance
		{
			get
			{
				// Created on the first read and reused afterwards.
				if(_instance == null)
				{
                    _instance = new XMLControlFactory();
				}
				return _instance;
			}
		}
	}
}
