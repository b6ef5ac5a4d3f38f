using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;

namespace PrireNor.WFES.DA
{
	/// <summary>
	/// Reads assignation rules, operations and candidate users. Each method opens its own provider
	/// and disposes it in finally, even when the query fails.
	/// </summary>
	public class CAssignationRuleDA
	{
		public CAssignationRuleDA() { }

		/// <summary>
		/// Search the candidates from assignation rule
		/// </summary>
		/// <param name="iAssignationRuleId">Assignation rule id</param>
		public DataTable getCandidates(int iAssignationRuleId)
		{
			IDataProvider provider = null;

			try
			{
				//Query to get the candidates from assignation Rule
				provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				StringBuilder query = new StringBuilder("SELECT * FROM ASSIGNEE WHERE idAssigRule = ");
				// The id is an int, so concatenating it cannot inject text, but the plan differs
				// per value, unlike getAssigneeOperations, which binds a parameter.
				query.Append(iAssignationRuleId);

				// The name passed to RunQuery is the table name that is read back from the
				// returned set, so the two strings must match.
				return provider.RunQuery(query.ToString(), "CANDIDATE").Tables["CANDIDATE"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.Historical_Queries_Error, pe.Message, pe);
			}
			finally
			{
				if (provider != null)
				{
					provider.Dispose();
				}
			}
		}

		/// <summary>
		/// Get the assignee operations from assignation rule
		/// </summary>
		/// <param name="iAssignationRuleId">Assignation rule id</param>
		public DataTable getAssigneeOperations(int iAssignationRuleId)
		{
			IDataProvider provider = null;

			try
			{
				//Query to get the assignee operation from assignation Rule
				provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				StringBuilder query = new StringBuilder("SELECT * FROM ASSIGNEEOPERATION WHERE idAssigRule = @idAssigRule ");

				provider.AddParameter("@idAssigRule", EDataType.Int, 0, iAssignationRuleId);

				return provider.RunQuery(query.ToString(), "ASSIGNEEOPERATION").Tables["ASSIGNEEOPERATION"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.Historical_Queries_Error, pe.Message, pe);
			}
			finally
			{
				if (provider != null)
				{
					provider.Dispose();
				}
			}
		}

		/// <summary>
		/// Get the assignee rules by assignee operation
		/// </summary>
		/// <param name="iAssigneeOperationId">Assignee operation id</param>
		public DataTable getAssigneeRules(int iAssigneeOperationId)
		{
			IDataProvider provider = null;

			try
			{
				//Query to get the assignee rules by assignee operation
				provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				string query = string.Concat("SELECT * FROM ASSIGNEERULE WHERE idAssigneeOperation = ", iAssigneeOperationId);

				return provider.RunQuery(query, "ASSIGNEERULE").Tables["ASSIGNEERULE"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.Historical_Queries_Error, pe.Message, pe);
			}
			finally
			{
				if (provider != null)
				{
					provider.Dispose();
				}
			}
		}

		/// <summary>
		/// Get the final candidates(users)
		/// </summary>
		/// <param name="sTables">Query tables</param>
		/// <param name="sJoinInfo">Query join string</param>
		/// <param name="sOuterJoinInfo">Query outer join infomation</param>
		/// <param name="sFilters">Final query filters</param>
		/// <param name="sTempTablesCreationQuery">Temporal creation tables query</param>
		/// <param name="sTempTablesDeletionQuery">Temporal deletion tables query</param>
		public DataTable getCandidates(string sTables, string sJoinInfo, string sOuterJoinInfo, string sFilters, string sTempTablesCreationQuery, string sTempTablesDeletionQuery, List<IParameter> parameters)
		{
			IDataProvider provider = null;
			try
			{
				provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// The callers' parameters must cover every name used in the SQL fragments and
				// temp-table scripts below.
				provider.Parameters.AddRange(parameters);

				// The fragments are spliced in as given, so each must start with its own
				// separator: sJoinInfo and sFilters are appended straight after the fixed WHERE,
				// so each needs a leading AND. The temp-table scripts run in the same batch as the
				// select, before and after it.
				string sFinalQuery = sTempTablesCreationQuery +
						" SELECT DISTINCT WFUSER.idUser " +
				$" FROM WFUSER {sOuterJoinInfo}{sTables}" +
				$" WHERE 1 = 1 AND WFUSER.enabled = 1 AND enabledForAssignation = 1 {sJoinInfo}{sFilters}" +
				@" ORDER BY WFUSER.idUser " +
						sTempTablesDeletionQuery;

				return provider.RunQuery(sFinalQuery, "CANDIDATES").Tables["CANDIDATES"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.Historical_Queries_Error, pe.Message, pe);
			}
			finally
			{
				if (provider != null)
				{
					provider.Dispose();
				}
			}
		}

		public void Dispose()
		{
		}
	}
}
