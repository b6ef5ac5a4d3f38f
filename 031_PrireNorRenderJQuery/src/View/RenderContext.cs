/*
 * Base render target: holds the model being rendered and leaves how response text is written to
 * each subclass.
 */
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.View
{
	public abstract class RenderContext
	{
		private AbstractModel _model;
		public AbstractModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

	    public abstract void WriteResponse(string respone);
	
	}
}
