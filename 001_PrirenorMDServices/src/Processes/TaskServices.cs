/*
 * Reads tasks and transitions from the legacy process data, converts them to the newer business
 * entities, and manages the task-actions record kept in the catalog under each task. Legacy
 * records are keyed by integers while the new entities use Guids, so lookups convert between the
 * two through Util and the BASCOPEDEF columns. Converting a transition calls GetTask(int) to
 * resolve its target, so each transition costs an extra task lookup. SaveTaskActions reads the
 * existing record through LoadTaskActions and then either creates or updates it.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using PrireNor.DataServices;
using Prirenor.Injection.Attributes;
using ProcessTransition = PrireNor.BusinessEntities.Processes.Transition;
using ProcessTask = PrireNor.BusinessEntities.Processes.Task;
using ProcessWorkflow = PrireNor.BusinessEntities.Processes.Workflow;
using Transition = Prirenor.MD.BusinessEntities.Processes.Prirenor.MD.BusinessEntities.Processes.Transition;

namespace Prirenor.MD.Services.Processes
{
    /// <summary>
    /// Exposes ITaskServices through GlobalLazyComponentForLegacyCode.
    /// </summary>
    public class TaskServicesServiceLocator : GlobalLazyComponentForLegacyCode<ITaskServices> { }

    /// <summary>
    /// Implements ITaskServices interface
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class TaskServices : ITaskServices
    {

        #region Attributes

        /// <summary>
        /// Catalog services are used for task actions only; tasks and transitions come from the
        /// static DataContext.
        /// </summary>
        protected ICatalogServices _metadataServices;

        #endregion
        #region Constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        public TaskServices(ICatalogServices catalogServices)
        {
            _metadataServices = catalogServices;
        }
        
        #endregion

        #region Methods
        /// <summary>
        /// Deletes every task-actions record under the task, not only the first one that
        /// LoadTaskActions returns.
        /// </summary>
        public void DeleteTaskActions(Guid guidTask)
        {
            var localtaskActions = _metadataServices.LoadByParentId<TaskActions>(guidTask);
            foreach (TaskActions taskActions in localtaskActions)
            {
                _metadataServices.Delete(taskActions);
            }
        }

        /// <summary>
        /// Gets the task given a guid
        /// </summary>
        /// <param name="idScopeDefinition">Guid of the task</param>
        /// <returns>task object</returns>
        public Task GetTask(Guid idScopeDefinition)
        {
            // Get the int id of the old object
            int id = Util.GetObjectCompatibilityID(new Vision.DA.CConfiguration(), "BASCOPEDEF", "idScopeDef", "guidScopeDef", idScopeDefinition);
            //0. Get the main entity to edit
            ProcessTask oldTask = DataContext.Scopes.GetTask(id);

            // The Guid was first converted to its integer key through the BASCOPEDEF idScopeDef
            // and guidScopeDef columns, and the task was read by that key from the Scopes context;
            // the result stays null when no task matches.
            Task task = null;

            if (oldTask != null)
            {
                task = new Task(oldTask.Guid, oldTask.Name, oldTask.DisplayName);
                // The parent is the Guid of the workflow that owns the legacy task, looked up by
                // its integer IdWorkflow.
                var workflow = DataContext.Processes.GetObjectById<ProcessWorkflow>(oldTask.IdWorkflow);
                task.ParentId = workflow.Guid;
            }
            return task;
        }

        /// <summary>
        /// Gets the task given a integer
        /// </summary>
        /// <param name="idOldTask">ID of task</param>
        /// <returns>task object</returns>
        public Task GetTask(int idOldTask)
        {
            ProcessTask task = DataContext.Processes.GetTask(idOldTask);

            Task newTask = null;
            if (task != null)
            {
                newTask = new Task(task.Guid, task.Name, task.DisplayName);
                // The integer scope definition id is kept as is; the Guid form is filled only when
                // it has a value, by the reverse lookup on the same columns.
                newTask.IdIntScopeDefinition = task.IdScopeDefinition;

                if (task.IdScopeDefinition != null)
                {
                    newTask.IdScopeDefinition = Util.GetObjectID(new Vision.DA.CConfiguration(), "BASCOPEDEF", "idScopeDef",
                                                                 "guidScopeDef", (int)task.IdScopeDefinition);
                }
            }

            return newTask;
        }

        /// <summary>
        /// Gets the Transition given a guid
        /// </summary>
        /// <param name="idTransition">Guid of the Transition</param>
        /// <returns>Transition object</returns>
        public Transition GetTransition(Guid idTransition)
        {
            // Both public overloads differ only in how the legacy transition is fetched;
            // conversion and the null case live in the private helper.
            ProcessTransition oldTransition = DataContext.Processes.GetTransition(idTransition);
            return GetTransition(oldTransition);
        }

        /// <summary>
        /// Gets the Transition given a Integer id
        /// </summary>
        /// <param name="idOldTransition">Transition integer identifier</param>
        /// <returns>Transition object</returns>
        public Transition GetTransition(int idOldTransition)
        {
            ProcessTransition oldTransition = DataContext.Processes.GetTransition(idOldTransition);
            return GetTransition(oldTransition);
        }

        /// <summary>
        /// Gets the Transitions given a task integer id
        /// </summary>
        /// <param name="idTask">Task integer identifier</param>
        /// <returns>Transition object list</returns>
        public List<Transition> GetTransitionsByTask(int idTask)
        {
            // A null result from the data context yields an empty list, so callers never receive
            // null here.
            List<ProcessTransition> oldTransitions = DataContext.Processes.GetTransitionsByTask(idTask);
            List<Transition> transitions = new List<Transition>();
            if (oldTransitions != null)
            {
                foreach (ProcessTransition oldTransition in oldTransitions)
                {
                    var transition = GetTransition(oldTransition);
                    transitions.Add(transition);
                }
            }

            return transitions;
        }

        /// <summary>
        /// Loads task actions
        /// </summary>
        /// <param name="guidTask">Task task actions</param>
        /// <returns> Return task actions </returns>
        public TaskActions LoadTaskActions(Guid guidTask)
        {
            // An empty Guid is rejected, which also makes SaveTaskActions throw before anything is
            // written.
            if (guidTask.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }

            //Loads task actions
            List<TaskActions> taskActionsList = _metadataServices.LoadByParentId<TaskActions>(guidTask);
            // A null or empty list returns null; otherwise only the first record is used, reloaded
            // by its Id.
            if (taskActionsList == null || taskActionsList.Count == 0)
            {
                return null;
            }

            return (_metadataServices.Load<TaskActions>(taskActionsList[0].Id));
        }

        public void SaveTaskActions(Guid guidTask, TaskActions newTaskActions)
        {
            var existingTaskActions = LoadTaskActions(guidTask);

            // On the first save the record gets the task as parent. Later saves copy only Json
            // onto the existing record and update it, so other fields of newTaskActions are
            // ignored.
            if (existingTaskActions == null)
            {
                newTaskActions.ParentId = guidTask;
                _metadataServices.Save(newTaskActions);
            }
            else
            {
                existingTaskActions.Json = newTaskActions.Json;
                _metadataServices.Update(existingTaskActions);
            }
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// A null legacy transition gives null. Otherwise the target task is resolved through
        /// GetTask(int), and the transition type is cast between enums by numeric value, so the two
        /// enums must keep matching numbers.
        /// </summary>
        private Transition GetTransition(ProcessTransition oldTransition)
        {
            Transition transition = null;

            if (oldTransition != null)
            {
                var targetTask = GetTask(oldTransition.IdTaskTo.Value);

                transition = new Transition()
                {
                    Id = oldTransition.Guid,
                    Name = oldTransition.Name,
                    DisplayName = oldTransition.DisplayName,
                    TaskTo = targetTask,
                    TransitionType = (Prirenor.MD.BusinessEntities.Processes.TransitionType)oldTransition.TransitionType
                };
            }
            return transition;
        }

        #endregion
    }
}
