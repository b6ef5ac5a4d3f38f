using System.Resources;
using System.Web;
using PrireNor.Defs;

namespace PrireNor.UI.Util
{
	/// <summary>
	/// Summary description for CASP.
	/// </summary>
	public class CASP : PrireNor.Render.Util.CASP
	{
		/// <summary>
		/// Constructor
		/// </summary> 
		public CASP (ISite PageContext) : base(PageContext) {}
	}
}
