using Prirenor.BusinessEntities.Analysis;
using System;
using System.Collections.Generic;

namespace Prirenor.DataServices.Analysis
{
    /// <summary>
    /// Manages the analysis of user workflows
    /// </summary>
    public class AnalysisDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Internal, so only code in this assembly can build the facade; the persistence manager
        /// and the parent data context are passed to the base class.
        /// </summary>
        internal AnalysisDataFacade(Persistence.IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Obtains a UserQuery given its Id
        /// </summary>
        /// <param name="idUserQuery">The query Id</param>
        /// <returns>The user query</returns>
        public UserQuery GetUserQuery(int idUserQuery)
        {
            // Load returns null for an id that does not exist, which the check below turns into an
            // exception.
            var query = _persistenceManager.Load<UserQuery>(idUserQuery);

            if (query == null)
            {
                // A missing query raises a general Exception, not a null result, so callers never
                // have to check for null.
                throw new Exception(string.Format("User query identifier [{0}] not found.", idUserQuery));
            }

            return query;
        }

        /// <summary>
        /// Gets the user queries that use a stopwatch
        /// </summary>
        /// <param name="idStopwatch">The stopwatch Id</param>
        /// <returns>This method returns the user queries that use the stopwatch with the given Id</returns>
        public List<UserQuery> GetUserQueriesByStopwatch(int idStopwatch)
        {
            // The id is an int, so formatting it into the filter cannot add quote characters. For
            // example, 7 becomes "IdStopwatch = 7".
            return _persistenceManager.Query<UserQuery>(string.Format("IdStopwatch = {0}", idStopwatch));
        }

        /// <summary>
        /// Gets the user queries that use a counter
        /// </summary>
        /// <param name="idCounter">The counter Id</param>
        /// <returns>This method returns the user queries that use the counter with the given Id</returns>
        public List<UserQuery> GetUserQueriesByCounter(int idCounter)
        {
            // An id with no matching queries gives an empty list, not an exception.
            return _persistenceManager.Query<UserQuery>(string.Format("IdCounter = {0}", idCounter));
        }

        /// <summary>
        /// Gets the user queries that use a workflow
        /// </summary>
        /// <param name="idWorkflow">The id of the workflow</param>
        /// <returns>This method returns the user queries that use the workflow with the given Id</returns>
        public List<UserQuery> GetUserQueriesByWorkflow(int idWorkflow)
        {
            return _persistenceManager.Query<UserQuery>(string.Format("IdWorkflow = {0}", idWorkflow));
        }

        /// <summary>
        /// Returns a stopwatch with the given Id
        /// </summary>
        /// <param name="idStopwatch">Stopwatch Identifier</param>
        /// <returns>The stopwatch with the given Id</returns>
        public Stopwatch GetStopwatch(int idStopwatch)
        {
            var stopwatch = _persistenceManager.Load<Stopwatch>(idStopwatch);

            if (stopwatch == null)
            {
                throw new Exception(string.Format("Stopwatch Identifier [{0}] not found.", idStopwatch));
            }

            return stopwatch;
        }

        /// <summary>
        /// Returns a counter with the given Id
        /// </summary>
        /// <param name="idCounter">Counter Identifier</param>
        /// <returns>The counter with the given Id</returns>
        public Counter GetCounter(int idCounter)
        {
            var counter = _persistenceManager.Load<Counter>(idCounter);

            if (counter == null)
            {
                throw new Exception(string.Format("Counter Identifier [{0}] not found.", idCounter));
            }

            return counter;
        }

        /// <summary>
        /// Retrieves all the stopwatches defined by a user in a given process
        /// </summary>
        /// <param name="idWorkflow">The workflow Id</param>
        /// <param name="idUser">The user Id</param>
        /// <returns>This method returns the stopwatches defined by the user in the given process</returns>
        public List<Stopwatch> GetWorkflowStopwatchesByUser(int idWorkflow, int idUser)
        {
            // The filter goes through the TaskFrom navigation to match the workflow, so a
            // stopwatch is tied to a process through its starting task.
            return _persistenceManager.Query<Stopwatch>(string.Format("TaskFrom.idWorkflow = {0} AND idUser = {1}", idWorkflow, idUser));
        }

        /// <summary>
        /// Retrieves all the counters defined by a user in a given process
        /// </summary>
        /// <param name="idWorkflow">The workflow Id</param>
        /// <param name="idUser">The user Id</param>
        /// <returns>This method returns the counter defined by the user in the given process</returns>
        public List<Counter> GetWorkflowCountersByUser(int idWorkflow, int idUser)
        {
            // Counters go through Task, not TaskFrom, to match the workflow; keep this path in
            // step with CounterNameRepeated.
            return _persistenceManager.Query<Counter>(string.Format("Task.idWorkflow = {0} AND idUser = {1}", idWorkflow, idUser));
        }

        /// <summary>
        /// This method creates or updates a Stopwatch
        /// </summary>
        /// <param name="oStopwatch">The proccess fro wich the stopwatch will be created or updated</param>
        /// <returns>The id of the stopwatch</returns>
        public int CreateOrUpdateStopwatch(Stopwatch oStopwatch)
        {
            // The return value is the id of the created or updated stopwatch.
            return _persistenceManager.CreateOrUpdate(oStopwatch);
        }

        /// <summary>
        /// This method creates or updates a Counter
        /// </summary>
        /// <param name="oCounter">The proccess from wich the counter will be created or updated</param>
        /// <returns>The id of the counter</returns>
        public int CreateOrUpdateCounter(Counter oCounter)
        {
            return _persistenceManager.CreateOrUpdate(oCounter);
        }

        /// <summary>
        /// Deletes a stopwatch.
        /// </summary>
        /// <param name="idStopwatch">The id of the stopwatch to be deleted</param>
        public void DeleteStopwatch(int idStopwatch)
        {
            // Deletes by a filter, not by loading first, so a missing id throws nothing here.
            _persistenceManager.Delete<Stopwatch>(string.Format("Id = {0}", idStopwatch));
        }

        /// <summary>
        /// Deletes a counter.
        /// </summary>
        /// <param name="idCounter">The id of the counter to be deleted</param>
        public void DeleteCounter(int idCounter)
        {
            // Deletes by a filter, not by loading first, so a missing id throws nothing here.
            _persistenceManager.Delete<Counter>(string.Format("Id = {0}", idCounter));
        }

        /// <summary>
        /// Verifies if a stopwatch's name has been repeated or no
        /// </summary>
        /// <param name="idStopwatch">The stopwath's id which name is being verified</param>
        /// <param name="idUser">The user's id [This parameter shows if the stopwatch is shared or not it is necessary for the validation]</param>
        /// <param name="sName">Stopwatch's name</param>
        /// <returns>This method returns true if there are stopwatches (or other stopwatch) with the same name, otherwise it returns false.</returns>
        public bool StopwatchNameRepeated(int idStopwatch, int idUser, int idWorkflow, string sName)
        {
            List<Stopwatch> l;

            // A negative id marks a stopwatch that is not saved yet, so there is no row of its own
            // to leave out. A value of 0 or more counts as saved, and "Id <> id" keeps the
            // stopwatch from matching itself.
            if (idStopwatch >= 0)
            {
                // The name is escaped because it is placed inside quotes. For example, O'Neil
                // becomes O''Neil, which gives Name = 'O''Neil'.
                l = _persistenceManager.Query<Stopwatch>(string.Format(
                                    "Name = '{0}' AND Id <> {1} AND IdUser = {2} AND TaskFrom.idWorkflow = {3}",
                                    EscapeLiteral(sName), idStopwatch, idUser, idWorkflow));
            }
            else
            {
                l = _persistenceManager.Query<Stopwatch>(string.Format(
                                    "Name = '{0}' AND IdUser = {1} AND TaskFrom.idWorkflow = {2}",
                                    EscapeLiteral(sName), idUser, idWorkflow));
            }

            // Any match means the name is taken for this user in this workflow.
            return (l.Count > 0);
        }

        /// <summary>
        /// Verifies if a counter's name has been repeated or no
        /// </summary>
        /// <param name="idCounter">The counter's id which name is being verified</param>
        /// <param name="idUser">The user's id [This parameter shows if the counter is shared or not it is necessary for the validation]</param>
        /// <param name="sName">Counter's name</param>
        /// <returns>This method returns true if there are counters (or other counter) with the same name, otherwise it returns false.</returns>
        public bool CounterNameRepeated(int idCounter, int idUser, int idWorkflow, string sName)
        {
            List<Counter> l;

            // A negative id means a counter that is not saved yet. Otherwise its own row is left
            // out so that saving it again without renaming is not reported as a duplicate.
            if (idCounter >= 0)
            {
                // Uses Task.idWorkflow, the same path as GetWorkflowCountersByUser.
                l = _persistenceManager.Query<Counter>(string.Format(
                                    "Name = '{0}' AND Id <> {1} AND IdUser = {2} AND Task.idWorkflow = {3}",
                                    EscapeLiteral(sName), idCounter, idUser, idWorkflow));
            }
            else
            {
                l = _persistenceManager.Query<Counter>(string.Format(
                                    "Name = '{0}' AND IdUser = {1} AND Task.idWorkflow = {2}",
                                    EscapeLiteral(sName), idUser, idWorkflow));
            }

            // Any match means the name is taken for this user in this workflow.
            return (l.Count > 0);
        }

        /// <summary>
        /// Escapes single quotes so the value can be used inside a quoted query literal
        /// </summary>
        /// <param name="value">The value to escape</param>
        /// <returns>The escaped value</returns>
        private static string EscapeLiteral(string value)
        {
            // Doubling each single quote keeps the value inside its quoted literal, so one quote
            // becomes two. A null name stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
