/*
 * Writes a date or date-time entry row, made of a masked input and a link that opens a client-side
 * calendar picker.
 */
using System;
using System.Web;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Summary description for calendar
	/// </summary>
	public class CCalendar
	{
		private PrireNor.Defs.ISite m_PageContext;
		public string sFrmName;
		public string sInputName;
		public bool bHeader ;

		public CCalendar(PrireNor.Defs.ISite PageContext)
		{
			m_PageContext = PageContext;
		}

		/// <summary>
		/// Static, so it does not use the instance fields. sValue is attribute-encoded into the
		/// input, and bHour switches the mask preset between shortdatetime and shortdate.
		/// </summary>
		public static void dCal(string sDisplay, string sName, string sValue, bool bHour, PrireNor.Defs.ISite PageContext)
		{
            bool pmValue = false;
            if (bHour)
            {
                // The picker is told to use AM/PM only when the current UI culture's short time
                // pattern contains the tt designator, e.g. "h:mm tt"; without bHour the flag stays
                // false.
                pmValue = PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern.Contains("tt");
            }

			PageContext.RespWrite("<tr><td width=40%><b>" + sDisplay + ":</b></td>");
            PageContext.RespWrite("<td width='60%'>");
            
			PageContext.RespWrite("<INPUT name='" + sName + "' CLASS='mask' preset='" + (bHour ? "shortdatetime" : "shortdate") + "' value='" + HttpUtility.HtmlAttributeEncode(sValue) + "'>");
			PageContext.RespWrite("<A class='so-BtnLink' onclick=\"showCalendar('frm','" + sName + "','BTN_date'," + Convert.ToString(bHour).ToLower() + "," + pmValue.ToString().ToLower() + ", event);return false;\" href=\"javascript:void(0);\">");
			PageContext.RespWrite("<IMG height='16' src='../../img/tools/cal.gif' width='16' align='absMiddle' border='0' name='BTN_date'>");
			PageContext.RespWrite("</a></td></tr>");
		}
	}
}
