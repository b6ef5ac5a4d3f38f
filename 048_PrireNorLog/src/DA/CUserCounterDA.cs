using System;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Log.DA
{
	public class CUserCounterDA
	{
		public CUserCounterDA ()
		{
		}

		/// <summary>
		/// Gets the users list.
		/// </summary>
		/// <returns>The users list.</returns>
		public DataTable GetUsersList ()
		{
			// Only enabled users are returned, ordered by idUser, as a one-table result named
			// "User".
			IDataProvider provider = CDatabaseFactory.getDatabaseFactory ().createDataProvider (CConfiguration.DefaultConfiguration);
			// The provider is disposed in finally so the connection is released even when the
			// query throws.
			try {
				// Create the cmd
				string cmdString = "SELECT idUser FROM WFUSER WHERE enabled = 1 ORDER BY idUser";
				DataTable rt = provider.RunQuery(cmdString, "User").Tables["User"];
				return rt;
			}
			finally {
				if(provider != null) {
					provider.Dispose();
					provider = null;
				}
			}
		}

		/// <summary>
		/// Determines whether a list exists for the given date.
		/// </summary>
		/// <returns><c>true</c>, if a list exists for the date, <c>false</c> otherwise.</returns>
		/// <param name="date">Date.</param>
		public bool ExistsList(System.DateTime date)
		{
			IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
			try {
				// Create the cmd
				string cmdString = "SELECT COUNT(1) FROM BAUSERSACTIVITY WHERE EntryDate BETWEEN @datebegin AND @dateend";
				provider.AddParameter("@datebegin", EDataType.DateTime, 0, date);
				// The window runs from date to one minute before the next day. For 2024-05-10
				// 00:00 it covers 00:00 through 23:59:00, and a time part in date shifts the whole
				// window.
				provider.AddParameter("@dateend", EDataType.DateTime, 0, date.AddDays(1).AddMinutes(-1));
				var count = Convert.ToInt32(provider.RunQueryScalar(cmdString));
				return count > 0;
			}
			finally {
				if(provider != null) {
					provider.Dispose();
					provider = null;
				}
			}
		}

		/// <summary>
		/// Create the today list.
		/// </summary>
		/// <param name="sList">S list.</param>
		/// <param name="date">Date.</param>
		public void CreateTodayList(string sList, System.DateTime date)
		{
			IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider (CConfiguration.DefaultConfiguration);
			try {
				// Convert string to byte array
				byte[] bytesString = System.Text.Encoding.UTF8.GetBytes(sList);
				// The insert names no columns, so the values must match the table's column order:
				// date first, then list.
				string cmdString = "insert into BAUSERSACTIVITY values (@todaydate, @todaylist)";
				provider.AddParameter ("@todaydate", EDataType.DateTime, 0, date);
				// The parameter size is never zero; an empty list is sent with size 1 and zero
				// bytes of data.
				provider.AddParameter ("@todaylist", EDataType.Image, (bytesString.Length == 0 ? 1 : bytesString.Length), bytesString);

				// No existence check is made here; a second call for the same date adds a second
				// row, which ExistsList is meant to catch first.
				provider.ExecuteQuery (cmdString);
			}
			finally {
				if(provider != null) {
					provider.Dispose();
					provider = null;
				}
			}
		}


		/// <summary>
		/// Gets the user activity entries stored for the given period.
		/// </summary>
		/// <returns>The user activity entries between dtStart and dtEnd.</returns>
		/// <param name="dtStart">Dt start.</param>
		/// <param name="dtEnd">Dt end.</param>
		public DataTable GetPeriodUsersList(DateTime dtStart, DateTime dtEnd) {
			IDataProvider provider = null;
			try {
				// Create the cmd

				string cmdString = "SELECT * FROM BAUSERSACTIVITY WHERE EntryDate BETWEEN @datebegin AND @dateend";
				provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				provider.AddParameter("@datebegin", EDataType.DateTime, 0, dtStart);
				provider.AddParameter("@dateend", EDataType.DateTime, 0, dtEnd);

				var dt = provider.RunQuery (cmdString, "ACTIVITYLOG").Tables ["ACTIVITYLOG"];

				return dt;
			}
			finally {
				if(provider != null) {
					provider.Dispose();
					provider = null;
				}
			}
		}

		/// <summary>
		/// Get All Available Periods.
		/// </summary>
		/// <returns>A list of available periods</returns>
		public DataTable GetAllPeriods ()
		{
			IDataProvider provider = null;
			try {
				provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// Only dates up to the cutoff are listed, ordered oldest first, so the current
				// month never appears as a period.
				string cmdString = "SELECT EntryDate FROM BAUSERSACTIVITY WHERE EntryDate <= @dateend ORDER BY EntryDate";
				// The first day of the current month minus one day is the last day of the previous
				// month at midnight. On 15 March this gives the last day of February, 00:00.
				DateTime previousMonthLastDay = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
				previousMonthLastDay = previousMonthLastDay.AddDays(-1);
				provider.AddParameter("@dateend", EDataType.DateTime, 0, previousMonthLastDay);
				var dt = provider.RunQuery(cmdString, "ENTRYDATE").Tables ["ENTRYDATE"];
				return dt;
			}
			finally {
				if(provider != null) {
					provider.Dispose();
					provider = null;
				}
			}
		}

		/// <summary>
		/// Gets all the users.
		/// </summary>
		/// <returns>A table with all the users.</returns>
		public System.Data.DataTable GetAllUsers() {

			IDataProvider provider = null;
			try {
				provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// Disabled users are included too; the enabled column lets the caller tell them
				// apart.
				string cmdString = "SELECT idUser, fullName, userName, domain, enabled FROM WFUSER ORDER BY idUser";
				var dt = provider.RunQuery(cmdString, "WFUSER").Tables ["WFUSER"];
				return dt;
			}
			finally {
				if(provider != null) {
					provider.Dispose();
					provider = null;
				}
			}
		}
	}
}
