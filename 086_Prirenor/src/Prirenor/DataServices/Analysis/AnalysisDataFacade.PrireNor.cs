using System;
using System.Collections.Generic;

using Vision.Persistence;

using PrireNor.BusinessEntities.Analysis;

namespace PrireNor.DataServices.Analysis
{
	/// <summary>
	/// Data facade for Analysis operations
	/// </summary>
	public class AnalysisDataFacade : BaseDataFacade
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AnalysisDataFacade"/> class.
		/// </summary>
		/// <param name="persistenceManager">Persistence manager object</param>
		/// <param name="parentDataContext">Parent data context</param>
		internal AnalysisDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base (persistenceManager, parentDataContext)
		{
		}

		/// <summary>
		/// Gets the user query.
		/// </summary>
		/// <param name="idUserQuery">User query identifier.</param>
		/// <returns>An instance of <see cref="UserQuery"/>.</returns>
		public UserQuery GetUserQuery(int idUserQuery)
		{
			UserQuery oUserQuery = _persistenceManager.Load<UserQuery>(idUserQuery);

			// Throws a plain Exception naming the id rather than returning null to the caller.
			if (oUserQuery == null)
			{
				throw new Exception(string.Format("User query identifier [{0}] not found.", idUserQuery));
			}

			return oUserQuery;
		}

		/// <summary>
		/// Gets the user queries by stopwatch.
		/// </summary>
		/// <param name="idStopwatch">Stopwatch identifier.</param>
		/// <returns></returns>
		public List<UserQuery> GetUserQueriesByStopwatch(Int32 idStopwatch)
		{
			List<UserQuery> lstUserQueries = _persistenceManager.Query<UserQuery>(string.Format("IdStopwatch = {0}", idStopwatch));

			return lstUserQueries;
		}


		/// <summary>
		/// Gets the user queries by counter.
		/// </summary>
		/// <param name="idCounter">Counter's identifier</param>
		/// <returns></returns>
		public List<UserQuery> GetUserQueriesByCounter(Int32 idCounter)
		{
			List<UserQuery> lstUserQueries = _persistenceManager.Query<UserQuery>(string.Format("IdCounter = {0}", idCounter));

			return lstUserQueries;
		}

		/// <summary>
		/// Gets the user queries by workflow.
		/// </summary>
		/// <param name="idWorkflow">Workflow identifier.</param>
		/// <returns></returns>
		public List<UserQuery> GetUserQueriesByWorkflow(Int32 idWorkflow)
		{
			return _persistenceManager.Query<UserQuery>(string.Format("IdWorkflow = {0}", idWorkflow));
		}

		/// <summary>
		/// Gets the stopwatch.
		/// </summary>
		/// <param name="idStopwatch">Id stopwatch.</param>
		/// <returns>An instance of <see cref="Stopwatch"/>.</returns>
		public Stopwatch GetStopwatch(int idStopwatch)
		{			
			Stopwatch oStopwatch = _persistenceManager.Load<Stopwatch>(idStopwatch);

			if (oStopwatch == null)
			{
				throw new Exception(string.Format("Stopwatch Identifier [{0}] not found.", idStopwatch));
			}

			return oStopwatch;
		}

		/// <summary>
		/// Gets the counter.
		/// </summary>
		/// <param name="idCounter">Id counter.</param>
		/// <returns>An instance of <see cref="Counter"/>.</returns>
		public Counter GetCounter(int idCounter)
		{			
			Counter oCounter = _persistenceManager.Load<Counter>(idCounter);

			if (oCounter == null)
			{
				throw new Exception(string.Format("Counter Identifier [{0}] not found.", idCounter));
			}

			return oCounter;
		}

		/// <summary>
		/// Gets the workflow stopwatches by user.
		/// </summary>
		/// <param name="idWorkflow">Workflow identifier.</param>
		/// <param name="idUser">User identifier.</param>
		/// <returns></returns>
		public List<Stopwatch> GetWorkflowStopwatchesByUser(int idWorkflow, int idUser)
		{
			// Ids are ints, so formatting them straight into the filter text cannot break the
			// quoting.
			List<Stopwatch> lstStopwatches = _persistenceManager.Query<Stopwatch>(string.Format("TaskFrom.idWorkflow = {0} AND idUser = {1}", idWorkflow, idUser));
			
			return lstStopwatches;
		}

