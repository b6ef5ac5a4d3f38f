using System;
using System.Data;
using System.Linq;
using System.Text;

using PrireNor.Defs;

using Prirenor.DA;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;

using Prirenor.Trace;

namespace PrireNor.WFES.Alerts.Util
{
	/// <summary>
	/// Data access for the user sets.
	/// </summary>
	public class CUserSetCollectionDA : IDisposable
	{

		#region Vars

		private bool disposed;

		#endregion

		public CUserSetCollectionDA()
		{
		}

		/// <summary>
		/// Get the user sets from Database
		/// </summary>
		/// <param name="sTableName"></param>
		/// <param name="sFKName"></param>
		/// <param name="iFKValue"></param>
		/// <returns></returns>
		public DataTable loadUserSetsFrom(string sTableName, string sFKName, int iFKValue)
		{
			try
			{
				StringBuilder sQuery = new StringBuilder(" SELECT * ");
				sQuery.AppendFormat(" FROM {0} ", sTableName);
				// The table and column names are placed into the SQL text as given, so callers
				// must pass known identifiers.
				sQuery.AppendFormat(" WHERE {0} = {1} ", sFKName, iFKValue);

				using(IDataProvider dataProvider = UtilServer.CreateDataProvider())
				{
					return dataProvider.RunQuery(sQuery.ToString(), "USERSET").Tables["USERSET"];
				}
			}
			catch(ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// 
		// Get Users from database  based on the user set filters
		// </summary>
		/// <param name="users"></param>
		/// <param name="iUserId"></param>
		/// <returns></returns>
		public DataTable getUserIds(object[] users, int iUserId)
		{
			try
			{
				StringBuilder sQueryString = new StringBuilder(" SELECT WFUSER.idUser ");
				StringBuilder sFrom = new StringBuilder(" FROM WFUSER ");
				StringBuilder sWhere = new StringBuilder(" WHERE WFUSER.enabledForAssignation = 1 ");
				// users[0]:  Include = 1 | Exclude = 0
				// users[1]:  RoleId
				// users[2]:  SkillId
				// users[3]:  PositionId
				// users[4]:  AreaId
				// users[5]:  LocationId
				// users[6]:  Comma separated user ids returned by the UserSet rule
				StringBuilder sSubFilter = new StringBuilder();

				// A nonzero user id limits the query to that one user, which is how membership is
				// tested.
				if(iUserId != 0)
				{
					sWhere.AppendFormat(" AND WFUSER.idUser = {0} ", iUserId);
				}
				if((int)users[1] != 0)
				{
					sFrom.Append(" , USERROLE, ROLE ");
					sWhere.Append(" AND WFUSER.idUser = USERROLE.idUser AND USERROLE.idRole = ROLE.idRole ");
					// In an exclude set every active filter becomes "<>" or NOT IN, matched
					// against each joined row of the user; the role, skill and position filters check
					// all roles, skills and positions of the user.
					sSubFilter.AppendFormat(((int)users[0] == 0? " AND WFUSER.idUser NOT IN (SELECT USERROLE.idUser FROM USERROLE WHERE USERROLE.idRole = @idRole) " : " AND ROLE.idRole = {0} "), users[1]);
				}
				if((int)users[2] != 0)
				{
					sFrom .Append(" , USERSKILL, SKILL ");
					sWhere.Append(" AND WFUSER.idUser = USERSKILL.idUser AND USERSKILL.idSkill = SKILL.idSkill ");
					sSubFilter.AppendFormat(((int)users[0] == 0? " AND WFUSER.idUser NOT IN (SELECT USERSKILL.idUser FROM USERSKILL WHERE USERSKILL.idSkill = @idSkill) " : " AND SKILL.idSkill = {0} "), users[2]);
				}
				if((int)users[3] != 0)
				{
					sFrom .Append(" , USERPOSITION, ORGPOSITION ");
					sWhere.Append(" AND WFUSER.idUser = USERPOSITION.idUser AND USERPOSITION.idPosition = ORGPOSITION.idPosition ");
					sSubFilter.AppendFormat(((int)users[0] == 0? " AND WFUSER.idUser NOT IN (SELECT USERPOSITION.idUser FROM USERPOSITION WHERE USERPOSITION.idPosition = @idPosition) " : " AND ORGPOSITION.idPosition = {0} "), users[3]);
				}
				if((int)users[4] != 0)
				{
					sFrom .Append(" , AREA ");
					sWhere.Append(" AND WFUSER.idArea = AREA.idArea ");
					sSubFilter.AppendFormat(" AND AREA.idArea {0} {1} ", ((int)users[0] == 0? "<>" : "="), users[4]);
				}
				if((int)users[5] != 0)
				{
					sFrom.Append(" , LOCATION ");
					sWhere.Append(" AND WFUSER.idLocation = LOCATION.idLocation ");
					sSubFilter.AppendFormat(" AND LOCATION.idLocation {0} {1} ", ((int)users[0] == 0? "<>" : "="), users[5]);
				}
				if(users[6].ToString().Length > 0)
				{
					// Each id is converted to an int before it goes into the query, so a value
					// that is not a number throws instead of reaching the SQL.
					string sUserIds = string.Join(",", users[6].ToString().Split(',').Select(sUserId => Convert.ToInt32(sUserId.Trim())));
					sFrom.Append(string.Empty);
					sWhere.Append(string.Empty);
					sSubFilter.AppendFormat(" AND WFUSER.idUser {0} IN ({1}) ", (int)users[0] == 0? "NOT" : string.Empty, sUserIds);
				}

				sQueryString.Append(sFrom.ToString());
				sQueryString.Append(sWhere.ToString());
				sQueryString.Append(sSubFilter.ToString());
				// A set with no active filter would match every enabled user; the always-false
				// condition makes it match nobody.
				if(sSubFilter.Length == 0)
				{
					sQueryString.Append(" AND 1 <> 1 ");
				}

				using(IDataProvider dataProvider = UtilServer.CreateDataProvider())
				{
					if((int)users[0] == 0 && (int)users[1] != 0)
						dataProvider.AddParameter("@idRole", users[1]);
					if((int)users[0] == 0 && (int)users[2] != 0)
						dataProvider.AddParameter("@idSkill", users[2]);
					if((int)users[0] == 0 && (int)users[3] != 0)
						dataProvider.AddParameter("@idPosition", users[3]);
					return dataProvider.RunQuery(sQueryString.ToString(), "USERID").Tables["USERID"];
				}
			}
			catch(ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="users"></param>
		/// <param name="iUserId"></param>
		/// <returns></returns>
		public bool isUserInCollection(object[] users, int iUserId)
		{
			bool bReturn = false;

			// True when the set returns at least one row for this user.
			if(getUserIds(users, iUserId).Rows.Count > 0)
			{
				bReturn = true;
			}

			return bReturn;
		}

        public void Dispose()
		{
			if(!disposed)
			{
				disposed = true;
			}
		}

	}
}
