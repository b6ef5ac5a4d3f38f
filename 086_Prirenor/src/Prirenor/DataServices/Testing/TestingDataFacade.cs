using System.Collections.Generic;

using Vision.Persistence;

using PrireNor.BusinessEntities.Testing;
using PrireNor.BusinessEntities.Processes;

namespace PrireNor.DataServices.Testing
{
	/// <summary>
	/// Facade for the test data of a task: assertion details, case tasks and paths.
	/// </summary>
	public sealed class TestingDataFacade : BaseDataFacade
	{
		#region Constructor
		internal TestingDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}
		#endregion

		#region Load Methods
		/// <summary>
		/// Gets an AssertionDetail list by task
		/// </summary>
		/// <param name="idTask">Id task</param>
		/// <returns>AssertionDetail list</returns>
		public List<AssertionDetail> GetAssertionDetailsByTask(int idTask)
		{
			// The int id is formatted straight into the filter text. An empty list means the task
			// has no assertion details.
			return _persistenceManager.Query<AssertionDetail>(string.Format("IdTask = {0}", idTask));
		}

		/// <summary>
		/// Gets a CaseTask list by task
		/// </summary>
		/// <param name="idTask">Id task</param>
		/// <returns>CaseTask list</returns>
		public List<CaseTask> GetCaseTasksByTask(int idTask)
		{
			return _persistenceManager.Query<CaseTask>(string.Format("IdTask = {0}", idTask));
		}

		/// <summary>
		/// Gets a Path list by task
		/// </summary>
		/// <param name="idTask">Id task</param>
		/// <returns>Path list</returns>
		public List<Path> GetPathsByTask(int idTask)
		{
			return _persistenceManager.Query<Path>(string.Format("IdTask = {0}", idTask));
		}
		#endregion

		#region Delete Methods
		/// <summary>
		/// Deletes an assertion detail
		/// </summary>
		/// <param name="assertionDetail">Assertion detail to delete</param>
		public void DeleteAssertionDetail(AssertionDetail assertionDetail)
		{
			_persistenceManager.Delete(assertionDetail);
		}

		/// <summary>
		/// Deletes a list of assertion details by task
		/// </summary>
		/// <param name="task">Task to load assertion details by it</param>
		public void DeleteAssertionDetails(Task task)
		{
			// Each detail is deleted by its own call, so a failure partway through leaves the
			// earlier deletions in place.
			List<AssertionDetail> assertionDetails = GetAssertionDetailsByTask(task.Id);

			foreach (AssertionDetail item in assertionDetails)
			{
				DeleteAssertionDetail(item);
			}
		}

		/// <summary>
		/// Deletes a case task
		/// </summary>
		/// <param name="caseTask">CaseTask to delete</param>
		public void DeleteCaseTask(CaseTask caseTask)
		{
			_persistenceManager.Delete(caseTask);
		}

		/// <summary>
		/// Deletes a list of case tasks by task
		/// </summary>
		/// <param name="task">Task to loas case tasks by it</param>
		public void DeleteCaseTasks(Task task)
		{
			// Deletes the case tasks one at a time. If the task has none, nothing is done.
			List<CaseTask> caseTasks = GetCaseTasksByTask(task.Id);

			foreach (CaseTask item in caseTasks)
			{
				DeleteCaseTask(item);
			}
		}

		/// <summary>
		/// Deletes a path
		/// </summary>
		/// <param name="path">Path to delete</param>
		public void DeletePath(Path path)
		{
			_persistenceManager.Delete(path);
		}

		/// <summary>
		/// Deletes a list of paths by task
		/// </summary>
		/// <param name="task">Task to loas paths by it</param>
		public void DeletePaths(Task task)
		{
			// Deletes the paths one at a time. A failure partway through leaves the earlier
			// deletions in place.
			List<Path> paths = GetPathsByTask(task.Id);

			foreach (Path item in paths)
			{
				DeletePath(item);
			}
		}
		#endregion
	}
}
