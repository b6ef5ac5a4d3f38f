using PrireNor.Render.JQuery.Model;

namespace PrireNor.Render.JQuery.View.Views
{
	/// <summary>
	/// Create a view for a specific localized text format implementation
	/// </summary>
	public class ViewFactory
	{
		/// <summary>
		/// Get View dependen of the AbstractModel
		/// </summary>
		/// <returns></returns>
		public static BaseView GetView (PrireNorRenderContext context, AbstractModel model)
		{
			BaseView retVal = null;

		
			// Single-value responses are rendered as JSON text by AjaxView; everything else goes
			// to the form engine.
			if (model.ResponseInfo is PrireNor.Render.JQuery.Model.Response.ResponseValueInfo)
			{
				retVal = new AjaxView(context);
			}
			else
			{
				retVal = new FormView(context);
			}

			return retVal;
		}
		
		/// <summary>
		/// File downloads are not chosen by model type; the caller asks for this view directly.
		/// </summary>
		public static BaseView GetRenderFileContentView (PrireNorRenderContext context)
		{
			return new FileContentView(context);
		}
	}
}
