/*
 * Reads and writes saved search definitions in the STOREDQUERY table, along with each query's rows
 * in STOREDQUERYVALUE and its user and group share lists in STOREDQUERYUSER and STOREDQUERYGROUP.
 * Every method opens its own data provider in a using block, binds its arguments, runs one or more
 * SQL statements and disposes the provider, so no connection or state is kept between calls. Reads
 * come back as a DataTable under a fixed table name. Inserts return or check the new identity
 * value. Updates and deletes return true once their statements run without throwing. Deleting a
 * query first calls the two share-clearing methods, then removes its values and its own row.
 */
using System;
using System.Data;

using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;

using PrireNor.Defs;

namespace PrireNor.WFES.Query.DA
{
	/// <summary>
	/// Holds no data besides the disposed flag, so one instance can serve any number of calls in
	/// any order.
	/// </summary>
	public class CStoredQueryDA : System.IDisposable 
	{
		#region Private Variables	

		private bool m_bDisposed = false;

		#endregion Private Variables	
 
		#region Public Constructor	

		public CStoredQueryDA()
		{
		}		

		#endregion Public Constructor		

		#region Members Disposer

		/// <summary>
		/// Only sets the flag; nothing else needs releasing because each method disposes its own
		/// provider before returning. Repeated calls do nothing further.
		/// </summary>
		public void Dispose()
		{
			// Because the class supports multiple calls to Dispose, 
			// it needs private bool variable for tracking whether Dispose has been already called.
			// This variable will indicate whether this method's resources have been already released.
			if(!m_bDisposed)
			{
				m_bDisposed = true;
			}
		}	

		#endregion Members Disposer

		#region CStoredQueryDA Methods
		
		/// <summary>
		/// Reads the rows for one query id with all seven STOREDQUERY columns, returned as the
		/// table named STOREDQUERYDATA.
		/// </summary>
		public DataTable GetStoredQuery(int idStoredQuery)
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					// The ? placeholders are positional, so the AddParameter calls must follow the
					// order in which ? appears in the statement; every statement in this class is
					// written that way.
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

					string query = 
						"SELECT STOREDQUERY.idStoredQuery, " +
						"STOREDQUERY.sqName, " +
						"STOREDQUERY.sqDescription, " +
                        "STOREDQUERY.idUser, " +
                        "STOREDQUERY.idQueryForm, " +
						"STOREDQUERY.sqSearchAllUsers, " +
                        "STOREDQUERY.sqProcessState " +
						"  FROM STOREDQUERY " +
						" WHERE STOREDQUERY.idStoredQuery = ?";

