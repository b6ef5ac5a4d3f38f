/*
 * Reads working-time schemas, the schema assigned to a user, a user's per-day working-time rows
 * and time zone names, and saves a user's working-time assignment. Each read method creates its
 * own provider through UtilServer, binds integer parameters, runs one SELECT and returns the named
 * DataTable, rethrowing ProviderException unchanged. SaveWorkingTimeUserData instead takes a
 * provider from CDatabaseFactory and does all its writes in one transaction. It resolves the
 * schema id from a guid, points the user at it, then runs a script of INSERT or UPDATE statements
 * built by GetQueryString. GetDafaultTimeValue and BoolToBit turn values into the SQL literals
 * those statements embed.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Prirenor.DA.Defs;
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.Organization.WorkingTime;

namespace PrireNor.Organization.DA
{
	public class COrganizationDA
	{
		private bool disposed = false;

		public COrganizationDA()
		{
		}

		/// <summary>
		/// Returns every column of the schema rows whose idWorkingTimeSchema equals the given id.
		/// </summary>
		public DataTable getWorkingTimeSchema(int iWorkingTimeSchema)
		{
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				//Columns list
				StringBuilder oSQL = new StringBuilder(@"SELECT * ");
				oSQL.Append(" FROM WORKINGTIMESCHEMA ");
				oSQL.Append(" WHERE idWorkingTimeSchema = @idWorkingTimeSchema");
				oDataProvider.AddParameter("@idWorkingTimeSchema", EDataType.Int, 0, iWorkingTimeSchema);

				return oDataProvider.RunQuery(oSQL.ToString(), "WORKINGTIMESCHEMA").Tables["WORKINGTIMESCHEMA"];
			}
			catch (Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Same query without a WHERE clause, so every schema row is returned.
		/// </summary>
		public DataTable getWorkingTimeSchema()
		{
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				//Columns list
				StringBuilder oSQL = new StringBuilder(@"SELECT * ");
				oSQL.Append(" FROM WORKINGTIMESCHEMA ");

				return oDataProvider.RunQuery(oSQL.ToString(), "WORKINGTIMESCHEMA").Tables["WORKINGTIMESCHEMA"];
			}
			catch (Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Saves the working time user data.
		/// </summary>
		/// <param name="idUser">The id user.</param>
		/// <param name="guidDefaultBaseSchema"></param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public bool SaveWorkingTimeUserData(int idUser, Guid guidDefaultBaseSchema, WorkingTimeSchemaData data)
		{
			// The using block disposes the provider on both the success and the failure path.
			using (var dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
			{
				try
				{
					dataProvider.BeginTransaction();
					// The guid goes into the SQL text through string.Format, so it appears in
					// Guid's default hyphenated form.
					var idDefaultSchema =
						 Convert.ToInt32(
							  dataProvider.RunQueryScalar(
									string.Format("select idWorkingTimeSchema from  WORKINGTIMESCHEMA where guidWorkingTimeSchema='{0}'", guidDefaultBaseSchema)));

					// The user is re-pointed at the default schema before any day rows are
					// written; both steps share the transaction, so neither stays if a later step
					// fails.
					dataProvider.ExecuteScriptText(string.Format("update WFUSER set idWorkingTimeSchema = '{0}' where idUser = {1}", idDefaultSchema, idUser), 600);

                    // With null data only the schema assignment changes and no day rows are
                    // touched.
                    if (data != null)
                    {
                        // Concatenates one statement per DataSchema, each ending in ';', into a
                        // single script. For example, two new days and one existing day give two
                        // INSERTs followed by one UPDATE in one call.
                        string query = data.SchemaData.Aggregate(string.Empty, (current, dataSchema) => current + GetQueryString(idUser, dataSchema));

                        dataProvider.ExecuteScriptText(query, 600);
                    }

					dataProvider.Commit();

					return true;
				}
				catch
				{
					// Rolls back only while a transaction is open. The exception itself is
					// swallowed, so callers see nothing but the false result.
					if (dataProvider.InTransaction)
					{
						dataProvider.Rollback(true);
					}

					return false;
				}
			}
		}

		/// <summary>
		/// The inner join means a user without a matching schema yields no rows. Only the schema
		/// id, name and guid are returned.
		/// </summary>
		public DataTable getWorkingTimeSchemaByUserId(int iUserId)
		{
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				//Columns list
				StringBuilder oSQL = new StringBuilder(@" SELECT WORKINGTIMESCHEMA.idWorkingTimeSchema,WORKINGTIMESCHEMA.wtsName, WORKINGTIMESCHEMA.guidWorkingTimeSchema ");
				oSQL.Append(" FROM WORKINGTIMESCHEMA INNER JOIN WFUSER ON WORKINGTIMESCHEMA.idWorkingTimeSchema = WFUSER.idWorkingTimeSchema ");
				oSQL.Append(" WHERE(WFUSER.idUser = @idUser) ");
				oDataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);

				return oDataProvider.RunQuery(oSQL.ToString(), "WORKINGTIMESCHEMA").Tables["WORKINGTIMESCHEMA"];
			}
			catch (Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// sign(weekday) desc puts positive weekdays first, then 0, then negatives, each group
		/// ascending. For example, weekdays 3, 0, 1, -1 come back as 1, 3, 0, -1. The result table
		/// is named WORKINGTIMEDATA, not after the source table.
		/// </summary>
		public DataTable getWorkingTimeUserDataCollection(int iUserId)
		{
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				//Columns list
				StringBuilder oSQL = new StringBuilder(@"SELECT * ");
				oSQL.Append(" FROM WORKINGTIMEUSERDATA ");
				oSQL.Append(" WHERE idUser = @idUser ORDER BY sign(weekday) desc, weekday");
				oDataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);

				return oDataProvider.RunQuery(oSQL.ToString(), "WORKINGTIMEDATA").Tables["WORKINGTIMEDATA"];
			}
			catch (Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}
		}

		public string getTimeZoneName(int iTimeZoneId)
		{
			string sTimeZoneName = "";
			try
			{
				// An id of 0 skips the query and returns the empty string.
				if (iTimeZoneId != 0)
				{
					IDataProvider oDataProvider = UtilServer.CreateDataProvider();
					//Columns list
					StringBuilder oSQL = new StringBuilder(@"SELECT tzName ");
					oSQL.Append(" FROM BATIMEZONE ");
					oSQL.Append(" WHERE idBATimeZone = @idBATimeZone ");
					oDataProvider.AddParameter("@idBATimeZone", EDataType.Int, 4, iTimeZoneId);

					sTimeZoneName = oDataProvider.RunQueryScalar(oSQL.ToString()).ToString();
				}
			}
			catch (Prirenor.DA.Exceptions.ProviderException)
			{
				throw;
			}

			return sTimeZoneName;
		}

		/// <summary>
		/// Chooses the statement by Id: zero or negative means a row not yet stored, so an INSERT;
		/// otherwise an UPDATE of the row with that idWorkingTimeData. The FromDateN and ToDateN
		/// properties fill the fromTimeN and toTimeN columns. Every date goes through
		/// GetDafaultTimeValue, so unset times are written as NULL.
		/// </summary>
		private string GetQueryString(int idUser, DataSchema dataSchema)
		{
			if (dataSchema.Id <= 0)
			{
				return "INSERT INTO WORKINGTIMEUSERDATA (idUser,weekDay,isWorking,fromDate,toDate,fromTime1,toTime1,fromTime2,toTime2,fromTime3,toTime3,fromTime4,toTime4,fromTime5,toTime5 )" +
							 "VALUES ( " + string.Format("{0}, {1}, {2}, ", idUser, dataSchema.WeekDay, BoolToBit(dataSchema.IsWorkingDay)) +
							 string.Format("{0},{1}, ", GetDafaultTimeValue(dataSchema.FromDate), GetDafaultTimeValue(dataSchema.ToDate)) +
							 string.Format("{0},{1}, ", GetDafaultTimeValue(dataSchema.FromDate1), GetDafaultTimeValue(dataSchema.ToDate1)) +
							 string.Format("{0},{1}, ", GetDafaultTimeValue(dataSchema.FromDate2), GetDafaultTimeValue(dataSchema.ToDate2)) +
							 string.Format("{0},{1}, ", GetDafaultTimeValue(dataSchema.FromDate3), GetDafaultTimeValue(dataSchema.ToDate3)) +
							 string.Format("{0},{1}, ", GetDafaultTimeValue(dataSchema.FromDate4), GetDafaultTimeValue(dataSchema.ToDate4)) +
							 string.Format("{0},{1} ); ", GetDafaultTimeValue(dataSchema.FromDate5), GetDafaultTimeValue(dataSchema.ToDate5));
			}

			// The UPDATE rewrites every column, idUser included, rather than only the changed
			// ones.
			return string.Format("UPDATE WORKINGTIMEUSERDATA SET idUser = {0}, ", idUser) +
						 string.Format("weekDay = {0}, ", dataSchema.WeekDay) +
						 string.Format("isWorking = {0}, ", BoolToBit(dataSchema.IsWorkingDay)) +
						 string.Format("fromDate = {0}, ", GetDafaultTimeValue(dataSchema.FromDate)) +
						 string.Format("toDate = {0}, ", GetDafaultTimeValue(dataSchema.ToDate)) +
						 string.Format("fromTime1 = {0}, ", GetDafaultTimeValue(dataSchema.FromDate1)) +
						 string.Format("toTime1 = {0}, ", GetDafaultTimeValue(dataSchema.ToDate1)) +
						 string.Format("fromTime2 = {0}, ", GetDafaultTimeValue(dataSchema.FromDate2)) +
						 string.Format("toTime2 = {0}, ", GetDafaultTimeValue(dataSchema.ToDate2)) +
						 string.Format("fromTime3 = {0}, ", GetDafaultTimeValue(dataSchema.FromDate3)) +
						 string.Format("toTime3 = {0}, ", GetDafaultTimeValue(dataSchema.ToDate3)) +
						 string.Format("fromTime4 = {0}, ", GetDafaultTimeValue(dataSchema.FromDate4)) +
						 string.Format("toTime4 = {0}, ", GetDafaultTimeValue(dataSchema.ToDate4)) +
						 string.Format("fromTime5 = {0}, ", GetDafaultTimeValue(dataSchema.FromDate5)) +
						 string.Format("toTime5 = {0} ", GetDafaultTimeValue(dataSchema.ToDate5)) +
						 string.Format("WHERE idWorkingTimeData={0}; ", dataSchema.Id);
		}

		/// <summary>
		/// Returns the SQL literal for a date: unquoted NULL for null or DateTime.MinValue,
		/// otherwise the value quoted in the culture-independent ISO 8601 date format.
		/// </summary>
		private object GetDafaultTimeValue(DateTime? date)
		{
			if (date == null)
			{
				return "NULL";
			}
			else
			{
				if (date.Value == DateTime.MinValue)
				{
					return "NULL";
				}
				// The format has no fraction of a second, so milliseconds are dropped; for example
				// 14:30:05.750 is written as T14:30:05.
				return string.Format("'{0}'", date.Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gives the 1 or 0 stored in the isWorking column.
		/// </summary>
		private int BoolToBit(bool value)
		{
			return (value) ? 1 : 0;
		}

		/// <summary>
		/// Only sets the flag; providers are created inside each method and are not held by the
		/// instance.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
		}
	}
}