		/// <summary>
		/// Gets the workflow counters by user.
		/// </summary>
		/// <param name="idWorkflow">Workflow identifier.</param>
		/// <param name="idUser">User identifier.</param>
		/// <returns></returns>
		public List<Counter> GetWorkflowCountersByUser(int idWorkflow, int idUser)
		{
			// Counters are linked to a workflow through Task, stopwatches through TaskFrom.
			List<Counter> lstCounters = _persistenceManager.Query<Counter>(string.Format("Task.idWorkflow = {0} AND idUser = {1}", idWorkflow, idUser));

			return lstCounters;
		}

		/// <summary>
		/// Creates the or update stopwatch.
		/// </summary>
		/// <param name="oStopwatch">The stopwatch.</param>
		/// <returns></returns>
		public Int32 CreateOrUpdateStopwatch(Stopwatch oStopwatch)
		{
			return _persistenceManager.CreateOrUpdate(oStopwatch);
		}

		/// <summary>
		/// Creates the or update counter.
		/// </summary>
		/// <param name="oCounter">The counter.</param>
		/// <returns></returns>
		public Int32 CreateOrUpdateCounter(Counter oCounter)
		{
			return _persistenceManager.CreateOrUpdate(oCounter);
		}

		/// <summary>
		/// Deletes the stopwatch.
		/// </summary>
		/// <param name="idStopwatch">Id stopwatch.</param>
		public void DeleteStopwatch(Int32 idStopwatch)
		{
			// Deletes by filter, so an id with no match deletes nothing.
			_persistenceManager.Delete<Stopwatch>(string.Format("Id = {0}", idStopwatch));
		}

		/// <summary>
		/// Deletes the counter.
		/// </summary>
		/// <param name="idCounter">Id counter.</param>
		public void DeleteCounter(Int32 idCounter)
		{
			_persistenceManager.Delete<Counter>(string.Format("Id = {0}", idCounter));
		}

		/// <summary>
		/// Stopwatches the name repeated.
		/// </summary>
		/// <param name="idStopwatch">Id stopwatch.</param>
		/// <param name="idUser">Id user.</param>
		/// <param name="idWorkflow">Id workflow.</param>
		/// <param name="sName">The name.</param>
		/// <returns></returns>
		public Boolean StopwatchNameRepeated(Int32 idStopwatch, Int32 idUser, Int32 idWorkflow, String sName)
		{
			List<Stopwatch> lstStopwatches;
			// Doubling single quotes keeps a name such as O'Neil inside the quoted literal below.
			String sSafeName = sName == null ? null : sName.Replace("'", "''");

			// A non-negative id means an existing stopwatch is being renamed, so it is excluded
			// from the match; a negative id means a new one not yet stored.
			if (idStopwatch >= 0)
			{
				lstStopwatches = _persistenceManager.Query<Stopwatch>(string.Format("Name = '{0}' AND Id <> {1} AND IdUser = {2} AND TaskFrom.idWorkflow = {3}", sSafeName, idStopwatch, idUser, idWorkflow));
			}
			else
			{
				lstStopwatches = _persistenceManager.Query<Stopwatch>(string.Format("Name = '{0}' AND IdUser = {1} AND TaskFrom.idWorkflow = {2}", sSafeName, idUser, idWorkflow));
			}

			// True when any other stopwatch of this user in this workflow already uses the name.
			return lstStopwatches.Count > 0;
		}

		/// <summary>
		/// Countersa the name repeated.
		/// </summary>
		/// <param name="idCounter">Id counter.</param>
		/// <param name="idUser">Id user.</param>
		/// <param name="idWorkflow">Id workflow.</param>
		/// <param name="sName">The name.</param>
		/// <returns></returns>
		public Boolean CounterNameRepeated(Int32 idCounter, Int32 idUser, Int32 idWorkflow, String sName)
		{
			List<Counter> lstCounters;
			String sSafeName = sName == null ? null : sName.Replace("'", "''");

			if (idCounter >= 0)
			{
				// Same rule as for stopwatches, except counters reach the workflow through Task
				// rather than TaskFrom.
				lstCounters = _persistenceManager.Query<Counter>(string.Format("Name = '{0}' AND Id <> {1} AND IdUser = {2} AND Task.idWorkflow = {3}", sSafeName, idCounter, idUser, idWorkflow));
			}
			else
			{
				lstCounters = _persistenceManager.Query<Counter>(string.Format("Name = '{0}' AND IdUser = {1} AND Task.idWorkflow = {2}", sSafeName, idUser, idWorkflow));
			}

			return lstCounters.Count > 0;
		}
	}
}
