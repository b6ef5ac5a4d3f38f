/*
 * Holds one user-activity report (project name, creation date, period month, the days that had
 * logins and the user ids) and renders it as an XML text block; GetAsXML compresses both lists
 * with CUserCounter.GetRangeEncodedList and adds their counts.
 */
namespace PrireNor.Log
{
	using System;
	using System.Collections;
	using System.Text;

    /// <summary>
    /// Entity that contains the report with all the users that did a login in an specific period.
    /// </summary>
	public struct CUserCounterReport
	{
		private string	 sProjectName;
		private DateTime dtReportCreationDate;
		private DateTime dtReportPeriod;
		private ArrayList alPeriodDays;
		private ArrayList alPeriodUsers;

		/// <summary>
		/// Both ArrayList arguments are stored by reference, so later changes by the caller show up
		/// in PeriodDays, PeriodUsers and the XML; a default-constructed struct holds them as null,
		/// and GetAsXML then throws.
		/// </summary>
		public CUserCounterReport(string sProjectName, DateTime dtReportCreationDate, DateTime dtReportPeriod, ArrayList alPeriodDays,  ArrayList alPeriodUsers )
		{
			this.sProjectName		   = sProjectName;
			this.dtReportCreationDate  = dtReportCreationDate;
			this.dtReportPeriod        = dtReportPeriod;
			this.alPeriodDays          = alPeriodDays;
			this.alPeriodUsers         = alPeriodUsers;
		}
		public string ProjectName
		{
			get { return this.sProjectName;}
		}
		public DateTime CreationDate
		{
			get {return this.dtReportCreationDate;}
		}
		public DateTime ReportPeriod
		{
			get {return this.dtReportPeriod;}
		}
		public ArrayList PeriodDays
		{
			get {return this.alPeriodDays;}

		}
		public ArrayList PeriodUsers
		{
			get {return this.alPeriodUsers;}
		}

		public string GetAsXML()
		{
			StringBuilder sbXML = new StringBuilder();
			sbXML.Append("<UsersActivity>\r\n");
			sbXML.AppendFormat("<ProjectName>{0}</ProjectName>\r\n", System.Security.SecurityElement.Escape(this.sProjectName));
			// Date parts are written without zero padding, and only the year and month of the
			// period are kept.
			sbXML.AppendFormat("<CreationDate>{0}-{1}-{2}</CreationDate>\r\n", dtReportCreationDate.Year, dtReportCreationDate.Month, dtReportCreationDate.Day);
			sbXML.AppendFormat("<Period>{0}-{1}</Period>\r\n", this.dtReportPeriod.Year, this.dtReportPeriod.Month);
			// Consecutive runs collapse only when the list is ascending: days 1,2,3,5 encode as
			// 1.3,5, while a run of two such as 7,8 stays as 7,8.
			sbXML.AppendFormat("<Days>{0}</Days>\r\n", CUserCounter.GetRangeEncodedList(this.PeriodDays));
			sbXML.AppendFormat("<DaysCount>{0}</DaysCount>\r\n", this.alPeriodDays.Count);

			sbXML.AppendFormat("<Users>{0}</Users>\r\n", CUserCounter.GetRangeEncodedList(this.alPeriodUsers ));
			sbXML.AppendFormat("<UsersCount>{0}</UsersCount>\r\n", this.alPeriodUsers.Count);

			sbXML.Append("<ValidationKey>\r\n");
			sbXML.Append("-replacecode-");
			sbXML.Append("\r\n</ValidationKey>\r\n");

			
			// The project name is XML escaped, so a project name with '<' or '&' still yields
			// valid XML.
			sbXML.Append("</UsersActivity>\r\n");

			return sbXML.ToString();
		}
	}
}
