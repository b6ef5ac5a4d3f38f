using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View.JQuery;
using PrireNor.Render.JQuery.View.XML;

namespace PrireNor.Render.JQuery.View
{
	/// <summary>
	/// RenderFactory determines the type of controls to build
	/// </summary>
	internal class RenderFactory
	{
		//Definitions
		private static RenderFactory _instance;

		//static Trace
		private static RenderTrace _log = new RenderTrace(typeof(RenderFactory));

		/// <summary>
		/// Gets an instance
		/// </summary>
		public static RenderFactory Instance
		{
			// Created lazily on first access; GetControlFactory is static and does not go through
			// this instance.
			get { 
                return _instance ?? (_instance = new RenderFactory()); 
            }
		}

		/// <summary>
		/// Gets the control factory of the indicated type
		/// </summary>
		public static ControlFactory GetControlFactory(RenderEngineType renderEngineType)
		{
			_log.LogParameters("getControlFactory", renderEngineType);
			ControlFactory controlFactory;

			// Only JQUERY and XML are mapped; any other engine type throws
			// IllegalArgumentException instead of returning null.
			switch (renderEngineType)
			{
				case RenderEngineType.JQUERY:
					controlFactory = JQueryControlFactory.Instance;
					break;
				case RenderEngineType.XML:
					controlFactory = XMLControlFactory.Instance;
					break;
				default:
					throw new IllegalArgumentException("Invalid render engine type " + renderEngineType);
			}
			_log.LogReturnValue("getControlFactory", controlFactory);
			return controlFactory;
		}
	}
}
