/*
 * Loads the user sets (role, skill, position, area, location, assignment rule and include flag)
 * stored in a given table for one foreign-key value, and resolves them into the ids of matching
 * users. CUserSetCollection fills itself once through CUserSetCollectionDA.loadUserSetsFrom. On
 * each query it turns every set into a seven-slot object array in generateTempArray, running the
 * set's rule through CRuleEngine to get a comma-separated id list. CUserSetCollectionDA.getUserIds
 * then builds one SQL query per set from that array. The slot order written by generateTempArray
 * and the indexes read by getUserIds must stay in step.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using PrireNor.Rules;
using Prirenor.DA;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Util
{
	/// <summary>
	/// Holds one user-set row; values are fixed at construction, and only the constructor resolves
	/// the rule, from its guid through CRuleManager.getRule.
	/// </summary>
	public class CUserSet
	{
		#region Propiedades

		protected int iId;
		public int Id
		{
			get{return iId;}
		}

		protected int iRoleId;
		public int RoleId
		{
			get{return iRoleId;}
		}

		protected int iSkillId;
		public int SkillId
		{
			get{return iSkillId;}
		}

		protected int iPositionId;
		public int PositionId
		{
			get{return iPositionId;}
		}

		protected int iAreaId;
		public int AreaId
		{
			get{return iAreaId;}
		}

		protected int iLocationId;
		public int LocationId
		{
			get{return iLocationId;}
		}

		protected bool bInclude;
		public bool Include
		{
			get{return bInclude;}
		}

		protected IRule rule;
		public IRule Rule
		{
			get{ return rule;}
		}

		#endregion

		/// <summary>
		/// Setea las propiedades
		/// </summary>
		internal CUserSet(int iId,int iRoleId,int iSkillId,int iPositionId,int iAreaId,int iLocationId,Guid iRuleId,bool bInclude)
		{
			this.iId = iId;
			this.iRoleId = iRoleId;
			this.iSkillId = iSkillId;
			this.iPositionId = iPositionId;
			this.iAreaId = iAreaId;
			this.iLocationId = iLocationId;
			this.bInclude = bInclude;
			rule = CRuleManager.getRule(iRuleId);

		}

		protected bool disposed;
		public void Dispose()
		{
			if (!this.disposed) 
			{
				disposed=true;
			}
		}

	}
	#region Clase CUserSetCollection

	/// <summary>
	/// An ArrayList of CUserSet filled by the constructors; every query method re-evaluates each
	/// set's rule with the ruleParams it is given.
	/// </summary>
	public class CUserSetCollection:ArrayList, IDisposable
	{
		public CUserSetCollection(string sTableName, string sFKName, int iFKValue)
		{
			// With no primary-key name, loadFrom takes the first column of each row as the set id.
			this.loadFrom(sTableName, sFKName, iFKValue, null);
		}

		public CUserSetCollection(string sTableName, string sFKName, int iFKValue, string sPKName)
		{
			this.loadFrom(sTableName, sFKName, iFKValue, sPKName);
		}

		/// <summary>
		/// Field initializers run before the constructor body, so loadFrom can already use this
		/// instance.
		/// </summary>
		protected CUserSetCollectionDA userCollectionDA = new CUserSetCollectionDA();

		/// <summary>
		/// Results of all sets are appended in collection order without removing duplicates: sets
		/// returning {5,7} and {7} give the rows 5, 7, 7. Passing 0 as the user id adds no
		/// single-user filter.
		/// </summary>
		public DataTable getDataTableUserIds(object[] ruleParams)
		{
			object[][] temp = generateTempArray(ruleParams);
			DataTable usersTable = new DataTable();
			usersTable.Columns.Add(new DataColumn("idUser", typeof(int)));
			for (int i=0; i < temp.GetLength(0); i++)
			{
				// ImportRow copies values by column name, so the query's idUser column lands in
				// the table's idUser column.
				foreach (DataRow row in userCollectionDA.getUserIds(temp[i], 0).Rows)
					usersTable.ImportRow(row);
			}
			return usersTable;
		}

		/// <summary>
		/// Same order and duplicates as getDataTableUserIds, with the boxed values read from the
		/// idUser column.
		/// </summary>
		public ArrayList getArrayListUserIds(object[] ruleParams)
		{
			ArrayList usersAugin = new ArrayList();
			foreach (DataRow row in this.getDataTableUserIds(ruleParams).Rows)
				usersAugin.Add(row["idUser"]);
			return usersAugin;
		}

		/// <summary>
		/// Returns at the first set whose query finds the user, although generateTempArray has
		/// already evaluated the rules of every set; an empty collection gives false.
		/// </summary>
		public bool isUserInCollection(object[] ruleParams, int iUserId)
		{
			object[][] temp = generateTempArray(ruleParams);
			for (int i=0; i < temp.GetLength(0); i++)
			{
				if (userCollectionDA.isUserInCollection(temp[i], iUserId))
					return true;
			}
			return false;
		}
		#region Métodos Protected

		/// <summary>
		/// Metodo que carga el UserSetCollection
		/// </summary>
		/// <param name="sTableName">Nombre de la tabla</param>
		/// <param name="sFKName">Nombre de la llave foranea que llega</param>
		/// <param name="iFKValue">Valor de la llave foranea</param>
		/// <param name="sPKName">Nombre de la llave primaria (opcional)</param>
		private void loadFrom(string sTableName, string sFKName, int iFKValue, string sPKName)
		{
			DataTable dtUserSets = userCollectionDA.loadUserSetsFrom(sTableName, sFKName, iFKValue);

			// Existing items are cleared only when the query returns rows; otherwise the
			// collection keeps what it had.
			if (dtUserSets.Rows.Count > 0)
			{
				this.Clear();

				int pk;
				foreach (DataRow dr in dtUserSets.Rows)
				{
					if (sPKName == null)
						pk = Convert.ToInt32(dr[0]);
					else
						pk = Convert.ToInt32(dr[sPKName]);

					// A DBNull guidRule converts to an empty string and so gives Guid.Empty; a
					// non-empty value that is not a guid makes the Guid constructor throw.
					Guid rule = !dr["guidRule"].ToString().Equals(string.Empty) ? new Guid(dr["guidRule"].ToString()) : Guid.Empty;
					// Missing criteria become 0, which getUserIds reads as "no filter on this
					// criterion"; a DBNull include becomes false, which makes the set an
					// exclusion.
					CUserSet userSet = new CUserSet(pk,
						Prirenor.UtilCommon.UtilCommons.NullToInt(dr["idRole"],0),
						Prirenor.UtilCommon.UtilCommons.NullToInt(dr["idSkill"],0),
						Prirenor.UtilCommon.UtilCommons.NullToInt(dr["idPosition"],0),
						Prirenor.UtilCommon.UtilCommons.NullToInt(dr["idArea"],0),
						Prirenor.UtilCommon.UtilCommons.NullToInt(dr["idLocation"],0),rule,
						Convert.ToBoolean(dr["include"] == System.DBNull.Value? false :dr["include"]));
						
					this.Add(userSet);
				}
			}
		}

		/// <summary>
		/// Slot 0 is the include flag as 1 or 0, slots 1–5 are the role, skill, position, area and
		/// location ids, and slot 6 is the rule's comma-separated ids or "". Example: an include
		/// set with role 3 whose rule returns {12, 15} gives {1,3,0,0,0,0,"12,15"}.
		/// </summary>
		private object[][] generateTempArray(object[] ruleParams)
		{
			int i = 0;

			Object[][] retVal = null;

			// Crea el array con la lista de usuarios para cada grupo
			retVal = new Object[this.Count][];
			foreach (CUserSet set in this)
			{
				retVal[i] = new object[7];

				// Include
				retVal[i][0] = set.Include?1:0;

				// Role
				retVal[i][1] = set.RoleId;

				// Skill
				retVal[i][2] = set.SkillId;

				// Position
				retVal[i][3] = set.PositionId;

				// Area
				retVal[i][4] = set.AreaId;

				// Location
				retVal[i][5] = set.LocationId;

				// Rule
				if (set.Rule == null || set.Rule.RuleGuid.Equals(Guid.Empty))
				{
					retVal[i][6] = "";
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					ArrayList retUserList = null;
					try
					{
						// Process rule
						object retValTemp = CRuleEngine.processRule(set.Rule,ruleParams, null);
						// Any result other than an ArrayList is taken as a single user id;
						// Convert.ToInt32 turns a null result into 0.
						if(retValTemp is ArrayList)
						{
							retUserList = (ArrayList)retValTemp;
						}
						else
						{
							try
							{
								retUserList = new System.Collections.ArrayList();
								retUserList.Add(Convert.ToInt32(retValTemp));
							}
							catch(Exception ex)
							{
								// The conversion error is kept as the inner exception, and the
								// message carries the rule id.
								throw new ApplicationException(string.Format(CResources.GetResourceString("CUserSetCollection_ValidRet", "Assignation rule (id:{0}) does not return a valid ArrayList of users nor a int"), set.Rule.Id), ex);
							}
						}
					}
					catch(Exception)
					{
						throw;
					}
					
					if(retUserList == null)
					{
						retVal[i][6] = "";
					}
					else
					{
						foreach (object user_id in retUserList)
						{
							sb.Append(user_id.ToString()).Append(",");
						}
						// Drops the trailing comma; an empty list gives "", so getUserIds adds no
						// id-list filter for that set.
						if (sb.Length > 0)
							sb.Remove(sb.Length-1, 1);
						retVal[i][6] = sb.ToString();
					}
				}
				i++;
			}
			return retVal;
		}
		#endregion

		#region IDisposable Members
		protected bool disposed;

		/// <summary>
		/// Disposes each contained set and then sets the flag, so later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed) 
			{
				
				foreach (CUserSet set in this)
				{
					set.Dispose();
				}
				disposed=true;
			}
		}
		#endregion
	}
	#endregion

	#region Clase CUserSetCollectionDA

	/// <summary>
	/// Each query method creates its own data provider and disposes it through a using block.
	/// </summary>
	public class CUserSetCollectionDA: IDisposable
	{
		#region Métodos Públicos
		/// <summary>
		/// Carga los grupos de usuarios de la tabla indicada
		/// </summary>
		public System.Data.DataTable loadUserSetsFrom(string sTableName, string sFKName, int iFKValue)
		{
			try
			{
				StringBuilder sql = new StringBuilder(" SELECT * ");
				sql.AppendFormat(" FROM {0} ", sTableName);
				sql.AppendFormat(" WHERE {0} = {1} ", sFKName, iFKValue);

				using(IDataProvider dp = PrireNor.Defs.UtilServer.CreateDataProvider())
				{
					// The result set is named USERSET and read back under that same name.
					return dp.RunQuery(sql.ToString(), "USERSET").Tables["USERSET"];
				}
			}
			catch(ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Obtiene la lista de usuarios para un radical
		/// </summary>
		public DataTable getUserIds(object[] users, int iUserId)
		{
			try
			{
				StringBuilder sql = new StringBuilder(" SELECT WFUSER.idUser ");
				StringBuilder fromsql = new StringBuilder(" FROM WFUSER ");
				StringBuilder wheresql = new StringBuilder(" WHERE WFUSER.enabledForAssignation = 1 ");
				StringBuilder paramsql = new StringBuilder();
				// A user id of 0 leaves the query open to all users enabled for assignment.
				if(iUserId!=0)
				{
					wheresql.AppendFormat(" AND WFUSER.idUser = {0} ", iUserId);
				}
				// Arma pedazos comunes del query
				// Si vienen con rol
				if((int)users[1] != 0)
				{
					fromsql.Append(" , USERROLE, ROLE ");
					wheresql.Append(" AND WFUSER.idUser = USERROLE.idUser AND USERROLE.idRole = ROLE.idRole ");
					// Column 0 of the set array decides the operator for every filter: 1 (include)
					// gives "=", 0 (exclude) gives "<>" or NOT IN, so one flag flips all criteria of the
					// set together; the role, skill and position filters check all roles, skills and
					// positions of the user.
					paramsql.AppendFormat((int)users[0] == 0?" AND WFUSER.idUser NOT IN (SELECT USERROLE.idUser FROM USERROLE WHERE USERROLE.idRole = @idRole) ":" AND ROLE.idRole = {0} ", users[1]);
				}

				// Si viene radical con skill
				if((int)users[2] != 0)
				{
					fromsql.Append(" , USERSKILL, SKILL ");
					wheresql.Append(" AND WFUSER.idUser = USERSKILL.idUser AND USERSKILL.idSkill = SKILL.idSkill ");
					paramsql.AppendFormat((int)users[0] == 0?" AND WFUSER.idUser NOT IN (SELECT USERSKILL.idUser FROM USERSKILL WHERE USERSKILL.idSkill = @idSkill) ":" AND SKILL.idSkill = {0} ", users[2]);
				}

				// Si viene el radical con una posición
				if((int)users[3] != 0)
				{
					fromsql.Append(" , USERPOSITION, ORGPOSITION ");
					wheresql.Append(" AND WFUSER.idUser = USERPOSITION.idUser AND USERPOSITION.idPosition = ORGPOSITION.idPosition ");
					paramsql.AppendFormat((int)users[0] == 0?" AND WFUSER.idUser NOT IN (SELECT USERPOSITION.idUser FROM USERPOSITION WHERE USERPOSITION.idPosition = @idPosition) ":" AND ORGPOSITION.idPosition = {0} ", users[3]);
				}

				// Si se envia el radical con un area
				if((int)users[4] != 0)
				{
					// Area and location are columns of WFUSER itself, so exclusion compares them
					// with "<>" instead of using a NOT IN subquery.
					fromsql.Append(" , AREA ");
					wheresql.Append(" AND WFUSER.idArea = AREA.idArea ");
					paramsql.AppendFormat(" AND AREA.idArea {0} {1} ", (int)users[0] == 0?"<>":"=", users[4]);
				}

				// Si se envia el radical con una localizacion
				if((int)users[5] != 0)
				{
					fromsql.Append(" , LOCATION ");
					wheresql.Append(" AND WFUSER.idLocation = LOCATION.idLocation ");
					paramsql.AppendFormat(" AND LOCATION.idLocation {0} {1} ", (int)users[0] == 0?"<>":"=", users[5]);
				}

				// Se le envía la lista de usuarios
				if (users[6].ToString().Length > 0)
				{
					fromsql.Append(string.Empty);

					wheresql.Append(string.Empty);
					// Example: include 1 with "12,15" gives " AND WFUSER.idUser  IN (12,15) ";
					// include 0 gives NOT IN with the same list.
					paramsql.AppendFormat(" AND WFUSER.idUser {0} IN ({1}) ",
						(int)users[0] == 0?"NOT":string.Empty,
						toIdList(users[6]));
				}

				// Arma el query
				sql.Append(fromsql.ToString());
				sql.Append(wheresql.ToString());
				sql.Append(paramsql.ToString());

				// When no filter was added this appends an always-false condition; an empty user
				// set then matches nobody instead of every enabled user.
				if(paramsql.Length == 0)
					sql.Append(" AND 1 <> 1 ");

				// Ejecuta el Query
				using(IDataProvider ldata = PrireNor.Defs.UtilServer.CreateDataProvider())
				{
					// The @ parameters appear only in the exclusion subqueries, so each is added
					// under the same condition that wrote its subquery above.
					if((int)users[0] == 0 && (int)users[1] != 0)
						ldata.AddParameter("@idRole", users[1]);
					if((int)users[0] == 0 && (int)users[2] != 0)
						ldata.AddParameter("@idSkill", users[2]);
					if((int)users[0] == 0 && (int)users[3] != 0)
						ldata.AddParameter("@idPosition", users[3]);
					DataTable resultTable = ldata.RunQuery(sql.ToString(), "USERID").Tables["USERID"];
					return resultTable;
				}
			}
			catch(ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Determina si el usuario pertenece a la coleccion
		/// </summary>
		public bool isUserInCollection(object[] users, int iUserId)
		{
			// Passing the user id limits the query to that user, so any returned row means the
			// user belongs to the set.
			bool retVal = false;
			if (this.getUserIds(users, iUserId).Rows.Count > 0)
				retVal = true;
			return retVal;
		}
		#endregion

		/// <summary>
		/// Splits on commas and keeps only tokens that parse as long after trimming: "12, x,15"
		/// becomes "12,15". When none parse it returns "-1", so the IN list is never empty.
		/// </summary>
		private static string toIdList(object ids)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string token in ids.ToString().Split(','))
			{
				long id;
				if (long.TryParse(token.Trim(), out id))
					sb.Append(id).Append(",");
			}
			if (sb.Length > 0)
				sb.Remove(sb.Length-1, 1);
			else
				sb.Append("-1");
			return sb.ToString();
		}

		#region IDisposable Members
		private bool disposed;
		public void Dispose()
		{
			if (!this.disposed) 
			{
				disposed=true;
			}
		}
		#endregion
	}
	#endregion
}
