using PrireNor.Defs;
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.View
{
	/// <summary>
	/// Base for render-engine views; each wraps one model control in _jsonControl and writes it out
	/// through a RenderContext.
	/// </summary>
	public abstract class ViewControl
	{
		#region Attributes
		protected BasicControl _jsonControl;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes an instance with a control
		/// </summary>
		/// <param name="jsonControl">Control to build</param>
		public ViewControl(BasicControl jsonControl)
		{
			_jsonControl = jsonControl;
		}
		#endregion
		#region Methods
		public abstract void Render(RenderContext context);
		#endregion
	}
}
