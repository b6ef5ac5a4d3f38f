/*
 * Serves a monthly users activity report as a downloadable XML file. The SelectedPeriod value,
 * year-month, becomes the first day of that month. GetPeriodReport gathers the users and days for
 * that month. GetBytes embeds the encrypted report text into the XML in 64-character lines, and
 * Page_LoadBase writes the bytes with a content disposition header.
 */
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.UI.WFBase;
using System;
using System.Text;
using Prirenor.UtilCommon;

namespace PrireNor.UI.WFBiz{
	/// <summary>
	/// Page that returns the users activity report of a period as a file.
	/// </summary>
	public class CUsersActivityFile : CSite
	{
		#region Protected Members
		protected string sContentType;
		#endregion
		#region Constructors and destructors
		public CUsersActivityFile()
		{
		}
		#endregion
		#region Methods
		override protected void OnInit(EventArgs e)
		{
			Load += new EventHandler(Page_LoadBase);
			base.OnInit(e);
		}

		protected virtual void Page_LoadBase(Object sender, EventArgs e)
		{
			byte[] data = GetBytes();
			Response.Clear();
			Response.ClearHeaders();
			Response.BinaryWrite(data);
			Response.ContentType ="txt,text/plain;";
			
			// Only inline or attachment are kept, compared lower-cased; any other setting falls
			// back to attachment.
			string sContentDispositionMethod = ReadAppSettings("ContentDispositionMethod","attachment").ToLower();
			sContentDispositionMethod = (sContentDispositionMethod != "inline" && sContentDispositionMethod != "attachment" ? "attachment" : sContentDispositionMethod);
			string sAppFilePostFix = UtilServer.GetApplicationName() +"_"+ UtilCommons.NullToString( Request.QueryString["SelectedPeriod"] ,"" ).Replace(" ",string.Empty);
			Response.AddHeader("Content-Disposition", sContentDispositionMethod +"; filename=PrireNorUsersActivity-"+ sAppFilePostFix +".xml");
		}

		protected virtual byte[] GetBytes() {
			string[] dataSplit = Request.QueryString["SelectedPeriod"].Split('-');
			int year = Convert.ToInt32(dataSplit[0].Trim());
			int month = Convert.ToInt32(dataSplit[1].Trim());
			DateTime dPeriod = new DateTime(year,month,1);
			CUserCounterReport report = GetPeriodReport(dPeriod);
			StringBuilder xmlContent = new StringBuilder(report.GetAsXML());
			
			string code = oBLLog.EncryptString("validationkey",xmlContent.ToString());
			// Each earlier insert adds two characters, hence the offset in the loop. For example,
			// length 150 gets a CRLF at 64 and at 130, giving lines of 64, 64 and 22 characters. A
			// length that is a multiple of 64 ends with a CRLF.
			int numberRows = 64;
			if(code.Length>numberRows) {
				int numberchunks = code.Length/numberRows;
				for(int i=1;i<=numberchunks;i++) {
					if(i==1) {
						code=code.Insert(i*numberRows,"\r\n");
					} else {
						code=code.Insert((i*numberRows)+(i-1)*2,"\r\n");
					}
				}
			}
			xmlContent.Replace("-replacecode-",code);
			return new UTF8Encoding().GetBytes(xmlContent.ToString());   
		}

		public CUserCounterReport GetPeriodReport(DateTime dtPeriod){
			string sAppName = UtilServer.GetApplicationName();
			// The range ends one minute before the next month starts, so it covers the whole
			// month.
			System.Collections.ArrayList UserList = oBLLog.GetUserCounterPeriodUsersList(dtPeriod,dtPeriod.AddMonths(1).AddMinutes(-1));
			System.Collections.ArrayList DayList = oBLLog.GetUserCounterPeriodDaysList(dtPeriod,dtPeriod.AddMonths(1).AddMinutes(-1));
			return new CUserCounterReport(sAppName,DateTime.Today,dtPeriod,DayList,UserList);
			
		}
		#endregion
	}
}