					return dp.RunQuery(query, "STOREDQUERYDATA").Tables["STOREDQUERYDATA"];
				}
		}

        /// <summary>
        /// Uses the BASE ODS provider with the default configuration rather than UtilServer's
        /// provider. COUNT(*) gives 0 for a missing id and 1 or more otherwise, so the result is
        /// true only when some row has that id.
        /// </summary>
        public bool ExistsStoredQuery(int idStoredQuery)
        {
            using (IOdsDataProvider dp = Ods.OdsDataProviderUtils.GetOdsDataProvider(EOdsType.BASE, CConfiguration.DefaultConfiguration))
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

                string query =
                    "SELECT COUNT(*) FROM STOREDQUERY WHERE idStoredQuery = ?";

                return Convert.ToInt32(dp.RunQueryScalar(query)) > 0;
            }
        }

		/// <summary>
		/// No filter: every stored query of every user and form, with the same seven columns as
		/// GetStoredQuery.
		/// </summary>
		public DataTable GetAllStoredQueries()
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					string query = 
						"SELECT STOREDQUERY.idStoredQuery, " +
						"STOREDQUERY.sqName, " +
						"STOREDQUERY.sqDescription, " +
						"STOREDQUERY.idUser, " +
                        "STOREDQUERY.idQueryForm, " +
                        "STOREDQUERY.sqSearchAllUsers, " +
                        "STOREDQUERY.sqProcessState " +
						" FROM STOREDQUERY ";

					return dp.RunQuery(query, "STOREDQUERIES").Tables["STOREDQUERIES"];
				}
		}

        /// <summary>
        /// Limits the list to one query form; the columns match the unfiltered overload.
        /// </summary>
        public DataTable GetAllStoredQueries(int idQueryForm)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);

                string query =
                    "SELECT STOREDQUERY.idStoredQuery, " +
                    "STOREDQUERY.sqName, " +
                    "STOREDQUERY.sqDescription, "+                    
                    " STOREDQUERY.idUser, " +
                    "STOREDQUERY.idQueryForm, " +
                    "STOREDQUERY.sqSearchAllUsers, " +
                    "STOREDQUERY.sqProcessState " +
                    " FROM STOREDQUERY " +
                    " WHERE idQueryForm = ?";

                return dp.RunQuery(query, "STOREDQUERIES").Tables["STOREDQUERIES"];
            }
        }

        /// <summary>
        /// Limits the list to one form and one user. Unlike the other list overloads, the result
        /// has only five columns and lacks sqSearchAllUsers and sqProcessState, so a caller that
        /// reads those columns needs a different overload.
        /// </summary>
        public DataTable GetAllStoredQueries(int idQueryForm, int idUser )
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);
                dp.AddParameter("@idUser", EDataType.Int, 4, CDAUtil.GetQuotedValue(idUser));

                string query =
                    "SELECT STOREDQUERY.idStoredQuery, " +
                    "STOREDQUERY.sqName, " +
                    "STOREDQUERY.sqDescription, " +
                    " STOREDQUERY.idUser, " +
                    "STOREDQUERY.idQueryForm " +
                    " FROM STOREDQUERY " +                    
                    " WHERE idQueryForm = ? AND idUser = ?";

                return dp.RunQuery(query, "STOREDQUERIES").Tables["STOREDQUERIES"];
            }
        }


		/// <summary>
		/// Writes only name, description, owner and form. sqSearchAllUsers and sqProcessState are
		/// not set here; UpdateStoredQueryExtendedValues writes them.
		/// </summary>
		public int AddStoredQuery( string sName, string sDescription, int idUser, int idQueryForm )
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{


					// The sizes 26 and 250 are the declared parameter lengths for name and
					// description. UpdateStoredQuery uses the same sizes, so change both methods
					// together.
					dp.AddParameter("@sqName", EDataType.VarChar, 26,sName);
					dp.AddParameter("@sqDescription", EDataType.VarChar, 250, sDescription);
					dp.AddParameter("@idUser", EDataType.Int, 4, idUser);
					dp.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);	

					string query = 
						"INSERT INTO STOREDQUERY " + 

						" ( sqName, " +
						"sqDescription, " +
                        "idUser, " +
                        "idQueryForm " +
						") VALUES " +

						" ( ?, " +
						"?, " +
						"?, " +
                        "? " +
						")";

					// RunInsertIdentity runs the insert and returns the new value of
					// StoredQuery.idStoredQuery.
					int idStoredQuery = dp.RunInsertIdentity(query, new AppTableIdentity("StoredQuery", "idStoredQuery"));

					// An identity of 0 or below counts as unknown. The caller then gets a
					// CStoredQueryException with NoIdentity instead of an id, even though the
					// message says the row was inserted.
					if(idStoredQuery > 0)
						return idStoredQuery;
					else
						throw new CStoredQueryException (BaseApplicationException.ENumberError.NoIdentity, CResources.GetResourceString("CStoredQueryDA_NoIdentity", "CStoredQueryDA - Row Inserted, but identity value is unknown."));
				}
		}

		/// <summary>
		/// Overwrites all four editable columns of the row that matches idStoredQuery. Returns true
		/// whenever the statement runs without throwing, including when no row has that id, so
		/// failures surface only as exceptions.
		/// </summary>
		public bool UpdateStoredQuery( int idStoredQuery, string sName, string sDescription, int idUser, int idQueryForm)
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@sqName", EDataType.VarChar, 26,sName);
					dp.AddParameter("@sqDescription", EDataType.VarChar, 250, sDescription);
					dp.AddParameter("@idUser", EDataType.Int, 4, idUser);
					dp.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);				

					string query = 
						"UPDATE STOREDQUERY SET " +
						"sqName = ?, " +
						"sqDescription = ?, " +
                        "idUser = ?, " +
                        "idQueryForm = ? " +
						" WHERE idStoredQuery = ?";

					dp.RunQuery(query);

					return true;
				}
		}

        /// <summary>
        /// Writes the two columns that AddStoredQuery and UpdateStoredQuery leave untouched. The
        /// process state is stored as its integer enum value, which GetStoredQueryProcessState
        /// casts back.
        /// </summary>
        public bool UpdateStoredQueryExtendedValues(int idStoredQuery, bool bSearchAllUsers, EProcessState processState)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {                
                dp.AddParameter("@sqSearchAllUsers", EDataType.Boolean, 0, bSearchAllUsers);
                dp.AddParameter("@sqProcessState", EDataType.Int, 0, (int)processState);
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

                string query =
                    "UPDATE STOREDQUERY SET " +
                    "sqSearchAllUsers = ?, " +
                    "sqProcessState = ? " +
                    " WHERE idStoredQuery = ?";

                dp.RunQuery(query);

                return true;
            }
        }
		
		/// <summary>
		/// Runs in this order: share lists, then values, then the query row, so no dependent row is
		/// left pointing at the deleted id. The share deletions use their own providers before this
		/// one opens, so if a later step throws, the shares are already gone.
		/// </summary>
		public bool DeleteStoredQuery ( int idStoredQuery )
		{
            // Delete all user and group shared
            DeleteAllGroupToShare(idStoredQuery);
            DeleteAllUsersToShare(idStoredQuery);

			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					//First we remove all the values of the stored query
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

					string queryDeleteValues = 
						"DELETE FROM STOREDQUERYVALUE " +
						"WHERE idStoredQuery = ? ";

					dp.RunQuery(queryDeleteValues);


					//then we remove the stored query				
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

					string queryDelete=
						" DELETE FROM STOREDQUERY " +
						" WHERE idStoredQuery = ? ";

					dp.RunQuery(queryDelete);

					return true;
				}
		}


		/// <summary>
		/// Removes every value row of a query but keeps the STOREDQUERY row itself. Returns true
		/// whether or not any rows existed.
		/// </summary>
		public bool DeleteAllStoredQueryValues(int idStoredQuery)
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
	
					string query = 
						"DELETE STOREDQUERYVALUE "+  
						"WHERE idStoredQuery " +
						" = ? ";

					dp.RunQuery(query);

					return true;
				}
		}

        #region Users and Group shared functions

        /// <summary>
        /// Returns the user ids that the query is shared with, one row per STOREDQUERYUSER entry.
        /// </summary>
        public DataTable GetAllStoredQueryUsersToShare(int idStoredQuery)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

                string query =
                    "SELECT STOREDQUERYUSER.idUser " +                    
                    "FROM STOREDQUERYUSER " +
                    "WHERE idStoredQuery = ?";

                return dp.RunQuery(query, "STOREDQUERYUSER").Tables["STOREDQUERYUSER"];
            }
        }

        /// <summary>
        /// Returns the group identifiers, read from the guidUserGroup column.
        /// </summary>
        public DataTable GetAllStoredQueryGroupsToShare(int idStoredQuery)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

                string query =
                    "SELECT STOREDQUERYGROUP.guidUserGroup " +                    
                    "FROM STOREDQUERYGROUP " +
                    "WHERE idStoredQuery = ?";

                return dp.RunQuery(query, "STOREDQUERYGROUP").Tables["STOREDQUERYGROUP"];
            }
        }

        /// <summary>
        /// Adds one share row and returns false rather than throwing when the identity read back is
        /// 0 or below. No check looks for an existing row, so calling this twice for the same pair
        /// inserts a second row.
        /// </summary>
        public bool AddUserToShare(int idStoredQuery, int idUser)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {

                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                dp.AddParameter("@idUser", EDataType.Int, 4, idUser);

                string query =
                    "INSERT INTO STOREDQUERYUSER " +

                    " ( idStoredQuery, " +                    
                    "idUser " +
                    ") VALUES " +

                    " ( ?, " +                    
                    "? " +
                    ")";

                int idStoredQueryUser = dp.RunInsertIdentity(query, new AppTableIdentity("StoredQueryUser", "idStoredQueryUser"));

                if (idStoredQueryUser > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Removes the share rows for one user and query pair; DeleteAllUsersToShare clears every
        /// user of the query.
        /// </summary>
        public void DeleteUserToShare(int idStoredQuery, int idUser)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                dp.AddParameter("@idUser", EDataType.Int, 4, idUser);

                string query =
                    "DELETE FROM STOREDQUERYUSER " +
                    "WHERE idStoredQuery = ? " + 
                    " AND idUser = ?";

                dp.RunQuery(query);                
            }
        }

        /// <summary>
        /// DeleteStoredQuery calls this before removing the query row.
        /// </summary>
        public void DeleteAllUsersToShare(int idStoredQuery)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

                string query =
                    "DELETE FROM STOREDQUERYUSER " +
                    "WHERE idStoredQuery = ? ";

                dp.RunQuery(query);                
            }
        }

        /// <summary>
        /// Follows the same pattern as AddUserToShare: one inserted row, and false when the
        /// identity read back is 0 or below.
        /// </summary>
        public bool AddGroupToShare(int idStoredQuery, int idGroup)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {

                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                dp.AddParameter("@idGroup", EDataType.Int, 4, idGroup);

                string query =
                    "INSERT INTO STOREDQUERYGROUP " +

                    " ( idStoredQuery, " +
                    "guidUserGroup " +
                    ") VALUES " +

                    " ( ?, " +
                    "? " +
                    ")";

                int idStoredQueryGroup = dp.RunInsertIdentity(query, new AppTableIdentity("StoredQueryGroup", "idStoredQueryGroup"));

                if (idStoredQueryGroup > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Matches the group by its Guid value, bound with length 36.
        /// </summary>
        public void DeleteGroupToShare(int idStoredQuery, Guid idGroup)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                dp.AddParameter("@idGroup", EDataType.Guid, 36, idGroup);

                string query =
                    "DELETE FROM STOREDQUERYGROUP " +
                    "WHERE idStoredQuery = ? " +
                    " AND guidUserGroup = ?";

                dp.RunQuery(query);
            }
        }

        /// <summary>
        /// DeleteStoredQuery calls this before removing the query row.
        /// </summary>
        public void DeleteAllGroupToShare(int idStoredQuery)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

                string query =
                    "DELETE FROM STOREDQUERYGROUP " +
                    "WHERE idStoredQuery = ? ";

                dp.RunQuery(query);
            }
        }

        #endregion Users and Group shared functions

        /// <summary>
        /// Method used to get the Process State for the given stored query
        /// </summary>
        /// <param name="idStoredQuery">Stored query identifier</param>
        public EProcessState GetStoredQueryProcessState(int idStoredQuery)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
                // Casts the stored integer to EProcessState without a range check, so a number
                // that matches no enum member comes back unchanged. If the scalar is null,
                // Convert.ToInt32 returns 0, which gives the enum value numbered 0.
                return (EProcessState)(Convert.ToInt32(dp.RunQueryScalar("SELECT SQPROCESSSTATE FROM STOREDQUERY WHERE idStoredQuery = ?")));
            }            
        }
		#endregion CStoredQueryDA Methods		
	}
}
