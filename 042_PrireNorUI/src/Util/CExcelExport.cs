using PrireNor.Defs;
using PrireNor.Render.Old.Util;

namespace PrireNor.UI.Util
{
	/// <summary>
	/// Summary description for CExcelExport.
	/// </summary>
	public class CExcelExport : PrireNor.Render.Old.Util.ExcelReportWriter 
	{
		public CExcelExport (ISite PageContext) : base (PageContext){}
	}
}
