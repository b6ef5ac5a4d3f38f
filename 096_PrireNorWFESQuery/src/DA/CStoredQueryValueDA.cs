/*
 * Reads and writes the STOREDQUERYVALUE rows that belong to a stored query. Each row holds a
 * render id, a value, an optional rule id and output, sort and include settings. Each method opens
 * its own provider, binds parameters in placeholder order, runs one statement and disposes the
 * provider, so the object keeps no state beyond its disposed flag. Reads return DataTables, the
 * insert returns the new identity or throws, and update and delete return true once their
 * statement runs.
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
	public class CStoredQueryValueDA : System.IDisposable
	{
		#region Private Variables	

		private bool m_bDisposed = false;

		#endregion Private Variables	
 
		#region Public Constructor

		public CStoredQueryValueDA()
		{
		}		

		#endregion Public Constructor		

		#region Members Disposer

		/// <summary>
		/// Only sets the flag; each method disposes its own provider, so nothing else needs
		/// releasing.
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

		#region CStoredQueryValueDA Methods
		
		/// <summary>
		/// Reads one value row by its own id, returned as the table named STOREDQUERYVALUEDATA.
		/// </summary>
		public DataTable GetStoredQueryValue(int idStoredQueryValue)
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@idStoredQueryValue", EDataType.Int, 4, idStoredQueryValue);

					string query = 
						"SELECT STOREDQUERYVALUE.idStoredQueryValue, " +
						"STOREDQUERYVALUE.idStoredQuery, " +
						"STOREDQUERYVALUE.idRender, " +
						" STOREDQUERYVALUE.sqvValue, " +
						"STOREDQUERYVALUE.idRuleForValue, " +
						"STOREDQUERYVALUE.sqvOutputOrder, " +
						"STOREDQUERYVALUE.sqvSortOrder, " +
						"STOREDQUERYVALUE.sqvInclude " +
						" FROM STOREDQUERYVALUE " +
						
						" WHERE STOREDQUERYVALUE.idStoredQueryValue = ?";

					return dp.RunQuery(query, "STOREDQUERYVALUEDATA").Tables["STOREDQUERYVALUEDATA"];
				}
		}

		/// <summary>
		/// Uses the BASE ODS provider with the default configuration and returns every value row of
		/// one query, in a table named STOREDQUERIES.
		/// </summary>
		public DataTable GetAllStoredQueryValues(int idStoredQuery)
		{
			using (IOdsDataProvider dp = Ods.OdsDataProviderUtils.GetOdsDataProvider(EOdsType.BASE, CConfiguration.DefaultConfiguration))
				{
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);

					string query = 
						"SELECT STOREDQUERYVALUE.idStoredQueryValue, " +
						"STOREDQUERYVALUE.idStoredQuery, " +
						"STOREDQUERYVALUE.idRender, " +
						" STOREDQUERYVALUE.sqvValue, " +
						"STOREDQUERYVALUE.idRuleForValue, " +
						"STOREDQUERYVALUE.sqvOutputOrder, " +
						"STOREDQUERYVALUE.sqvSortOrder, " +
						"STOREDQUERYVALUE.sqvInclude " +
						" FROM STOREDQUERYVALUE " +
						
						" WHERE STOREDQUERYVALUE.idStoredQuery = @idStoredQuery";

					return dp.RunQuery(query, "STOREDQUERIES").Tables["STOREDQUERIES"];
				}
		}
		
		public int AddStoredQueryValue(int idStoredQuery, 
			int idRender, object oValue, int idRuleForValue, short iOutputOrder, short iSortOrder, bool bInclude)
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
					dp.AddParameter("@idRender", EDataType.Int, 4, idRender);
					// The boolean argument is true exactly when oValue is null, and DBNull.Value
					// is sent in that case. Any other object is stored as its ToString text: 42
					// becomes "42", and an empty string stays empty.
					dp.AddParameter("@sqvValue", EDataType.VarChar, 50, oValue == null, (oValue == null)?(object)System.DBNull.Value:oValue.ToString());
					// The boolean argument is true for any rule id of 0 or below, such as 0 or -1,
					// and false for 1 and up; the id itself is passed either way.
					dp.AddParameter("@idRuleforValue", EDataType.Int, 4, idRuleForValue <= 0, idRuleForValue);
					dp.AddParameter("@sqvOutputOrder", EDataType.SmallInt, 1, iOutputOrder);
					dp.AddParameter("@sqvSortOrder", EDataType.SmallInt, 1, iSortOrder);
					dp.AddParameter("@sqvInclude", EDataType.Boolean, 1, bInclude);

					string query = 
						"INSERT INTO STOREDQUERYVALUE  " + 

						" ( idStoredQuery, " +
						"idRender, " +
						"sqvValue, " +
						"idRuleforValue, " +
						"sqvOutputOrder, " +
						"sqvSortOrder, " +
                        "sqvInclude " +
						") VALUES " +

						" ( ?, " +
						"?, " +
						"?, " +
						"?, " +
						"?, " +
						"?, " +
                        "? " +
						")";

					// An identity of 0 or below throws CStoredQueryException with NoIdentity
					// instead of returning an id.
					int idStoredQueryValue = dp.RunInsertIdentity(query, new AppTableIdentity("StoredQueryValue", "idStoredQueryValue"));

					if(idStoredQueryValue > 0)
						return idStoredQueryValue;
					else
						throw new CStoredQueryException (BaseApplicationException.ENumberError.NoIdentity, CResources.GetResourceString("CStoredQueryValueDA_NoIdentity", "CStoredQueryValueDA - Row Inserted, but identity value is unknown."));
				}
		}
		
		/// <summary>
		/// Rewrites every column of the row, including its owning idStoredQuery, so an update can
		/// attach the row to another query. Returns true whenever the statement runs without
		/// throwing.
		/// </summary>
		public bool UpdateStoredQueryValue(int idStoredQueryValue, int idStoredQuery,
			int idRender, object oValue, int idRuleForValue, short iOutputOrder, short iSortOrder, bool bInclude)
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@idStoredQuery", EDataType.Int, 4, idStoredQuery);
					dp.AddParameter("@idRender", EDataType.Int, 4, idRender);
					// Unlike AddStoredQueryValue, empty text also becomes DBNull. When
					// UtilCommons.IsNull is true, or ToString gives "", DBNull is sent and the
					// boolean argument is true, while "abc" is sent as "abc". The ||
					// short-circuits, so ToString is called only when IsNull is false.
					dp.AddParameter("@sqvValue", EDataType.VarChar, 50, UtilCommons.IsNull(oValue) || oValue.ToString().Length <= 0, UtilCommons.IsNull(oValue) || oValue.ToString().Length <= 0 ? (object)System.DBNull.Value : oValue.ToString() );
					dp.AddParameter("@idRuleforValue", EDataType.Int, 4, idRuleForValue <= 0, idRuleForValue );
					dp.AddParameter("@sqvOutputOrder", EDataType.SmallInt, 1, iOutputOrder);
					dp.AddParameter("@sqvSortOrder", EDataType.SmallInt, 1, iSortOrder);
					dp.AddParameter("@sqvInclude", EDataType.Boolean, 1, bInclude);
					dp.AddParameter("@idStoredQueryValue", EDataType.Int, 4, idStoredQueryValue);

					string query = 
						"UPDATE STOREDQUERYVALUE SET " +
						"idStoredQuery = ?, " +
						"idRender = ?, " +
						"sqvValue = ?, " +
						"idRuleforValue = ?, " +
						"sqvOutputOrder = ?, " +
						"sqvSortOrder = ?, " +
                        "sqvInclude = ? " +
						"WHERE idStoredQueryValue = ?";

					dp.RunQuery(query);

					return true;
				}
		}
		
		/// <summary>
		/// Removes one value row by its own id and returns true once the statement runs;
		/// CStoredQueryDA.DeleteAllStoredQueryValues removes all of a query's rows instead.
		/// </summary>
		public bool DeleteStoredQueryValue ( int idStoredQueryValue )
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
				{

					dp.AddParameter("@idStoredQueryValue", EDataType.Int, 4, idStoredQueryValue);

					string query=
						"DELETE FROM STOREDQUERYVALUE " +
						" WHERE idStoredQueryValue = ? ";

					dp.RunQuery(query);

					return true;
				}
		}
		#endregion CStoredQueryValueDA Methods		
	}
}
