using System;
using System.Data;
using System.Collections;
using System.Text;

using PrireNor.Defs;
using PrireNor.Rules;

using Prirenor.DA;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;

using Prirenor.Trace;

namespace PrireNor.WFES.Alerts.Util
{
	/// <summary>
	/// Collection of user sets loaded from a recipients table.
	/// </summary>
	public class CUserSetCollection : ArrayList, IDisposable
	{
		#region Vars

		protected bool disposed;

		// Data Access
		protected CUserSetCollectionDA	userCollectionDA = new CUserSetCollectionDA();

		#endregion

		/// <summary>
		// Construct the object with a user set collection
		// </summary>
		// <returns></returns>
		public CUserSetCollection(string sTableName, string sFKName, int iFKValue)
		{
			// Without a key column name the first column of each row is used as the set id.
			loadFrom(sTableName, sFKName, iFKValue, null);
		}

		/// <summary>
		// Construct the object with a user set collection
		// </summary>
		// <returns></returns>
		public CUserSetCollection(string sTableName, string sFKName, int iFKValue, string sPKName)
		{
			loadFrom(sTableName, sFKName, iFKValue, sPKName);
		}

		/// <summary>
		/// Get a DataTable
		/// </summary>
		/// <param name="ruleParams"></param>
		/// <returns></returns>
		public DataTable getDataTableUserIds(object[] ruleParams)
		{

			object[][] objArreglo = generateTempArray(ruleParams);

			// Set the return array
			DataTable dtReturn = new DataTable();

			// Create ID column
			dtReturn.Columns.Add(new DataColumn("idUser", typeof(int)));

			// The results of all sets are appended together without removing duplicates, so an
			// exclude set only narrows its own query and does not take users out of the other
			// sets.
			for(int i = 0; i < objArreglo.GetLength(0); i++)
			{
				foreach (DataRow row in userCollectionDA.getUserIds(objArreglo[i], 0).Rows)
				{
					dtReturn.ImportRow(row);
				}
			}

			return dtReturn;
		}

		/// <summary>
		/// Get an ArrayList
		/// </summary>
		/// <param name="ruleParams"></param>
		/// <returns></returns>
		public ArrayList getArrayListUserIds(params object[] ruleParams)
		{
			ArrayList alReturn = new ArrayList();

			foreach (DataRow row in getDataTableUserIds(ruleParams).Rows)
			{
				alReturn.Add(row["idUser"]);
			}

			return alReturn;
		}

		/// <summary>
		/// Verify that the user is in the collection
		/// </summary>
		/// <param name="ruleParams"></param>
		/// <param name="iUserId"></param>
		/// <returns></returns>
		public bool isUserInCollection(object[] ruleParams, int iUserId)
		{
			object[][] objArreglo = generateTempArray(ruleParams);
			foreach (object[] userSet in objArreglo)
			{
				// Returns true as soon as any single set matches the user.
				if (userCollectionDA.isUserInCollection(userSet, iUserId)) // use only enabled fields
					return true;
			}
			return false;
		}

		private void loadFrom(string sTableName, string sFKName, int iFKValue, string sPKName)
		{
			DataTable dtCollection = userCollectionDA.loadUserSetsFrom(sTableName, sFKName, iFKValue);
			// An empty result leaves the collection as it was instead of clearing it.
			if(dtCollection.Rows.Count > 0)
			{
				// Delete the records of the Array List
				this.Clear();

				foreach (DataRow row in dtCollection.Rows)
				{
					int iId;
					if(sPKName == null)
					{
						iId = Convert.ToInt32(row[0]);
					}
					else
					{
						iId = Convert.ToInt32(row[sPKName]);
					}

					// An empty guidRule value maps to Guid.Empty, which generateTempArray treats
					// as having no rule.
					Guid iRuleId = (!row["guidRule"].ToString().Equals(string.Empty))? new Guid(row["guidRule"].ToString()) : Guid.Empty;
					CUserSet objCUserSet = new CUserSet(iId,
						UtilCommons.NullToInt(row["idRole"], 0),
						UtilCommons.NullToInt(row["idSkill"], 0),
						UtilCommons.NullToInt(row["idPosition"], 0), 
						UtilCommons.NullToInt(row["idArea"], 0),
						UtilCommons.NullToInt(row["idLocation"], 0),
						iRuleId,
						Convert.ToBoolean(row["include"] == DBNull.Value ?  false : row["include"]));

					this.Add(objCUserSet);
				}
			}
		}

		/// <summary>
		/// Each set becomes seven values in the order read by CUserSetCollectionDA.getUserIds:
		/// include flag, role, skill, position, area, location, and the rule's user ids joined by
		/// commas.
		/// </summary>
		private object[][] generateTempArray(object[] ruleParams)
		{
			int iCounter = 0;
			object[][] objArreglo = null;

			objArreglo = new object[this.Count][];
			
			// Go with all the collection to get the item 
			foreach(CUserSet objCUserSet in this)
			{
				objArreglo[iCounter] = new object[7];
				objArreglo[iCounter][0] = (objCUserSet.Include == true)? 1 : 0;
				objArreglo[iCounter][1] = objCUserSet.RoleId;
				objArreglo[iCounter][2] = objCUserSet.SkillId;
				objArreglo[iCounter][3] = objCUserSet.PositionId;
				objArreglo[iCounter][4] = objCUserSet.AreaId;
				objArreglo[iCounter][5] = objCUserSet.LocationId;

                if (objCUserSet.Rule == null || objCUserSet.Rule.RuleGuid.Equals(Guid.Empty))
                {
                    objArreglo[iCounter][6] = "";
                    iCounter++;
                    continue;
                }

                StringBuilder sbWhere = new StringBuilder();
                ArrayList alUsersId = null;

                try
                {
                    object objReturn = CRuleEngine.processRule(objCUserSet.Rule, ruleParams, null);

                    // A rule may return either an ArrayList of ids or a single value that converts
                    // to an int; anything else throws.
                    if (objReturn is ArrayList)
                    {
                        alUsersId = (ArrayList)objReturn;
                    }
                    else
                    {
                        try
                        {
                            alUsersId = new ArrayList();
                            alUsersId.Add(Convert.ToInt32(objReturn));
                        }
                        catch (Exception objException)
                        {
                            throw new ApplicationException(String.Format(CResources.GetResourceString("CUserSetCollection_ValidRet", "Assignation rule (id:{0}) does not return a valid ArrayList of users nor a int"), objCUserSet.Rule.Id), objException);
                        }

                    }
                }
                catch (Exception)
                {
                    throw;
                }

                if (alUsersId == null)
                {
                    objArreglo[iCounter][6] = "";
                }
                else
                {
                    foreach (object objUserId in alUsersId)
                    {
                        sbWhere.Append(objUserId.ToString()).Append(",");
                    }

                    if (sbWhere.Length > 0)
                    {
                        // Drops the trailing comma, so ids 3 and 7 become "3,7".
                        sbWhere.Remove(sbWhere.Length - 1, 1);
                    }

                    // A rule that returns no users gives the id 0, which no user has, so an
                    // include set matches nobody and an exclude set leaves out nobody; "" would
                    // mean no rule.
                    objArreglo[iCounter][6] = sbWhere.Length > 0 ? sbWhere.ToString() : "0";
                }
				
				iCounter++;
			}

            return objArreglo;
		}

        public void Dispose()
		{
			if(!disposed)
			{
				// First dispose childs
				foreach (CUserSet objCUserSet in this)
					objCUserSet.Dispose();
				disposed = true;
			}
		}
	}
}
