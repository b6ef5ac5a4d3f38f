/*
 * Render target that appends every written response fragment, in call order, to one in-memory
 * StringBuilder that callers read through Response.
 */
using System.Text;

namespace PrireNor.Render.JQuery.View
{
	/// <summary>
	/// render context that generates a string
	/// </summary>
	public class StringRenderContext : RenderContext
	{
		private StringBuilder _response;
	
		public StringRenderContext() : base() 
		{
			_response = new StringBuilder();
		}

		public StringBuilder Response
		{
		    get
		    {
		        return _response;
		    }
		}

	    public override void WriteResponse(string respone)
	    {
	        // Text is appended without escaping, and a null argument appends nothing.
	        Response.Append(respone);
	    }
	}
}
