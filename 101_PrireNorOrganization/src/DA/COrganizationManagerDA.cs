/*
 * Loads organizations from the ORG table and maps each row to a COrganization, by id, in full, by
 * user membership or as a count. It also looks up the organization of a case. Each public method
 * creates its own provider through UtilServer and runs one SELECT. A ProviderException is wrapped
 * in a plain Exception that keeps the message and holds the original as its inner exception.
 * CreateOrganization is the row mapping shared by the three loaders.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Collections.Generic;

using Prirenor.DA.Defs;
using Prirenor.DA;
using Prirenor.UtilCommon;
using PrireNor.Defs;

namespace PrireNor.Organization.DA
{
	public class COrganizationManagerDA
	{
		private bool disposed = false;

		public COrganizationManagerDA()
		{
		}

		/// <summary>
		/// Get organization by id
		/// </summary>
		/// <param name="iOrganizationId"></param>
		/// <returns></returns>
		public COrganization getOrganization(int iOrganizationId)
		{
			// Stays null when no ORG row has the id; only the first row is mapped.
			COrganization oOrganization = null;
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				//Columns list
				StringBuilder oSQL = new StringBuilder(@"SELECT ORG.* ");
				oSQL.Append(" FROM ORG ");
				oSQL.Append(" WHERE ORG.idOrg = @idOrg");
				oDataProvider.AddParameter("@idOrg", EDataType.Int, 0, iOrganizationId);

				var table = oDataProvider.RunQuery(oSQL.ToString(), "ORG").Tables["ORG"];
				if (table.Rows.Count > 0)
				{
					oOrganization = CreateOrganization(table.Rows[0]);
				}

				return oOrganization;
			}
			catch (Prirenor.DA.Exceptions.ProviderException exp)
			{
				throw new Exception(exp.Message, exp);
			}
		}

		/// <summary>
		/// Returns total count of organizations
		/// </summary>
		/// <returns></returns>
		public int TotalOrganizations()
		{
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();

				//Columns list
				string oSQL = @"SELECT COUNT(1) FROM ORG";

				// COUNT(1) counts every ORG row, so an empty table gives 0.
				return Convert.ToInt32(oDataProvider.RunQueryScalar(oSQL));
			}
			catch (Prirenor.DA.Exceptions.ProviderException exp)
			{
				throw new Exception(exp.Message, exp);
			}
		}
		/// <summary>
		/// Get all organizations
		/// </summary>
		/// <returns></returns>
		public ArrayList getOrganizations()
		{
			// Starts empty, so a table without rows returns an empty ArrayList rather than null;
			// its items are COrganization objects.
			ArrayList organizations = new ArrayList();
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				//Columns list
				StringBuilder oSQL = new StringBuilder(@"SELECT ORG.* ");
				oSQL.Append(" FROM ORG ");

				DataTable table = oDataProvider.RunQuery(oSQL.ToString(), "ORG").Tables["ORG"];
				foreach (DataRow row in table.Rows)
				{
					COrganization organization = CreateOrganization(row);
					if (organization != null)
						organizations.Add(organization);
				}
			}
			catch (Prirenor.DA.Exceptions.ProviderException exp)
			{
				throw new Exception(exp.Message, exp);
			}
			return organizations;
		}

		/// <summary>
		/// Obtiene los organizaciones asociados al usuario dado
		/// </summary>
		/// <returns></returns>
		public List<COrganization> getUserOrganizations(int iUserId)
		{
			COrganization organization;
			List<COrganization> organizations = new List<COrganization>();
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();

				StringBuilder oSQL = new StringBuilder(@"SELECT ORG.*");
				// The join goes through USERORG, so an organization is listed once for each
				// USERORG row linking it to the user.
				oSQL.Append(" FROM ORG, USERORG ");
				oSQL.Append(" WHERE USERORG.idOrg = ORG.idOrg ");
				oSQL.Append(" AND USERORG.idUser = @idUser ");
				oDataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);

				DataTable table = oDataProvider.RunQuery(oSQL.ToString(), "ORG").Tables["ORG"];

				foreach (DataRow row in table.Rows)
				{
					organization = CreateOrganization(row);
					if (organization != null)
						organizations.Add(organization);
				}

				return organizations;
			}
			catch (Prirenor.DA.Exceptions.ProviderException exp)
			{
				throw new Exception(exp.Message, exp);
			}
		}

		/// <summary>
		/// Gets the organization id by process id.
		/// </summary>
		/// <param name="idProcess">The id process.</param>
		/// <returns></returns>
		public int getOrganizationProcess(int idProcess)
		{
			try
			{
				IDataProvider oDataProvider = UtilServer.CreateDataProvider();
				// Reads IDORG from the VWBA_WFE_WFCASE view for the case whose idCase equals the
				// given id.
				StringBuilder oSQL = new StringBuilder(@"SELECT WFCASE.IDORG ");
				oSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
				oSQL.Append(" WHERE WFCASE.idCase = @idCase ");
				oDataProvider.AddParameter("@idCase", EDataType.Int, 4, idProcess);

				return Convert.ToInt32(oDataProvider.RunQueryScalar(oSQL.ToString()));
			}
			catch (Prirenor.DA.Exceptions.ProviderException exp)
			{
				throw new Exception(exp.Message, exp);
			}
		}

		/// <summary>
		/// Creates a Organization object from given row
		/// </summary>
		/// <param name="org"></param>
		/// <returns></returns>
		private COrganization CreateOrganization(DataRow org)
		{
			// guid, id, creation date and name are read directly, and a malformed guid string
			// makes the Guid constructor throw FormatException. That error is not a
			// ProviderException, so it is not wrapped.
			Guid guidOrganization = new Guid(org["guidOrganization"].ToString());
			int iOrganizationId = Convert.ToInt32(org["idOrg"]);
			DateTime dCreationDate = Convert.ToDateTime(org["orgCreationDate"]);
			string sName = org["orgName"].ToString();
			// The time zone, holiday schema and working-time schema columns go through
			// UtilCommons.NullToInt with a fallback of 0.
			int idTimeZone = UtilCommons.NullToInt(org["idTimeZone"], 0);
			int idHolidaySchema = UtilCommons.NullToInt(org["idHolidaySchema"], 0);
			int idWorkingTimeSchema = UtilCommons.NullToInt(org["idWorkingTimeSchema"], 0);

			// The constructor takes holiday schema, working-time schema and time zone in that
			// order, which differs from the order they are read above.
			COrganization oOrganization = new COrganization(iOrganizationId, sName, dCreationDate, idHolidaySchema, idWorkingTimeSchema, idTimeZone, guidOrganization);
			return oOrganization;
		}

		/// <summary>
		/// Only sets the flag; no provider is held by the instance.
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
