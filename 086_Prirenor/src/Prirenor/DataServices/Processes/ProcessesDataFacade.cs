/*
 * Reads and writes process models and their runtime records: applications, categories, lanes,
 * milestones, tasks, transitions, workflows, workflow classes, work items, cases and case-access
 * rows. Many methods wrap the inherited persistence manager with string or parameter filters,
 * while reporting and catalog lookups open their own IDataProvider and run raw SQL. SaveWorkflow
 * is the main write path: it saves the parts of an in-memory model and then deletes stored rows
 * the model no longer holds. Deletions cascade by hand through private helpers, with DeleteTask
 * and DeleteTransition clearing dependent rows and references and de-publishing through
 * IPublicationServices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.BusinessEntities.Integration;
using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.Rules;
using Prirenor.BusinessEntities.Scopes;
using Prirenor.BusinessEntities.WorkPortal;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Prirenor.UtilCommon;
using Rule = Prirenor.BusinessEntities.Rules.Rule;

namespace Prirenor.DataServices.Processes
{
    /// <summary>
    /// Sealed facade created only inside its assembly, through the internal constructor, with a
    /// persistence manager and a parent data context. It declares no mutable state of its own
    /// beyond the two read-only fields below, so every call depends on the shared persistence
    /// manager and data context it was given.
    /// </summary>
    public sealed class ProcessesDataFacade : BaseDataFacade
    {
        /// <summary>
        /// A cached Comparison delegate over TransitionPointComparer, so GetTransitionPoints hands
        /// the same instance to List.Sort on every call; it orders points by ascending Order.
        /// </summary>
        private readonly Comparison<TransitionPoint> transitionpointcomparer = TransitionPointComparer;
        private readonly string queryGetStartFormsVsWorkflowClass = @"SELECT WC.idwfClass, WC.Guidwfclass, T.idform as OfflineForm, T.idStartForm as StartForm
                                                                       FROM WFClass WC
                                                                            INNER JOIN Workflow W on WC.idwfClass = W.idwfclass
                                                                            INNER JOIN Task T on T.Idworkflow = W.Idworkflow
                                                                        WHERE W.wfactive = 1 and idtasktype = @TaskType
                                                                        AND (idform is not null or idStartForm is not null)
                                                                        AND t.deleted = @deleted
                                                                        ORDER BY idWfClass ";

        //Constructors
        #region Constructors

        internal ProcessesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        #region Applications

        /// <summary>
        /// Returns the id the persistence manager reports for the saved application.
        /// </summary>
        public int CreateOrUpdateApplication(Application application)
        {
            return _persistenceManager.CreateOrUpdate(application);
        }

        public void DeleteApplication(Application application)
        {
            _persistenceManager.Delete(application);
        }

        /// <summary>
        /// Passes an empty filter string to Query; the other Get-all methods in this class use the
        /// same call shape.
        /// </summary>
        public List<Application> GetAllApplications()
        {
            return _persistenceManager.Query<Application>(string.Empty);
        }

        /// <summary>
        /// Resolves Workflow, then WorkflowClass, then Category, then Application through the
        /// private GetApplication(Workflow); a null result at any link gives null rather than an
        /// exception.
        /// </summary>
        public Application GetApplicationByWorkflow(int idWorkflow)
        {
            Workflow workflow = _persistenceManager.Load<Workflow>(idWorkflow);

            return GetApplication(workflow);
        }

        /// <summary>
        /// Same chain as the integer overload, with the workflow loaded by its Guid instead.
        /// </summary>
        public Application GetApplicationByWorkflow(Guid workflowGuid)
        {
            Workflow workflow = _persistenceManager.Load<Workflow>(workflowGuid);

            return GetApplication(workflow);
        }

        /// <summary>
        /// Starts the chain at the class and skips the workflow lookup; a null workflowClass
        /// returns null.
        /// </summary>
        public Application GetApplicationByWorkflowClass(WorkflowClass workflowClass)
        {
            return GetApplication(workflowClass);
        }

        #endregion

        #region Categories

        public int CreateOrUpdateCategory(Category category)
        {
            return _persistenceManager.CreateOrUpdate(category);
        }

        public void DeleteCategory(Category category)
        {
            _persistenceManager.Delete(category);
        }

        /// <summary>
        /// Returns only the root categories of the application, those with IdParentCategory NULL.
        /// Each root then gets its full subtree through the recursive GetSubCategories, at one
        /// query per category visited. Example: root A with child B, which has child C, runs four
        /// category queries: the roots, the children of A, the children of B and the empty children
        /// of C.
        /// </summary>
        public List<Category> GetCategoriesByApplication(int idApplication)
        {
            List<Category> categories = _persistenceManager.Query<Category>(string.Format("IdApplication = {0} AND IdParentCategory is NULL", idApplication));

            foreach (Category category in categories)
            {
                category.ChildCategories = GetSubCategories(category.Id);
            }

            return categories;
        }

        /// <summary>
        /// Shorthand for the recursive overload, which builds the whole subtree.
        /// </summary>
        public List<Category> GetSubCategories(int idCategory)
        {
            return GetSubCategories(idCategory, true);
        }

        /// <summary>
        /// With recursive true, each child gets ChildCategories from the one-argument overload,
        /// which recurses again, so the whole subtree is built. The recursion ends at a category
        /// without children because the loop then runs zero times. With false, only direct children
        /// are returned and their ChildCategories is left as loaded.
        /// </summary>
        public List<Category> GetSubCategories(int idCategory, bool recursive)
        {
            List<Category> categories = _persistenceManager.Query<Category>(string.Format("IdParentCategory = {0}", idCategory));

            if (recursive)
            {
                foreach (Category category in categories)
                {
                    category.ChildCategories = GetSubCategories(category.Id);
                }
            }

            return categories;
        }

        #endregion

        #region Case Notes

        public List<CaseNote> GetCaseNoteByName(string name)
        {
            List<VisionParameter> parameters = new List<VisionParameter>() { new VisionParameter("@caseNoteName", EDataType.Text, 0, name) };

            return _persistenceManager.Query<CaseNote>("CaseNoteName = @caseNoteName", parameters);
        }

        public List<CaseNote> GetAllCaseNotes()
        {
            return _persistenceManager.Query<CaseNote>(string.Empty);
        }

        #endregion Case Notes

        #region Lanes

        public int CreateOrUpdateLane(Lane lane)
        {
            return _persistenceManager.CreateOrUpdate(lane);
        }

        /// <summary>
        /// When a Lane object is attached, it is saved first and its returned id is written into
        /// IdLane, so the position row points at the lane as stored. Without a Lane object, the
        /// IdLane already on the position is kept.
        /// </summary>
        public int CreateOrUpdateLanePosition(LanePosition lanePosition)
        {
            // Update the Id of the lane

            if (lanePosition.Lane != null)
            {
                lanePosition.IdLane = CreateOrUpdateLane(lanePosition.Lane);
            }

            return _persistenceManager.CreateOrUpdate(lanePosition);
        }

        /// <summary>
        /// MD data keyed by ElementMetadata.Lane and the lane id is removed through the
        /// Globalization facade before the lane row itself.
        /// </summary>
        public void DeleteLane(Lane lane)
        {
            // Delete MD data
            DataContext.Globalization.DeleteMDData(ElementMetadata.Lane, lane.Id);
            _persistenceManager.Delete(lane);
        }

        public void DeleteLanePosition(LanePosition lanePosition)
        {
            _persistenceManager.Delete(lanePosition);
        }

        /// <summary>
        /// DeleteRemovedLanes uses this count to see whether any position still refers to a lane.
        /// </summary>
        public List<LanePosition> GetLanePositionsByLane(int idLane)
        {
            return _persistenceManager.Query<LanePosition>(string.Format("IdLane = {0}", idLane));
        }

        public List<LanePosition> GetLanePositionsByWorkflow(int idWorkflow)
        {
            Workflow workflow = _persistenceManager.Load<Workflow>(idWorkflow);

            return GetLanePositionsByWorkflow(workflow);
        }

        /// <summary>
        /// Reads all positions of the workflow, sorts them by Y and then loads each Lane
        /// separately, one Load per position. The sort direction depends on ModelerVersion: null or
        /// empty means descending Y, any other value means ascending. Example: positions at Y = 10
        /// and Y = 50 come back as 50, 10 when ModelerVersion is empty and as 10, 50 when it has a
        /// value.
        /// </summary>
        public List<LanePosition> GetLanePositionsByWorkflow(Workflow workflow)
        {
            //Depending on the version of the modeler apply X/Y querying filter.
            var useVisioCoordinates = string.IsNullOrEmpty(workflow.ModelerVersion);

            List<LanePosition> lanePositions = _persistenceManager.Query<LanePosition>(string.Format("IdWorkflow = {0}", workflow.Id));

            //Order Lanes by the Y coordinate (top to down)
            lanePositions.Sort(delegate (LanePosition laneA, LanePosition laneB)
            {
                // The flag is computed once, outside the comparison, so every pair in one sort
                // uses the same direction.
                if (useVisioCoordinates)
                {
                    //Coordinates come from Visio Modeler
                    if (laneA.Y < laneB.Y) return 1;
                    if (laneA.Y > laneB.Y) return -1;
                }
                else
                {
                    //Coordinates come from the new Modeler
                    if (laneA.Y < laneB.Y) return -1;
                    if (laneA.Y > laneB.Y) return 1;
                }

                // Equal Y values compare as 0, and List.Sort is not stable, so lanes that share a
                // Y may come back in either order.
                return 0;
            });

            foreach (LanePosition lanePosition in lanePositions)
            {
                // Lane is filled for every position here; DeleteRemovedLanes checks this Lane
                // before deleting a lane that no position uses any more.
                lanePosition.Lane = _persistenceManager.Load<Lane>(lanePosition.IdLane);
            }

            return lanePositions;
        }

        #endregion

        #region Milestones

        public int CreateOrUpdateMilestone(Milestone milestone)
        {
            return _persistenceManager.CreateOrUpdate(milestone);
        }

        /// <summary>
        /// Like DeleteLane, this removes MD data keyed by ElementMetadata.Milestone before the
        /// milestone row.
        /// </summary>
        public void DeleteMilestone(Milestone milestone)
        {
            // Delete MD data
            DataContext.Globalization.DeleteMDData(ElementMetadata.Milestone, milestone.Id);
            _persistenceManager.Delete(milestone);
        }

        /// <summary>
        /// Sorts milestones by ascending X. Ties compare as 0 and may be reordered, since List.Sort
        /// is not stable.
        /// </summary>
        public List<Milestone> GetMilestonesByWorkflow(int idWorkflow)
        {
            List<Milestone> milestones = _persistenceManager.Query<Milestone>(string.Format("IdWorkflow = {0}", idWorkflow));

            //Order Milestones in crescent X
            milestones.Sort(delegate (Milestone milestoneA, Milestone milestoneB)
            {
                if (milestoneA.X < milestoneB.X) return -1;
                if (milestoneA.X > milestoneB.X) return 1;
                return 0;
            });

            return milestones;
        }

        #endregion

        #region Tasks

        /// <summary>
        /// Unlike GetTask(int), which adds no check of its own, this throws a plain Exception
        /// naming the id when Load returns null.
        /// </summary>
        public Task LoadTask(int idTask)
        {
            Task task = _persistenceManager.Load<Task>(idTask);

            if (task == null)
            {
                throw new Exception(string.Format("Task identifier [{0}] not found.", idTask));
            }

            return task;
        }

        /// <summary>
        /// Used within this class by UpdateTasksToSync and SaveNewOrExistingTasks as well as by
        /// public callers.
        /// </summary>
        public int CreateOrUpdateTask(Task task)
        {
            return _persistenceManager.CreateOrUpdate(task);
        }

        /// <summary>
        /// Cascading cleanup that DeleteRemovedTasks runs for each task missing from a saved model.
        /// Steps go child-first: transition conditions, integration instances, transitions and sync
        /// links pointing at the task, assignees and work items, cases started from the task,
        /// asynchronous items and their retries, subprocess mappings, MD data, the form link, scope
        /// forms, the published object and message references. The Task row is updated here with
        /// IdForm cleared; this method does not delete it.
        /// </summary>
        private void DeleteTask(Task task, IPublicationServices publicationServices)
        {
            // Conditions are removed before any transition is touched. Each one goes through
            // DeleteTransitionCondition, so non-reusable rules attached to it are deleted too.
            DeleteTransitionConditionsByTask(task.Id, publicationServices);

            //Integration
            List<InterfaceInstance> interfaceInstances = DataContext.Integration.GetInterfaceInstancesByTask(task.Id);

            foreach (InterfaceInstance interfaceInstance in interfaceInstances)
            {
                // Related integration data is removed before the interface instance row it belongs
                // to.
                DataContext.Integration.DeleteInterfaceRelated(interfaceInstance);

                _persistenceManager.Delete(interfaceInstance);
            }

            // Update transition
            UpdateTaskTransitions(task.Id, publicationServices);

            // After the transition ends pointing at this task have been cleared, tasks that
            // synchronize with it have IdTaskToSynchronize set to null and are saved, so no task
            // keeps the removed task's id in that column.
            UpdateTasksToSync(task.Id);

            // Update work items
            DeleteCurrentAsignees(task);
            // Assignees were already removed on the line above for each work item of the task.
            // DeleteWorkItems then deletes each work item through DeleteWorkItem, which calls
            // DeleteCurrentAsignees again for that item before removing the row.
            DeleteWorkItems(task);

            // Update Workflow cases
            foreach (WorkflowCase workflowCase in GetWorkflowCasesByTask(task.Id))
            {
                // Cases whose IdParentTask is this task have their FolderCase rows deleted first.
                // DeleteWorkflowCases then removes each of those cases along with its work items.
                _persistenceManager.Delete<FolderCase>(string.Format("IdCase = {0}", workflowCase.Id));
            }

            DeleteWorkflowCases(task);

            // Delete asynch wiork item's retries
            List<AsynchronousWorkItem> asynchronousWorkItems = GetAsynchronousWorkItemByTask(task.Id);

            // Retry rows are keyed by IdAsynchWorkItem, so they are deleted for each asynchronous
            // item before DeleteAsynchronousWorkItems removes the items. That helper queries the
            // same list of items a second time.
            foreach (AsynchronousWorkItem asynchronousWorkItem in asynchronousWorkItems)
            {
                _persistenceManager.Delete<AsynchronousWorkItemRetry>(string.Format("IdAsynchWorkItem = {0}", asynchronousWorkItem.Id));
            }

            DeleteAsynchronousWorkItems(task);

            // SubProcess mapping
            DeleteSubProcessMappings(task);

            // Delete MD data
            DataContext.Globalization.DeleteMDData(ElementMetadata.Task, task.Id);

            // Clear the IdForm property
            task.IdForm = null;
            // The update goes through DataContext.Processes' persistence manager with IdForm
            // already null, so the stored task no longer refers to a form.
            DataContext.Processes._persistenceManager.Update(task);

            // Delete Entry Portal Form If Exist
            if (task.IdScopeDefinition != null)
            {
                // When the task has a scope definition, the definition is loaded by that id and
                // handed to the Forms facade, which deletes the forms tied to it.
                ScopeDefinition allloadScopeDefinition = _persistenceManager.Load<ScopeDefinition>(task.IdScopeDefinition.Value);

                DataContext.Forms.DeleteForms(allloadScopeDefinition);
            }

            // De-publish the object
            publicationServices.DeleteObject("TASK", task.Id);

            // Remove references for external messages
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdTaskMessage", EDataType.Int, 0, task.Id));

            // Other tasks whose IdTaskMessage holds this task's id are found through a bound
            // parameter. Each has the reference set to null and is saved with its own
            // CreateOrUpdate call.
            List<Task> tasksWithMessageActivated = this._persistenceManager.Query<Task>(string.Format("IdTaskMessage = @IdTaskMessage"), parameters);

            if (tasksWithMessageActivated != null)
            {
                foreach (Task otherTask in tasksWithMessageActivated)
                {
                    otherTask.IdTaskMessage = null;
                    this._persistenceManager.CreateOrUpdate(otherTask);
                }
            }
        }

        /// <summary>
        /// Guid.Empty returns null without querying. Otherwise the first task matching the guid is
        /// returned, or null when none match.
        /// </summary>
        public Task GetTask(Guid idTask)
        {
            if (idTask.Equals(Guid.Empty))
            {
                return null;
            }

            List<VisionParameter> parameters = new List<VisionParameter>() { new VisionParameter("@guidTask", EDataType.Guid, 0, idTask) };
            List<Task> tasks = _persistenceManager.Query<Task>("guid = @guidTask", parameters);

            if (tasks.Count > 0)
            {
                return tasks[0];
            }

            return null;
        }

        /// <summary>
        /// Passes false as the second Load argument, as GetWorkItem, GetWorkflowCase and
        /// GetIdCaseAccess also do, and adds no not-found check of its own.
        /// </summary>
        public Task GetTask(int idTask)
        {
            return _persistenceManager.Load<Task>(idTask, false);
        }

        /// <summary>
        /// Loads every task and then walks Workflow, WorkflowClass, Category and Application for
        /// each one, four Load calls per task. Each step dereferences the previous result, so every
        /// task needs a loadable workflow, class, category and application; a null at any level
        /// raises NullReferenceException.
        /// </summary>
        public List<Task> GetAllTasks()
        {
            List<Task> tasks = _persistenceManager.Query<Task>(string.Empty);

            foreach (Task task in tasks)
            {
                task.Workflow = _persistenceManager.Load<Workflow>(task.IdWorkflow);
                task.Workflow.WorkflowClass = _persistenceManager.Load<WorkflowClass>(task.Workflow.IdWorkflowClass);
                task.Workflow.WorkflowClass.Category = _persistenceManager.Load<Category>(task.Workflow.WorkflowClass.IdCategory);
                task.Workflow.WorkflowClass.Category.Application = _persistenceManager.Load<Application>(task.Workflow.WorkflowClass.Category.IdApplication);
            }

            return tasks;
        }

        /// <summary>
        /// Returns the tasks of one workflow version without loading related objects; LoadWorkflow,
        /// DeleteRemovedTasks and GetStartTaskFromActiveWorkflow build on it.
        /// </summary>
        public List<Task> GetTasksByWorkflow(int idWorkflow)
        {
            return _persistenceManager.Query<Task>(string.Format("IdWorkflow = {0}", idWorkflow));
        }

        /// <summary>
        /// Gets the tasks by Task Name
        /// </summary>
        /// <param name="taskName">Task name</param>
        /// <returns>Returns a list of tasks given taskName</returns>
        public List<Task> GetTasksByName(string taskName)
        {
            // The parameter size is taken from taskName.Length, so a null taskName throws
            // NullReferenceException before any query runs.
            List<VisionParameter> parameters = new List<VisionParameter>() { new VisionParameter("tskName", EDataType.Text, taskName.Length, taskName) };

            // Search for the task name
            return _persistenceManager.Query<Task>("tskName = @tskName", parameters);
        }

        /// <summary>
        /// Gets the visible tasks on a workflow SP that cancel tasks that are NOT Asynchronous
        /// </summary>
        /// <param name="idWorkflow">id of a task</param>
        /// <returns>List of visible tasks in a workflow!</returns>
        public List<Task> GetVisibleTasksByWorkflow(int idWorkflow)
        {
            // Filters on the task types AnyActivity, GateXor, TimerEvent, SubProcess, ScriptTask
            // and ExternalWebService, plus an extra clause for type Task with IsAsynchronousTask =
            // 1. Each enum value is cast to int and written into the filter text.
            return this._persistenceManager.Query<Task>(string.Format("IdWorkflow = {0} AND TaskType IN ({1},{2},{3},{4},{5},{6}) OR (TaskType = {7} AND IsAsynchronousTask = 1) ",
                idWorkflow,
                (int)TaskType.AnyActivity,
                (int)TaskType.GateXor,
                (int)TaskType.TimerEvent,
                (int)TaskType.SubProcess,
                (int)TaskType.ScriptTask,
                (int)TaskType.ExternalWebService,
                (int)TaskType.Task));
        }

        /// <summary>
        /// Gets the visible tasks on a workflow SP that cancel tasks that are NOT Asynchronous
        /// </summary>
        /// <param name="idWorkflow">id of a task</param>
        /// <param name="bIncludeAsynchronousTask">include Asyncrhonous Task inside of result</param>
        /// <returns>List of visible tasks in a workflow!</returns>
        public List<Task> GetVisibleTasksByWorkflow(int idWorkflow, bool bIncludeAsynchronousTask)
        {
            // Builds the same type list as the one-argument overload and appends the clause for
            // asynchronous Task only when bIncludeAsynchronousTask is true. The trailing space in
            // each fragment keeps the appended OR apart from the closing parenthesis.
            string condition = string.Format("IdWorkflow = {0} AND TaskType IN ({1},{2},{3},{4},{5},{6}) ",
                idWorkflow,
                (int)TaskType.AnyActivity,
                (int)TaskType.GateXor,
                (int)TaskType.TimerEvent,
                (int)TaskType.SubProcess,
                (int)TaskType.ScriptTask,
                (int)TaskType.ExternalWebService);

            if (bIncludeAsynchronousTask)
            {
                condition += string.Format("OR (TaskType = {0} AND IsAsynchronousTask = 1) ", (int)TaskType.Task);
            }

            return this._persistenceManager.Query<Task>(condition);
        }

        public List<Task> GetTasksByTask(int idTask)
        {
            // Finds tasks that reference idTask through any of four link columns: synchronization,
            // compensation target, link-to or link-from. The same {0} fills all four.
            string condition = string.Format("IdTaskToSynchronize = {0} OR IdCompensationTargetTask = {0} OR IdTaskLinkTo = {0} OR IdTaskLinkFrom = {0}", idTask);

            return _persistenceManager.Query<Task>(condition);
        }

        /// <summary>
        /// Guid.Empty returns null without a query. Otherwise the first task whose idForm matches
        /// is returned, or null when none match.
        /// </summary>
        public Task GetFormTask(Guid idForm)
        {
            if (!idForm.Equals(Guid.Empty))
            {
                List<VisionParameter> parameters = new List<VisionParameter>();
                parameters.Add(new VisionParameter("@idForm", EDataType.Guid, 0, idForm));

                List<Task> tasks = this._persistenceManager.Query<Task>("idForm = @idForm", parameters);

                if (tasks.Count > 0)
                {
                    return tasks[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Matches the idStartForm column. Guid.Empty returns null without a query, and only the
        /// first match is returned.
        /// </summary>
        public Task GetTaskByOfflineForm(Guid idStartForm)
        {
            if (idStartForm.Equals(Guid.Empty))
            {
                return null;
            }

            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idStartForm", EDataType.Guid, 0, idStartForm));

            List<Task> tasks = this._persistenceManager.Query<Task>("idStartForm = @idStartForm", parameters);

            if (tasks.Count > 0)
            {
                return tasks[0];
            }

            return null;
        }

        /// <summary>
        /// There is no Guid.Empty guard here, unlike GetFormTask: the query runs for any value and
        /// LoadFirst supplies the single result.
        /// </summary>
        public Task GetTasksByForm(Guid idForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idForm", EDataType.Guid, 0, idForm));
            return this._persistenceManager.LoadFirst<Task>("idForm = @idForm", parameters);
        }

        /// <summary>
        /// Clears the synchronization link on every task that points at idTask and saves each one,
        /// so no IdTaskToSynchronize keeps the removed task's id.
        /// </summary>
        private void UpdateTasksToSync(int idTask)
        {
            List<Task> tasksToSync = _persistenceManager.Query<Task>(string.Format("IdTaskToSynchronize = {0}", idTask));

            foreach (Task taskToSync in tasksToSync)
            {
                taskToSync.IdTaskToSynchronize = null;
                CreateOrUpdateTask(taskToSync);
            }
        }

        #endregion

        #region BAActivityValidations

        /// <summary>
        /// Uses CreateOrUpdateEntity and returns object rather than int, unlike the other
        /// CreateOrUpdate wrappers in this class; the value is passed through unchanged.
        /// </summary>
        public object CreateOrUpdateBAActivityValidation(BAActivityValidation baActivityValidation)
        {
            return _persistenceManager.CreateOrUpdateEntity(baActivityValidation);
        }

        public void DeleteBAActivityValidationByTask(int idTask)
        {
            _persistenceManager.Delete<BAActivityValidation>(string.Format("idTask = {0}", idTask));
        }

        /// <summary>
        /// Deletes by the numeric idBAForm column; the Guid overload below deletes by GuidForm,
        /// with the value bound as a Guid parameter.
        /// </summary>
        public void DeleteBAActivityValidationByForm(int idBAForm)
        {
            _persistenceManager.Delete<BAActivityValidation>(string.Format("idBAForm = {0}", idBAForm));
        }

        public void DeleteBAActivityValidationByForm(Guid guidForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, guidForm));
            _persistenceManager.Delete<BAActivityValidation>("GuidForm = @guidForm", parameters);
        }

        public List<BAActivityValidation> GetBAActivityValidationByForm(int idBAForm)
        {
            return _persistenceManager.Query<BAActivityValidation>("idBAForm = " + idBAForm);
        }

        /// <summary>
        /// The guid string is bound as Text here, while DeleteBAActivityValidationByForm(Guid)
        /// binds the same GuidForm column as a Guid.
        /// </summary>
        public List<BAActivityValidation> GetBAActivityValidationByForm(string guidBAForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidBAForm", EDataType.Text, 0, guidBAForm));
            return _persistenceManager.Query<BAActivityValidation>("GuidForm = @guidBAForm", parameters);
        }

        public List<BAActivityValidation> GetBAActivityValidationByTask(int idTask)
        {
            return _persistenceManager.Query<BAActivityValidation>("idTask = " + idTask);
        }

        #endregion

        #region Transitions

        /// <summary>
        /// Saves the transition, then brings its stored points and conditions in line with the
        /// in-memory lists. Points are matched by position, not by id. Stored points are read in
        /// Order, extras beyond the new count are deleted from the end, and each new point takes
        /// the Id, Guid and DeploymentState of the stored point at its index. It is then saved with
        /// Order equal to that index. Null Points or null TransitionConditions leave the stored
        /// rows of that kind untouched.
        /// </summary>
        public int CreateOrUpdateTransition(Transition transition, IPublicationServices publicationServices)
        {
            int idTransition = _persistenceManager.CreateOrUpdate(transition);

            if (transition.Points != null)
            {
                List<TransitionPoint> transitionPointsDB = GetTransitionPoints(transition.Id);

                // Example: five stored points and three new ones delete stored indexes 4 and 3,
                // leaving three to reuse. With two stored points and four new ones, the first two
                // reuse stored ids and the last two are saved with whatever Id they carry.
                if (transitionPointsDB.Count > transition.Points.Count)
                {
                    // Walking from the last index down keeps RemoveAt from shifting entries that
                    // have not been visited yet.
                    for (int i = transitionPointsDB.Count - 1; i >= transition.Points.Count; i--)
                    {
                        _persistenceManager.Delete<TransitionPoint>(transitionPointsDB[i].Id);
                        transitionPointsDB.RemoveAt(i);
                    }
                }

                // order is both the index into transitionPointsDB and the saved Order, so saved
                // points are renumbered 0, 1, 2 and so on, without gaps.
                int order = 0;

                foreach (TransitionPoint transitionPoint in transition.Points)
                {
                    if (transitionPointsDB.Count > order)
                    {
                        TransitionPoint existingPoint = transitionPointsDB[order];
                        transitionPoint.Id = existingPoint.Id;
                        transitionPoint.Guid = existingPoint.Guid;
                        transitionPoint.DeploymentState = existingPoint.DeploymentState;
                    }

                    // IdTransition comes from the value CreateOrUpdate returned, so the points of
                    // a newly created transition attach to its new id.
                    transitionPoint.IdTransition = idTransition;
                    transitionPoint.Order = order;
                    _persistenceManager.CreateOrUpdate(transitionPoint);
                    order++;
                }
            }

            if (transition.TransitionConditions != null)
            {
                // Remove old transition conditions

                foreach (TransitionCondition transitionCondition in GetTransitionConditionsByTransition(transition.Id))
                {
                    // A stored condition is kept only when the new list holds a condition with the
                    // same Id. Every other stored condition goes through
                    // DeleteTransitionCondition, which also removes its non-reusable rule. A new
                    // condition with an unsaved Id never matches a stored one.
                    if (transition.TransitionConditions.Find(delegate (TransitionCondition tc) { return tc.Id == transitionCondition.Id; }) == null)
                    {
                        DeleteTransitionCondition(transitionCondition, publicationServices);
                    }
                }

                // Conditions are saved only when the source task is attached and reports
                // HasTransitionConditions. Each one gets IdTask from the source task and
                // IdTransition from the transition.
                if (transition.TaskFrom != null && transition.TaskFrom.HasTransitionConditions)
                {
                    // Create or update the transition conditions

                    foreach (TransitionCondition transitionCondition in transition.TransitionConditions)
                    {
                        transitionCondition.IdTask = transition.TaskFrom.Id;
                        transitionCondition.IdTransition = transition.Id;
                        _persistenceManager.CreateOrUpdate(transitionCondition);
                    }
                }
                else
                {
                    // Without a qualifying source task, every listed condition that already has a
                    // positive Id is deleted by id. This path removes only the condition row and
                    // leaves its rule, unlike DeleteTransitionCondition.
                    foreach (TransitionCondition transitionCondition in transition.TransitionConditions)
                    {
                        if (transitionCondition.Id > 0)
                        {
                            _persistenceManager.Delete<TransitionCondition>(transitionCondition.Id);
                        }
                    }
                }
            }

            return idTransition;
        }

        /// <summary>
        /// Removes what depends on a transition: its points, its conditions along with their
        /// non-reusable rules, MD data, the published interface-error objects, the transition link
        /// on interface instances, the transition's published object and message references on
        /// tasks. The Transition row itself is not deleted by this method.
        /// </summary>
        public void DeleteTransition(Transition transition, IPublicationServices publicationServices)
        {
            // Delete transition points

            foreach (TransitionPoint transitionPoint in GetTransitionPoints(transition.Id))
            {
                _persistenceManager.Delete<TransitionPoint>(transitionPoint.Id);
            }

            // Delete transition conditions

            foreach (TransitionCondition transitionCondition in GetTransitionConditionsByTransition(transition.Id))
            {
                DeleteTransitionCondition(transitionCondition, publicationServices);
            }

            // Delete MD data

            DataContext.Globalization.DeleteMDData(ElementMetadata.Transition, transition.Id);

            // Delete transition interface errors

            foreach (InterfaceError interfaceError in _persistenceManager.Query<InterfaceError>(string.Format("IdTransition = {0}", transition.Id)))
            {
                // Interface errors are only removed from publication, through DeleteObject with
                // the "BAINTERFACEERROR" key; their rows are not deleted here.
                publicationServices.DeleteObject("BAINTERFACEERROR", interfaceError.Id);
            }

            // Update Idtransition from interfaceAction
            foreach (InterfaceInstance interfaceInstance in _persistenceManager.Query<InterfaceInstance>(string.Format("IdTransition = {0}", transition.Id)))
            {
                // Instances that referred to the transition are detached, and BAAction is set to 1
                // before they are saved.
                interfaceInstance.IdTransition = null;
                interfaceInstance.BAAction = 1;
                _persistenceManager.CreateOrUpdate(interfaceInstance);
            }

            // Remove transition

            publicationServices.DeleteObject("TRANSITION", transition.Id);

            //Update Ids to Reference the Message
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdTransitionMessage", EDataType.Int, 0, transition.Id));

            // Mirrors the IdTaskMessage cleanup in DeleteTask: tasks holding this transition's id
            // in IdTransitionMessage are cleared and saved one by one.
            List<Task> tasksWithMessageActivated = this._persistenceManager.Query<Task>(string.Format("IdTransitionMessage = @IdTransitionMessage"), parameters);

            if (tasksWithMessageActivated != null)
            {
                foreach (Task otherTask in tasksWithMessageActivated)
                {
                    otherTask.IdTransitionMessage = null;
                    this._persistenceManager.CreateOrUpdate(otherTask);
                }
            }
        }

        /// <summary>
        /// Points come back sorted by ascending Order. CreateOrUpdateTransition relies on this when
        /// it matches new points to stored ones by index.
        /// </summary>
        public List<TransitionPoint> GetTransitionPoints(int idTransition)
        {
            List<TransitionPoint> transitionPoints = _persistenceManager.Query<TransitionPoint>(string.Format("IdTransition = {0}", idTransition));
            transitionPoints.Sort(transitionpointcomparer);

            return transitionPoints;
        }

        /// <summary>
        /// Returns -1, 1 or 0 by comparing Order values, which gives ascending order. Points with
        /// equal Order have no defined relative position after List.Sort.
        /// </summary>
        private static int TransitionPointComparer(TransitionPoint x, TransitionPoint y)
        {
            if (x.Order < y.Order)
            {
                return -1;
            }
            else if (x.Order > y.Order)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Loads a workflow's transitions and, only when there is at least one, all of its
        /// transition conditions in a single query filtered on Transition.IdWorkflow. Conditions
        /// are then matched to transitions in memory by IdTransition. Every transition gets a fresh
        /// condition list, which stays empty when no condition matches.
        /// </summary>
        public List<Transition> GetTransitionsByWorkflow(int idWorkflow)
        {
            List<Transition> transitions = _persistenceManager.Query<Transition>(string.Format("IdWorkflow = {0}", idWorkflow));

            List<TransitionCondition> transitionConditions = new List<TransitionCondition>();

            if (transitions.Count > 0)
            {
                transitionConditions = _persistenceManager.Query<TransitionCondition>(string.Format("Transition.IdWorkflow = {0}", idWorkflow));
            }

            foreach (Transition transition in transitions)
            {
                transition.TransitionConditions = new List<TransitionCondition>();

                foreach (TransitionCondition transitionCondition in transitionConditions)
                {
                    if (transitionCondition.IdTransition == transition.Id)
                    {
                        // Points are loaded only for transitions with at least one matching
                        // condition, and they are reloaded once for each such condition.
                        // LoadWorkflow sets Points again for every transition afterwards.
                        transition.Points = GetTransitionPoints(transition.Id);
                        transition.TransitionConditions.Add(transitionCondition);
                    }
                }
            }

            return transitions;
        }

        public List<Transition> GetTransitionsByTask(int idTask)
        {
            // Matches transitions on either end, so a transition from the task to itself comes
            // back once, with both ends equal to idTask.
            string condition = string.Format("IdTaskFrom = {0} OR IdTaskTo = {0}", idTask);
            return _persistenceManager.Query<Transition>(condition);
        }

        /// <summary>
        /// Each transition touching the task loses the matching end, or both ends for a self-loop:
        /// the task id and its port are set to null. The transition is then saved through
        /// CreateOrUpdateTransition, which also processes whatever Points and TransitionConditions
        /// the loaded object carries.
        /// </summary>
        private void UpdateTaskTransitions(int idTask, IPublicationServices publicationServices)
        {
            List<Transition> tasksTransitions = GetTransitionsByTask(idTask);

            foreach (Transition transition in tasksTransitions)
            {
                if (transition.IdTaskFrom == idTask)
                {
                    transition.IdTaskFrom = null;
                    transition.StartPort = null;
                }

                if (transition.IdTaskTo == idTask)
                {
                    transition.IdTaskTo = null;
                    transition.EndPort = null;
                }

                CreateOrUpdateTransition(transition, publicationServices);
            }
        }

        public Transition GetTransition(Guid idTransition)
        {
            return _persistenceManager.Load<Transition>(idTransition);
        }

        public Transition GetTransition(int idOldTransition)
        {
            return _persistenceManager.Load<Transition>(idOldTransition);
        }

        #endregion

        #region Transition Conditions

        public int CreateOrUpdateTransitionCondition(TransitionCondition transitionCondition)
        {
            return _persistenceManager.CreateOrUpdate(transitionCondition);
        }

        public List<TransitionCondition> GetTransitionConditionsByTransition(int idTransition)
        {
            return _persistenceManager.Query<TransitionCondition>(string.Format("IdTransition = {0}", idTransition));
        }

        /// <summary>
        /// Selects conditions by their IdTask column and removes each one through
        /// DeleteTransitionCondition, so their non-reusable rules go too.
        /// </summary>
        private void DeleteTransitionConditionsByTask(int idTask, IPublicationServices publicationServices)
        {
            foreach (TransitionCondition transitionCondition in _persistenceManager.Query<TransitionCondition>(string.Format("IdTask = {0}", idTask)))
            {
                DeleteTransitionCondition(transitionCondition, publicationServices);
            }
        }

        /// <summary>
        /// Deletes the condition row, then deletes the Rule referenced by GuidRule only when three
        /// things hold: GuidRule is not Guid.Empty, the rule loads, and IsReusableBooleanExpression
        /// has the value false. Rules whose flag is true or null are kept.
        /// </summary>
        private void DeleteTransitionCondition(TransitionCondition transitionCondition, IPublicationServices publicationServices)
        {
            _persistenceManager.Delete<TransitionCondition>(transitionCondition.Id);

            if (!transitionCondition.GuidRule.Equals(Guid.Empty))
            {
                Rule rule = _persistenceManager.Load<Rule>(transitionCondition.GuidRule);

                if (rule != null && rule.IsReusableBooleanExpression.HasValue && !rule.IsReusableBooleanExpression.Value)
                {
                    _persistenceManager.Delete(rule);
                }
            }
        }

        #endregion

        #region Workflows

        public int CreateOrUpdateWorkflow(Workflow workflow)
        {
            return _persistenceManager.CreateOrUpdate(workflow);
        }

        /// <summary>
        /// Removes only the Workflow row through the persistence manager; its tasks, transitions
        /// and lanes are not touched here.
        /// </summary>
        public void DeleteWorkflow(Workflow workflow)
        {
            _persistenceManager.Delete(workflow);
        }

        public List<Workflow> GetWorkflowsByWorkflowClass(int idWorkflowClass)
        {
            return _persistenceManager.Query<Workflow>(string.Format("IdWorkflowClass = {0}", idWorkflowClass));
        }

        public List<WorkflowSummary> GetWorkflowSummariesByWorkflowClass(int idWorkflowClass)
        {
            return _persistenceManager.Query<WorkflowSummary>(string.Format("IdWorkflowClass = {0}", idWorkflowClass));
        }

        /// <summary>
        /// Returns only the workflows of the class whose Active flag is true; both values are bound
        /// as parameters.
        /// </summary>
        public List<WorkflowSummary> GetWorkflowSummariesActivesByWorkflowClass(int idWorkflowClass)
        {
            List<VisionParameter> parameters = new List<VisionParameter>() {
                new VisionParameter("@active", EDataType.Boolean, 1, true),
                new VisionParameter("@idWorkflowClass", EDataType.Int, 0, idWorkflowClass)
            };

            return _persistenceManager.Query<WorkflowSummary>("IdWorkflowClass = @idWorkflowClass AND Active = @active", parameters);
        }

        /// <summary>
        /// Returns guids of all workflow classes that are not published in babizagicatalog
        /// </summary>
        /// <returns></returns>
        public List<Guid> GetAllWorkflowClassesGuidNotInCatalog()
        {


            List<Guid> workflowIds = new List<Guid>();

            // Opens its own data provider, disposed by the using block, and returns the guid of
            // every WFCLASS row whose guid is absent from the catalog table's rows of the objType
            // used here.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "select guidWfclass from WFCLASS where guidWfclass not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = 20 )";


                DataTable dataTable = provider.RunQuery(query, "WFCLASS").Tables[0];

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Each value is parsed with new Guid, so a null column, which prints as an
                    // empty string, throws FormatException.
                    workflowIds.Add(new Guid(dataRow["guidWfclass"].ToString()));
                }

            }

            return workflowIds;
        }

        /// <summary>
        /// Returns guidWfClass and wfClsDisplayName records of all workflow classes that are not published in babizagicatalog
        /// </summary>
        /// <returns></returns>
        public List<WorkflowGuidDisplayNamePair> GetAllWorkflowClassesNotInCatalog()
        {

            List<WorkflowGuidDisplayNamePair> result = new List<WorkflowGuidDisplayNamePair>();

            // Uses the same catalog filter as GetAllWorkflowClassesGuidNotInCatalog, but each row
            // becomes a WorkflowGuidDisplayNamePair of guid text and display name. The third
            // argument is null, where the workflow-level variants pass wfVersion.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "select guidWfClass, wfClsDisplayName from WFCLASS" +
                    "   where guidWfClass not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = 20 )";


                DataTable dataTable = provider.RunQuery(query, "WFCLASS").Tables[0];

                result.AddRange(dataTable.Rows
                    .Cast<DataRow>()
                    .Select(row =>
                        new WorkflowGuidDisplayNamePair(row["guidWfClass"].ToString(), row["wfClsDisplayName"].ToString(), null)
                        )
                    );
            }

            return result;
        }

        /// <summary>
        /// Returns guids of all workflows that are not published in babizagicatalog
        /// </summary>
        /// <returns></returns>
        public List<Guid> GetAllWorkflowsGuidNotInCatalog()
        {


            List<Guid> workflowIds = new List<Guid>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Same pattern at workflow level: WORKFLOW rows whose guidWorkflow is absent from
                // the catalog rows of the objType used for workflows.
                string query = "select guidWorkflow from WORKFLOW where guidWorkflow not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = 16 )";

                DataTable dataTable = provider.RunQuery(query, "WF").Tables[0];

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    workflowIds.Add(new Guid(dataRow["guidWorkflow"].ToString()));
                }
            }

            return workflowIds;
        }

        /// <summary>
        /// Returns guidWfClass and wfClsDisplayName records of all workflows that are not published in babizagicatalog
        /// </summary>
        /// <returns></returns>
        public List<WorkflowGuidDisplayNamePair> GetWorkflowsNotInCatalog(int workflowClassId)
        {

            List<WorkflowGuidDisplayNamePair> result = new List<WorkflowGuidDisplayNamePair>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // workflowClassId is written into the SQL text in quotes. Rows are limited to that
                // class and to workflows missing from the catalog.
                DataTable dataTable = provider.RunQuery(
                    string.Format("select guidWorkflow, wfActive, wfVersion from WORKFLOW INNER JOIN WFCLASS " +
                    " ON WORKFLOW.idWFClass = WFCLASS.idWfClass where WFCLASS.idWfClass = '{0}'" +
                    " and  guidWorkflow not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = 16 )", workflowClassId), "WF").Tables[0];

                // The display text is the version followed by " - Active" when wfActive prints as
                // "True", which is how a Boolean column value's ToString reads. Example: version
                // 3, active, gives "3 - Active"; version 2, inactive, gives "2". The version text
                // alone goes in the third argument.
                result.AddRange(dataTable.Rows
                    .Cast<DataRow>()
                    .Select(row =>
                        new WorkflowGuidDisplayNamePair(row["guidWorkflow"].ToString(),
                            row["wfVersion"] + (row["wfActive"].ToString() == "True" ? " - Active" : ""),
                            row["wfVersion"].ToString()))
                    );
            }

            return result;
        }

        /// <summary>
        /// Returns guidWfClass and wfClsDisplayName records of all workflows that are not published in babizagicatalog
        /// </summary>
        /// <returns></returns>
        public List<WorkflowGuidDisplayNamePair> GetAllWorkflowsNotInCatalog()
        {

            List<WorkflowGuidDisplayNamePair> result = new List<WorkflowGuidDisplayNamePair>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Covers every class at once. The display name is the class display name and
                // wfVersion is passed separately, unlike GetWorkflowsNotInCatalog, which folds the
                // version and the active marker into the display text.
                DataTable dataTable = provider.RunQuery(
                    "select guidWorkflow, wfClsDisplayName, wfVersion from WORKFLOW INNER JOIN WFCLASS " +
                    " ON WORKFLOW.idWFClass = WFCLASS.idWfClass where guidWorkflow not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = 16 )", "WF").Tables[0];

                result.AddRange(dataTable.Rows
                    .Cast<DataRow>()
                    .Select(row =>
                        new WorkflowGuidDisplayNamePair(row["guidWorkflow"].ToString(), row["wfClsDisplayName"].ToString(), row["wfVersion"].ToString()))
                    );
            }

            return result;
        }

        public List<ActivityMap> GetDataActivityMap(string radicationNumber)
        {
            List<ActivityMap> listActivity = new List<ActivityMap>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string strQuery = GetActivityQuery(provider.ProviderType);

                provider.AddParameter("@radicationNumber", EDataType.Text, 0, radicationNumber);

                foreach (DataRow dr in provider.RunQuery(strQuery, "ActivityInfo").Tables[0].Rows)
                {
                    var itemActivity = new ActivityMap();
                    itemActivity.IdCase = Int32.Parse(dr["idCase"].ToString());
                    itemActivity.IdWorkFlow = Int32.Parse(dr["idWorkflow"].ToString());
                    itemActivity.IdWorkItem = Int64.Parse(dr["idWorkItem"].ToString());
                    itemActivity.NameProcess = dr["wfClsDisplayName"].ToString();
                    itemActivity.NameActivity = dr["tskName"].ToString();

                    // Convert date
                    itemActivity.InitDateActivity = dr["wiEntryDate"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(dr["wiEntryDate"].ToString());

                    itemActivity.GuidTask = new Guid(dr["guidTask"].ToString());
                    itemActivity.GuidProcess = new Guid(dr["guidWFClass"].ToString());
                    itemActivity.GuidWorkItem = new Guid(dr["guidWorkitem"].ToString());

                    //Guide case from parent        
                    itemActivity.GuidParentWorkItem = dr["guidParentWorkItem"] == DBNull.Value ?
                        (Guid?)null : new Guid(dr["guidParentWorkItem"].ToString());

                    // previousWorkItem comes from TRANSITIONLOG, so an item reached by several
                    // logged transitions can produce several rows that differ only in their
                    // previous item.
                    itemActivity.GuidPreviosWorkItem = dr["previousWorkItem"] == DBNull.Value ?
                        (Guid?)null : new Guid(dr["previousWorkItem"].ToString());

                    //Add display name of task 
                    itemActivity.DisplayNameActivity = dr["TSKDISPLAYNAME"] == DBNull.Value ? "" : dr["TSKDISPLAYNAME"].ToString();

                    listActivity.Add(itemActivity);
                }
            }

            return listActivity;
        }

        /// <summary>
        /// Three UNION branches cover WFCASE joined to WORKITEM, WFCASE joined to WORKITEMCL, and
        /// WFCASECL joined to WORKITEMCL, each with the same columns, task-type list and
        /// work-item-state list. Parent and previous work-item guids come from whichever of
        /// WORKITEM or WORKITEMCL holds the row, picked by the {ISNULL} call. The placeholder is
        /// filled by Replace, not string.Format, so no other braces need escaping.
        /// </summary>
        private static string GetActivityQuery(EProviderType provider)
        {
            string query = @"SELECT WFC.idCase,WC.wfClsDisplayName,T.tskName,T.TSKDISPLAYNAME,WI.wiEntryDate,{ISNULL}(PR1.guidWorkitem, PR2.guidWorkitem) as guidParentWorkItem,T.guidTask,WC.guidWFClass,WI.guidWorkitem,WF.idWorkflow, {ISNULL}(PW1.guidWorkitem, PW2.guidWorkitem) as previousWorkItem,WI.idWorkItem
                             FROM WFCASE WFC
                                     LEFT JOIN WORKITEM WI  ON WFC.idCase = WI.idCase 
                                     LEFT JOIN TASK T ON WI.idTask = T.idTask
                                     LEFT JOIN WORKFLOW WF ON  T.idWorkflow = WF.idWorkflow 
                                     LEFT JOIN WFCLASS WC ON WF.idWFClass = WC.idWfClass
		                             LEFT JOIN TRANSITIONLOG TL ON WI.idWorkItem = TL.idWorkItemTo
		                             LEFT JOIN WORKITEM	 PR1 ON PR1.idWorkItem = WFC.idParentWorkItem
		                             LEFT JOIN WORKITEMCL PR2 ON PR2.idWorkItem = WFC.idParentWorkItem
		                             LEFT JOIN WORKITEM   PW1 ON PW1.idWorkItem = TL.idWorkItemFrom
		                             LEFT JOIN WORKITEMCL PW2 ON PW2.idWorkItem = TL.idWorkItemFrom
                             WHERE WFC.radNumber = @radicationNumber
                             AND T.idTaskType IN (2,3,39,43,12,14,21) AND wi.idWorkItemState in (1,3,4)
                             UNION
                             SELECT WFC.idCase,WC.wfClsDisplayName,T.tskName,T.TSKDISPLAYNAME,WI.wiEntryDate,{ISNULL}(PR1.guidWorkitem, PR2.guidWorkitem) as guidParentWorkItem,T.guidTask,WC.guidWFClass,WI.guidWorkitem,WF.idWorkflow, {ISNULL}(PW1.guidWorkitem, PW2.guidWorkitem) as previousWorkItem,WI.idWorkItem
                                 FROM WFCASE WFC
                                     LEFT JOIN WORKITEMCL WI ON WFC.idCase = WI.idCase 
                                     LEFT JOIN TASK T ON WI.idTask = T.idTask
                                     LEFT JOIN WORKFLOW WF ON  T.idWorkflow = WF.idWorkflow 
                                     LEFT JOIN WFCLASS WC ON WF.idWFClass = WC.idWfClass
		                             LEFT JOIN TRANSITIONLOG TL ON WI.idWorkItem = TL.idWorkItemTo
		                             LEFT JOIN WORKITEM	 PR1 ON PR1.idWorkItem = WFC.idParentWorkItem
		                             LEFT JOIN WORKITEMCL PR2 ON PR2.idWorkItem = WFC.idParentWorkItem
		                             LEFT JOIN WORKITEM   PW1 ON PW1.idWorkItem = TL.idWorkItemFrom
		                             LEFT JOIN WORKITEMCL PW2 ON PW2.idWorkItem = TL.idWorkItemFrom
                             WHERE  WFC.radNumber = @radicationNumber
                             AND T.idTaskType IN (2,3,39,43,12,14,21) AND wi.idWorkItemState in (1,3,4)
                             UNION
                             SELECT WFC.idCase,WC.wfClsDisplayName,T.tskName,T.TSKDISPLAYNAME,WI.wiEntryDate,{ISNULL}(PR1.guidWorkitem, PR2.guidWorkitem) as guidParentWorkItem,T.guidTask,WC.guidWFClass,WI.guidWorkitem,WF.idWorkflow, {ISNULL}(PW1.guidWorkitem, PW2.guidWorkitem) as previousWorkItem,WI.idWorkItem
                                 FROM WFCASECL WFC
                                     LEFT JOIN WORKITEMCL WI ON WFC.idCase = WI.idCase 
                                     LEFT JOIN TASK T ON WI.idTask = T.idTask
                                     LEFT JOIN WORKFLOW WF ON  T.idWorkflow = WF.idWorkflow 
                                     LEFT JOIN WFCLASS WC ON WF.idWFClass = WC.idWfClass
		                             LEFT JOIN TRANSITIONLOG TL ON WI.idWorkItem = TL.idWorkItemTo
		                             LEFT JOIN WORKITEM	 PR1 ON PR1.idWorkItem = WFC.idParentWorkItem
		                             LEFT JOIN WORKITEMCL PR2 ON PR2.idWorkItem = WFC.idParentWorkItem
		                             LEFT JOIN WORKITEM   PW1 ON PW1.idWorkItem = TL.idWorkItemFrom
		                             LEFT JOIN WORKITEMCL PW2 ON PW2.idWorkItem = TL.idWorkItemFrom
                             WHERE  WFC.radNumber = @radicationNumber
                             AND T.idTaskType IN (2,3,39,43,12,14,21) AND wi.idWorkItemState in (1,3,4)";

            // Example: for an Oracle provider, "{ISNULL}(PR1.guidWorkitem, PR2.guidWorkitem)"
            // becomes "NVL(PR1.guidWorkitem, PR2.guidWorkitem)"; any other provider gets ISNULL.
            var ISNULL = provider == EProviderType.Oracle ? "NVL" : "ISNULL";

            return query.Replace("{ISNULL}", ISNULL);
        }

        /// <summary>
        /// Summarizes one work item by guid. The UNION reads the current assignees of a WORKITEM
        /// row from CURRENTASSIGNEE. It also reads the AssignationLog entries of WORKITEMCL rows
        /// under WFCASE or WFCASECL, which carry Deleted = -1. Every row overwrites the same
        /// ActivitySummary fields, so the case, user, names and dates come from the last row
        /// returned. With no rows, the object is returned with its defaults and HasManyAssignees
        /// false.
        /// </summary>
        public ActivitySummary GetDataActivitySummary(Guid guidWorkItem)
        {
            var itemActivity = new ActivitySummary();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string strQuery = @"SELECT WU.idUser, WU.fullName,WI.idCase,WCL.guidWFClass,WCL.wfClsDisplayName,WI.wiEntryDate,WI.wiSolutionDate, CA.Deleted
                                                    FROM WORKITEM WI 
                                                    LEFT JOIN CURRENTASSIGNEE CA ON WI.idWorkItem = ca.idWorkItem
                                                    LEFT JOIN WFUSER WU ON CA.idUser = WU.idUser
                                                    INNER JOIN WFCASE WC ON WI.idCase = WC.idCase
                                                    INNER JOIN WORKFLOW WF ON  WC.idWorkflow = WF.idWorkflow 
                                                    INNER JOIN WFCLASS WCL ON WF.idWFClass = WCL.idWfClass
                                                    WHERE guidWorkitem = @guidWorkItem
                                               UNION
                                                SELECT WU.idUser, WU.fullName,WI.idCase,WCL.guidWFClass,WCL.wfClsDisplayName,WI.wiEntryDate,WI.wiSolutionDate, -1 as Deleted
                                                    FROM WORKITEMCL WI 
                                                    LEFT JOIN AssignationLog CA ON WI.idWorkItem = ca.idWorkItem
                                                    LEFT JOIN WFUSER WU ON CA.idUser = WU.idUser
                                                    INNER JOIN WFCASE WC ON WI.idCase = WC.idCase
                                                    INNER JOIN WORKFLOW WF ON  WC.idWorkflow = WF.idWorkflow 
                                                    INNER JOIN WFCLASS WCL ON WF.idWFClass = WCL.idWfClass
                                                    WHERE guidWorkitem = @guidWorkItem 
                                               UNION 
                                                SELECT WU.idUser, WU.fullName,WI.idCase,WCL.guidWFClass,WCL.wfClsDisplayName,WI.wiEntryDate,WI.wiSolutionDate, -1 as Deleted
                                                    FROM WORKITEMCL WI 
                                                    LEFT JOIN AssignationLog CA ON WI.idWorkItem = ca.idWorkItem
                                                    LEFT JOIN WFUSER WU ON CA.idUser = WU.idUser
                                                    INNER JOIN WFCASECL WC ON WI.idCase = WC.idCase
                                                    INNER JOIN WORKFLOW WF ON  WC.idWorkflow = WF.idWorkflow 
                                                    INNER JOIN WFCLASS WCL ON WF.idWFClass = WCL.idWfClass
                                                    WHERE guidWorkitem = @guidWorkItem ";

                // Size 16 matches the byte length of a Guid.
                provider.AddParameter("@guidWorkItem", EDataType.Guid, 16, guidWorkItem);

                var resulDt = provider.RunQuery(strQuery, "ActivityInfo").Tables[0];

                int countAssignees = 0;
                foreach (DataRow dr in resulDt.Rows)
                {
                    // countAssignees counts rows with Deleted = 0. A DBNull Deleted, meaning no
                    // assignee row matched the LEFT JOIN, resets it to -1. Any other value,
                    // including the -1 of the AssignationLog branches, leaves it unchanged.
                    // Example: two CURRENTASSIGNEE rows, both with Deleted 0, give 2, so
                    // HasManyAssignees becomes true; a single such row gives 1 and false.
                    countAssignees = (dr["Deleted"] == DBNull.Value ? -1 : (int.Parse(dr["Deleted"].ToString()) == 0 ? countAssignees + 1 : countAssignees));
                    itemActivity.IdCase = Int32.Parse(dr["idCase"].ToString());
                    itemActivity.IdUser = dr["idUser"] == DBNull.Value ? (int?)null : int.Parse(dr["idUser"].ToString());
                    itemActivity.AssigneeName = dr["fullName"].ToString();
                    itemActivity.NameProcess = dr["wfClsDisplayName"].ToString();
                    itemActivity.GuidProcess = new Guid(dr["guidWFClass"].ToString());

                    // Convert date
                    itemActivity.InitDateActivity = dr["wiEntryDate"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(dr["wiEntryDate"].ToString());
                    itemActivity.FinishDateActivity = dr["wiSolutionDate"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(dr["wiSolutionDate"].ToString());
                }
                itemActivity.HasManyAssignees = countAssignees > 1;
            }

            return itemActivity;
        }

        /// <summary>
        /// Lists every case in VWBA_WFE_WFCASE_ALL that carries the given case number and has
        /// guidPlan NULL, oldest creation date first, joined to its workflow and class. The parent
        /// case guid is looked up in WFCASE first, and in WFCASECL when that gives NULL, through
        /// the provider's ISNULL or NVL.
        /// </summary>
        public List<ProcessMap> GetDataProcessMap(string radicationNumber)
        {
            List<ProcessMap> listProcess = new List<ProcessMap>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {

                // Check the ISNULL function for oracle
                string ISNULL = provider.ProviderType == EProviderType.Oracle ? "NVL" : "ISNULL";

                // string.Format receives no arguments and the text has no braces, so it returns
                // the text unchanged; the function name is concatenated straight into the literal.
                string strQuery = string.Format(@"SELECT	WFCASEOPCL.casCreationDate, 
                                                        WFCASEOPCL.casSolutionDate, 
                                                        WFCASEOPCL.casEstimatedSolutionDate, 
                                                        WFCASEOPCL.idCase, 
                                                        WFCASEOPCL.CaseGUID,
                                                        " + ISNULL + @"((SELECT CaseGUID FROM WFCASE WHERE idCase = WFCASEOPCL.idParentCase), (SELECT CaseGUID FROM WFCASECL WHERE idCase = WFCASEOPCL.idParentCase)) AS guidParentCase,
                                                        WF.idWorkflow, WC.wfClsDisplayName, WC.guidWFClass
                                            FROM (SELECT casCreationDate, casSolutionDate, casEstimatedSolutionDate, idWorkflow, idCase, CaseGUID, idParentCase
	                                            FROM	VWBA_WFE_WFCASE_ALL wfcl
	                                            WHERE	radNumber =  @radicationNumber AND guidPlan IS NULL) WFCASEOPCL
                                            LEFT JOIN WORKFLOW WF 
	                                            ON	WFCASEOPCL.idWorkflow = WF.idWorkflow                                      
                                            LEFT JOIN WFCLASS WC
	                                            ON	WF.idWFClass = WC.idWfClass
                                            ORDER BY WFCASEOPCL.casCreationDate");

                provider.AddParameter("@radicationNumber", EDataType.Text, 0, radicationNumber);

                var resulDt = provider.RunQuery(strQuery, "ProcessesInfo").Tables[0];

                foreach (DataRow dr in resulDt.Rows)
                {
                    var itemProcess = new ProcessMap();
                    // idCase, CaseGUID, guidWFClass and idWorkflow are parsed without DBNull
                    // checks. Because of the LEFT JOINs, a case whose workflow or class row is
                    // missing yields an empty string here and a FormatException from the parse.
                    itemProcess.IdCase = Int32.Parse(dr["idCase"].ToString());
                    itemProcess.GuidCase = new Guid((dr["CaseGUID"].ToString()));
                    itemProcess.GuidParentCase = dr["guidParentCase"] == DBNull.Value ?
                                                            (Guid?)null : new Guid(dr["guidParentCase"].ToString());
                    itemProcess.GuidProcess = new Guid(dr["guidWFClass"].ToString());
                    itemProcess.IdWorkFlow = Int32.Parse(dr["idWorkflow"].ToString());
                    itemProcess.NameProcess = dr["wfClsDisplayName"].ToString();

                    // Convert date
                    itemProcess.InitDate = dr["casCreationDate"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(dr["casCreationDate"].ToString());
                    itemProcess.FinishDate = dr["casSolutionDate"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(dr["casSolutionDate"].ToString());
                    itemProcess.EstimatedDate = dr["casEstimatedSolutionDate"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(dr["casEstimatedSolutionDate"].ToString());

                    listProcess.Add(itemProcess);
                }
            }

            return listProcess;
        }

        /// <summary>
        /// Gets the workflow loaded with its sub objects
        /// </summary>
        /// <param name="workflowGuid">Workflow instance guid</param>
        /// <returns></returns>
        public Workflow LoadWorkflow(Guid workflowGuid)
        {
            // Assembles a full workflow graph for one guid: the class with its configuration, lane
            // positions with their lanes, milestones, tasks with their synchronization targets,
            // and transitions with their end tasks and points. Links are made by matching ids
            // within the loaded lists, so TaskFrom, TaskTo and TaskToSynchronize refer to the same
            // Task instances held in workflow.Tasks. An unknown guid throws ApplicationException.
            Workflow workflow = GetObjectByGuid<Workflow>(workflowGuid);

            if (workflow == null)
            {
                throw new ApplicationException(string.Format("Workflow not found (Guid = '{0}')", workflowGuid.ToString()));
            }

            // Load the Workflow Class

            workflow.WorkflowClass = (WorkflowClass)GetObjectById<WorkflowClass>(workflow.IdWorkflowClass);
            // The class returned by GetObjectById is used without a null check before its
            // configuration is loaded.
            workflow.WorkflowClass.Configuration = GetWorkflowConfiguration(workflow.WorkflowClass.Id);

            // Get lane positions and lanes
            workflow.LanePositions = GetLanePositionsByWorkflow(workflow);
            foreach (LanePosition lanePosition in workflow.LanePositions)
            {
                // GetLanePositionsByWorkflow has already loaded Lane with Load; this replaces it
                // with the object from GetObjectById.
                lanePosition.Lane = (Lane)GetObjectById<Lane>(lanePosition.IdLane);
            }

            // Get the milestones

            workflow.Milestones = GetMilestonesByWorkflow(workflow.Id);

            // Get the task to sync

            workflow.Tasks = GetTasksByWorkflow(workflow.Id);

            if (workflow.Tasks != null && workflow.Tasks.Count > 0)
            {
                foreach (Task workflowTask in workflow.Tasks)
                {
                    if (workflowTask.IdTaskToSynchronize != null)
                    {
                        // The target is searched only among this workflow's tasks; an id outside
                        // the list leaves TaskToSynchronize as it was.
                        Task relatedTask = workflow.Tasks.Find(delegate (Task task) { return (task.Id == workflowTask.IdTaskToSynchronize); });

                        if (relatedTask != null)
                        {
                            workflowTask.TaskToSynchronize = relatedTask;
                        }
                    }
                }
            }

            // Get the transitions and their points

            workflow.Transitions = GetTransitionsByWorkflow(workflow.Id);

            foreach (Transition transition in workflow.Transitions)
            {
                if (transition.IdTaskFrom.HasValue)
                {
                    // Find returns null when the id is not among the workflow's tasks, so a
                    // transition pointing outside the workflow gets a null TaskFrom or TaskTo even
                    // though its id is set.
                    transition.TaskFrom = workflow.Tasks.Find(delegate (Task t) { return (t.Id == transition.IdTaskFrom); });
                }

                if (transition.IdTaskTo.HasValue)
                {
                    transition.TaskTo = workflow.Tasks.Find(delegate (Task t) { return (t.Id == transition.IdTaskTo); });
                }

                // Points are set here for every transition, including those that
                // GetTransitionsByWorkflow skipped because they had no conditions.
                transition.Points = GetTransitionPoints(transition.Id);
            }

            return workflow;
        }

        /// <summary>
        /// The order matters. The workflow and class are saved first, and removed transitions are
        /// deleted before anything else changes. Lanes and milestones are saved before tasks, which
        /// copy IdLane and IdMilestone from the Lane and Milestone objects. Tasks are saved before
        /// transitions, which copy IdTaskFrom and IdTaskTo from the task objects. Removed tasks,
        /// lanes and milestones are deleted last, each found by comparing stored rows with the
        /// in-memory lists by Id.
        /// </summary>
        public void SaveWorkflow(Workflow workflow, IPublicationServices publicationServices)
        {
            CreateOrUpdateWorkflow(workflow);

            if (workflow.WorkflowClass != null)
            {
                CreateOrUpdateWorkflowClass(workflow.WorkflowClass);
                // Only the first configuration entry is saved; any further entries in the list are
                // not written here.
                if (workflow.WorkflowClass.Configuration != null && workflow.WorkflowClass.Configuration.Count > 0)
                {
                    _persistenceManager.CreateOrUpdate(workflow.WorkflowClass.Configuration[0]);
                }
            }

            DeleteRemovedTransitions(workflow, publicationServices);
            SaveNewOrExistingLanes(workflow);
            SaveNewOrExistingMilestones(workflow);
            SaveNewOrExistingTasks(workflow);
            SaveNewOrExistingTransitions(workflow, publicationServices);
            // Removed tasks are processed after the transitions were saved, so
            // UpdateTaskTransitions inside DeleteTask finds the transitions as they were just
            // stored.
            DeleteRemovedTasks(workflow, publicationServices);
            DeleteRemovedLanes(workflow);
            DeleteRemovedMilestones(workflow);
        }

        /// <summary>
        /// CreateOrUpdate returns the id; UpdateWorkFlow below calls Update instead and returns
        /// nothing.
        /// </summary>
        public int UpdateWorkflowProperties(Workflow workflow)
        {
            return _persistenceManager.CreateOrUpdate(workflow);
        }

        public void UpdateWorkFlow(Workflow workflow)
        {
            _persistenceManager.Update(workflow);
        }

        public Dictionary<string, WorkflowGuidDisplayNamePair> GetAllWorkflowGuidDisplayNamePairs()
        {
            // Maps each workflow's guid text to its guid, class display name and version.
            // Dictionary.Add throws ArgumentException if the same guid string appears twice. The
            // table and provider are disposed explicitly after the loop.
            Dictionary<string, WorkflowGuidDisplayNamePair> result = new Dictionary<string, WorkflowGuidDisplayNamePair>();

            string query = @"SELECT WORKFLOW.guidWorkflow, WORKFLOW.wfVersion, WFCLASS.wfClsDisplayName FROM WORKFLOW INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass";
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            DataTable dataTable = dataProvider.RunQuery(query, "WORKFLOW").Tables[0];

            foreach (DataRow dataRow in dataTable.Rows)
            {
                result.Add(dataRow["guidWorkflow"].ToString(), new WorkflowGuidDisplayNamePair(dataRow["guidWorkflow"].ToString(), dataRow["wfClsDisplayName"].ToString(), dataRow["wfVersion"].ToString()));
            }

            dataTable.Dispose();
            dataProvider.Dispose();

            return result;
        }

        /// <summary>
        /// Returns a list of strings from a list of workflow guids.
        /// Each string has the format: displayName (v wfVersion) like "Test001 (v2)"
        /// </summary>
        /// <param name="workFlowsIds"></param>
        /// <returns></returns>
        public List<string> GetWorkflowsDisplayNameAndVersion(List<Guid> workFlowsIds)
        {
            // The template holds the literal placeholders <wfClsDisplayName> and <wfVersion>,
            // which the inner REPLACE calls swap for column values on each row, so the text is
            // built by the database. {0} is the only string.Format slot.
            string[] innerSql = {"select replace(replace(",
                                    "	'<wfClsDisplayName> (v<wfVersion>)',",
                                    "	'<wfClsDisplayName>', b.wfClsDisplayName),",
                                    "	'<wfVersion>', a.wfVersion) wfText",
                                    "from workflow a, wfclass b",
                                    "where a.guidWorkflow in ('{0}')  and  a.idwfclass = b.idwfclass",
                                    "order by b.wfClsDisplayName, a.wfVersion"};

            // Example: guids g1 and g2 join to "g1','g2", and the quotes around {0} in ('{0}')
            // turn that into ('g1','g2'). Guid.ToString gives the hyphenated D format.
            string parameterSql = string.Join("','", workFlowsIds);

            // The fragments are joined with a space and a newline, so each clause starts on its
            // own line of SQL.
            string dataSql = string.Format(string.Join(" \n", innerSql), parameterSql);

            IDataProvider dataProvider = null;

            List<string> result = new List<string>();

            // The finally block disposes the provider even when RunQuery throws. dataProvider
            // stays null if the factory call itself fails, and the null check covers that case.
            try
            {
                dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();

                DataTable dataTable = dataProvider.RunQuery(dataSql, "WfNames").Tables[0];

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    result.Add(dataRow["wfText"].ToString());
                }

                return result;

            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Uses two queries on one provider. The first finds the application of the category that
        /// holds the workflow's class; Rows[0] throws IndexOutOfRangeException when no row matches
        /// the workflow id. The second matches the ENTITY row whose entName equals the
        /// application's appName and converts its idEnt with Convert.ToInt32.
        /// </summary>
        public int GetIdBaseEntityForWorkflow(int idWorkflow)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                using (DataSet dataSet = new DataSet())
                {
                    string query = "SELECT WFCLASS.idWfClass, CATEGORY.idApplication FROM WORKFLOW INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory WHERE WORKFLOW.idWorkflow = @idWorkflow";
                    dataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, idWorkflow);
                    int idApplication = Convert.ToInt32(dataProvider.RunQuery(query, "WORKFLOW", false, dataSet).Tables[0].Rows[0]["idApplication"]);

                    // The application id is concatenated into the query text; it is not bound as a
                    // parameter.
                    return Convert.ToInt32(dataProvider.RunQueryScalar("SELECT idEnt FROM APPLICATION INNER JOIN ENTITY ON APPLICATION.appName = ENTITY.entName WHERE idApplication = " + idApplication));
                }
            }
        }

        public Workflow GetWorkflow(int idWorkfow)
        {
            return _persistenceManager.Load<Workflow>(idWorkfow);
        }

        public Workflow GetWorkflow(Guid guidWorkfow)
        {
            return _persistenceManager.Load<Workflow>(guidWorkfow);
        }

        #endregion

        #region Workflow Classes

        public int CreateOrUpdateWorkflowClass(WorkflowClass workflowClass)
        {
            return _persistenceManager.CreateOrUpdate(workflowClass);
        }

        public void UpdateWorkFlowClass(WorkflowClass workflowClass)
        {
            _persistenceManager.Update(workflowClass);
        }

        public void DeleteWorkflowClass(WorkflowClass workflowClass)
        {
            _persistenceManager.Delete(workflowClass);
        }

        public List<WorkflowClassSummary> GetAllWorkflowClassSummaries()
        {
            // Fills Workflows on each summary, at one extra query per class.
            List<WorkflowClassSummary> workflowClassSummaries = _persistenceManager.Query<WorkflowClassSummary>(string.Empty);

            foreach (WorkflowClassSummary workflowClassSummary in workflowClassSummaries)
            {
                workflowClassSummary.Workflows = GetWorkflowSummariesByWorkflowClass(workflowClassSummary.Id);
            }

            return workflowClassSummaries;
        }

        public WorkflowClassSummary GetWorkflowClassSummary(int idWFClass)
        {
            // The Load result is dereferenced at once, so an unknown id raises
            // NullReferenceException.
            WorkflowClassSummary workflowClassSummary = _persistenceManager.Load<WorkflowClassSummary>(idWFClass);
            workflowClassSummary.Workflows = GetWorkflowSummariesByWorkflowClass(workflowClassSummary.Id);
            return workflowClassSummary;
        }

        public List<WorkflowClass> GetAllWorkflowClasses()
        {
            List<WorkflowClass> workflowClasses = _persistenceManager.Query<WorkflowClass>(string.Empty);

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        /// <summary>
        /// Returns a list, although SaveWorkflow writes back only its first element.
        /// </summary>
        public List<WorkflowConfiguration> GetWorkflowConfiguration(int idWorkflowClass)
        {
            return _persistenceManager.Query<WorkflowConfiguration>(string.Format("IdWorkflowClass = {0}", idWorkflowClass));
        }

        public List<WorkflowClass> GetVisibleWorkflowClasses()
        {
            // The filter uses the literal true, and the persistence layer translates it.
            List<WorkflowClass> workflowClasses = _persistenceManager.Query<WorkflowClass>("Display = true");

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public WorkflowClass GetWorkflowClassById(int idWorkflowClass)
        {
            // The LoadFirst result is used without a null check, so callers such as
            // GetActiveWorkflowFromWorkflowClass need the class to exist.
            WorkflowClass workflowClass = _persistenceManager.LoadFirst<WorkflowClass>(string.Format("Id = {0}", idWorkflowClass));
            workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);

            return workflowClass;
        }

        /// <summary>
        /// Gets an specific workflow class and recovers its category and  application, category and application are filled just for reference 
        /// </summary>
        /// <param name="idWorkflowClass">Workflow ID</param>
        /// <returns>The Workflow</returns>
        public WorkflowClass GetWorkflowClassWithCategoryAndApplicationById(int idWorkflowClass)
        {
            // Unlike GetWorkflowClassById, each step is null-checked: a missing class returns
            // null, and a missing category leaves Category null without loading an application.
            // Workflows is not filled here.
            WorkflowClass workflowClass = this._persistenceManager.LoadFirst<WorkflowClass>(string.Format("Id = {0}", idWorkflowClass));

            if (workflowClass != null)
            {
                workflowClass.Category = this._persistenceManager.Load<Category>(workflowClass.IdCategory);

                if (workflowClass.Category != null)
                {
                    workflowClass.Category.Application = this._persistenceManager.Load<Application>(workflowClass.Category.IdApplication);
                }
            }

            return workflowClass;
        }

        public List<WorkflowClass> GetWorkflowClassesByCategory(int categoryId)
        {
            List<WorkflowClass> workflowClasses = _persistenceManager.Query<WorkflowClass>(string.Format("IdCategory = {0}", categoryId));

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public List<WorkflowClass> GetWorkflowClassesDisplayedWithoutSubProcessByCategory(int categoryId)
        {
            // Filter by category, if display=true and is not subprocess
            List<VisionParameter> parameters = new List<VisionParameter>() {
                new VisionParameter("@idCategory", EDataType.Int, 0, categoryId),
                new VisionParameter("@display", EDataType.Boolean, 1, true),
                new VisionParameter("@idWfAccessType", EDataType.Int, 0, (int)WorkflowAccessType.Process)
            };

            // Keeps the classes of the category that are displayed and whose WorkflowAccessType is
            // Process, each with its workflows loaded.
            List<WorkflowClass> workflowClasses = _persistenceManager.Query<WorkflowClass>("IdCategory = @idCategory AND Display = @display AND WorkflowAccessType = @idWfAccessType", parameters);

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public List<WorkflowClass> GetWorkflowClassesDisplayedWithSubProcessByCategory(int categoryId)
        {
            // Filter by category and if display=true
            List<VisionParameter> parameters = new List<VisionParameter>() {
                new VisionParameter("@idCategory", EDataType.Int, 0, categoryId),
                new VisionParameter("@display", EDataType.Boolean, 1, true),
            };

            // Same as the previous method without the access-type condition, so displayed classes
            // of any access type are returned.
            List<WorkflowClass> workflowClasses = _persistenceManager.Query<WorkflowClass>("IdCategory = @idCategory AND Display = @display", parameters);

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        /// <summary>
        /// Null or empty input returns an empty list without querying. Otherwise the guids are
        /// quoted into an IN list; example: two guids give guid IN ('g1','g2').
        /// </summary>
        public List<WorkflowClass> GetWorkflowClassesByIds(List<Guid> guids)
        {
            List<WorkflowClass> classes = new List<WorkflowClass>();

            if (guids != null && guids.Count > 0)
            {
                List<string> quotedGuids = new List<string>();

                foreach (Guid guid in guids)
                {
                    quotedGuids.Add(string.Format("'{0}'", guid));
                }

                string filter = string.Format("guid IN ({0})", string.Join(",", quotedGuids.ToArray()));

                classes = _persistenceManager.Query<WorkflowClass>(filter);
            }

            return classes;
        }
        /// <summary>
        /// Gets the current active workflow
        /// </summary>
        /// <param name="idWfClass">Workflow Class identifier</param>
        /// <returns>The active workflow</returns>
        public Workflow GetActiveWorkflowFromWorkflowClass(int idWfClass)
        {
            // Returns the first workflow flagged Active, in the order GetWorkflowsByWorkflowClass
            // returned them, or null when none is active. The class must exist, because
            // GetWorkflowClassById does not check for null.
            WorkflowClass wfClass = GetWorkflowClassById(idWfClass);
            foreach (Workflow workflow in wfClass.Workflows)
            {
                if (workflow.Active)
                {
                    return workflow;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the start task (a task with offline form enabled) from the active workflow
        /// </summary>
        /// <param name="idWfClass">Workflow Class identifier</param>
        /// <returns>The start task (a task with offline form enabled) from the active workflow</returns>
        public Task GetStartTaskFromActiveWorkflow(int idWfClass)
        {
            // Needs an active workflow: with none, wf is null and wf.Id raises
            // NullReferenceException. A task with a start form wins over any start-type task.
            // Otherwise the first task of type Start, ExternalStartEvent, EventOnlyReceive or
            // StartTimer is returned, or null.
            Workflow wf = GetActiveWorkflowFromWorkflowClass(idWfClass);
            List<Task> tasks = GetTasksByWorkflow(wf.Id);
            // Get the first task with a start form assigned
            Task task = tasks.FirstOrDefault((Task tsk) => { return !UtilCommons.IsNull(tsk.IdStartForm); });

            if (task == null)
            {
                // Get the first start task 
                task = tasks.FirstOrDefault((Task tsk) => { return (tsk.TaskType.Equals(TaskType.Start) || tsk.TaskType.Equals(TaskType.ExternalStartEvent) || tsk.TaskType.Equals(TaskType.EventOnlyReceive) || tsk.TaskType.Equals(TaskType.StartTimer)); });
            }
            return task;
        }

        /// <summary>
        /// Retrieves the Start Form and offline form (if aplicable) for each workflow class
        /// </summary>
        /// <returns>A list of StartFormInfo objects, each one containing id and guid from the process and the related start and offline form associated</returns>
        public List<StartFormInfo> GetStartFormsVsWorkflowClass()
        {
            List<StartFormInfo> result = new List<StartFormInfo>();

            // Binds @TaskType as text holding the decimal value of TaskType.Start and @deleted as
            // 0, creating Oracle or SQL parameter objects to match the provider. Each row becomes
            // a StartFormInfo, with null form columns mapped to null through UtilCommons.IsNull.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                IParameter taskParameter;
                IParameter noDeletedTasks;
                if (provider.ProviderType == EProviderType.Oracle)
                {
                    // ToString("d") on an int gives its plain decimal digits, which are passed as
                    // the text value.
                    taskParameter = new COracleParameter("@TaskType", EDataType.Text, 1, ((int)TaskType.Start).ToString("d"));
                    noDeletedTasks = new COracleParameter("@deleted", EDataType.SmallInt, 1, 0);
                }
                else
                {
                    taskParameter = new CSqlParameter("@TaskType", EDataType.Text, 1, ((int)TaskType.Start).ToString("d"));
                    noDeletedTasks = new CSqlParameter("@deleted", EDataType.SmallInt, 1, 0);
                }
                provider.Parameters.Add(taskParameter);
                provider.Parameters.Add(noDeletedTasks);

                using (DataSet dataset = provider.RunQuery(queryGetStartFormsVsWorkflowClass, "StartForm"))
                {
                    foreach (DataRow dataRow in dataset.Tables[0].Rows)
                    {
                        result.Add(new StartFormInfo(int.Parse(dataRow["idWfClass"].ToString()), new Guid(dataRow["guidWFClass"].ToString()), UtilCommons.IsNull(dataRow["OfflineForm"]) ? null : (Guid?)new Guid(dataRow["OfflineForm"].ToString()), UtilCommons.IsNull(dataRow["StartForm"]) ? null : (Guid?)new Guid(dataRow["StartForm"].ToString())));
                    }
                }
            }

            return result;
        }

        #endregion

        #region SubProcess mapping

        public List<SubProcessMapping> GetSubProcessMappingByTask(int idTask)
        {
            // Filters on a column named Task that holds the task id.
            return _persistenceManager.Query<SubProcessMapping>(string.Format("Task = {0}", idTask));
        }

        public void DeleteSubProcessMapping(SubProcessMapping subProcessMapping)
        {
            _persistenceManager.Delete(subProcessMapping);
        }

        #endregion

        #region Work items

        public List<WorkItem> GetWorkItemsByTask(int idTask)
        {
            // Defaults to not loading each work item's Task.
            return GetWorkItemsByTask(idTask, false);
        }

        public WorkItem GetWorkItem(long idWorkItem)
        {
            return _persistenceManager.Load<WorkItem>(idWorkItem, false);
        }

        /// <summary>
        /// With loadTasks true, each work item gets its Task through GetTask(int), at one Load per
        /// item.
        /// </summary>
        public List<WorkItem> GetWorkItemsByTask(int idTask, bool loadTasks)
        {
            List<WorkItem> workItems = _persistenceManager.Query<WorkItem>(string.Format("IdTask = {0}", idTask));

            if (loadTasks)
            {
                foreach (var workItem in workItems)
                {
                    workItem.Task = GetTask(workItem.IdTask);
                }
            }
            return workItems;
        }

        public List<WorkItem> GetWorkItemsByWorkflowCase(int idWorkflowCase)
        {
            return GetWorkItemsByWorkflowCase(idWorkflowCase, false);
        }

        public List<WorkItem> GetWorkItemsByWorkflowCase(int idWorkflowCase, bool loadTasks)
        {
            List<WorkItem> workItems = _persistenceManager.Query<WorkItem>(string.Format("IdCase = {0}", idWorkflowCase));

            if (loadTasks)
            {
                foreach (var workItem in workItems)
                {
                    workItem.Task = GetTask(workItem.IdTask);
                }
            }
            return workItems;
        }

        public void DeleteWorkItem(WorkItem workItem)
        {
            // Assignees are deleted before the work item row.
            DeleteCurrentAsignees(workItem);
            _persistenceManager.Delete(workItem);
        }

        #endregion

        #region Current Asignees

        public List<CurrentAssignee> GetCurrentAsigneesByWorkItem(long idWorkItem)
        {
            return _persistenceManager.Query<CurrentAssignee>(string.Format("IdWorkItem = {0}", idWorkItem));
        }

        public void DeleteCurrentAsignee(CurrentAssignee currentAsignee)
        {
            // Deletes by the (idUser, idWorkItem) pair rather than by an entity id.
            _persistenceManager.Delete<CurrentAssignee>(string.Format("idUser = {0} AND idWorkItem = {1}", currentAsignee.IdUser, currentAsignee.IdWorkItem));
        }
        #endregion

        #region Workflow cases

        public WorkflowCase GetWorkflowCase(int idCase)
        {
            return _persistenceManager.Load<WorkflowCase>(idCase, false);
        }

        /// <summary>
        /// Unlike GetWorkflowCase, a missing case throws ApplicationException naming the guid; when
        /// several cases match, the first is returned.
        /// </summary>
        public WorkflowCase GetWorkflowCaseByGuid(Guid caseGuid)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@Guid", EDataType.Guid, 0, caseGuid));

            List<WorkflowCase> workflowCases = _persistenceManager.Query<WorkflowCase>("Guid = @Guid", parameters);
            if (workflowCases == null || workflowCases.Count == 0)
            {
                throw new ApplicationException(string.Format("Case not found (Guid = '{0}')", caseGuid.ToString()));
            }
            return workflowCases[0];
        }

        public List<WorkflowCase> GetWorkflowCasesByTask(int idTask)
        {
            // Returns the cases whose IdParentTask is the task; DeleteTask removes these cases.
            return _persistenceManager.Query<WorkflowCase>(string.Format("IdParentTask = {0}", idTask));
        }

        public void DeleteWorkflowCase(WorkflowCase workflowCase)
        {
            // The case's work items, and with them their assignees, go first, then the case row.
            DeleteWorkItems(workflowCase);
            _persistenceManager.Delete(workflowCase);
        }
        #endregion

        #region Asynchronous Work Items

        public List<AsynchronousWorkItem> GetAsynchronousWorkItemByTask(int idTask)
        {
            return _persistenceManager.Query<AsynchronousWorkItem>(string.Format("IdTask = {0}", idTask));
        }

        public void DeleteAsynchronousWorkItem(AsynchronousWorkItem asynchronousWorkItem)
        {
            _persistenceManager.Delete(asynchronousWorkItem);
        }

        #endregion

        #region Multi Instance Properties

        /// <summary>
        /// For an existing property (Id &gt; 0), stored groups are pruned first. All of them go
        /// when GroupByAttributesList is null or empty; otherwise only those whose Xpath is not a
        /// key of GroupByAttributes. The property is then saved, and each group in
        /// GroupByAttributesList gets the returned id before it is saved. Example: stored groups a
        /// and b, with new attributes keyed b and c, delete a and save b and c. A property with Id
        /// 0 or less skips pruning.
        /// </summary>
        public int CreateOrUpdateMultiInstanceProperty(MultiInstanceProperty miProperty)
        {
            int idMIProperty;
            if (miProperty.Id > 0)
            {
                List<MultiInstanceGroup> oldGroups = GetMultiInstanceGroupByAttributes(miProperty.Id);
                if (miProperty.GroupByAttributesList == null || miProperty.GroupByAttributesList.Count == 0)
                {
                    foreach (MultiInstanceGroup miGroup in oldGroups)
                        DeleteMultiInstanceGroup(miGroup);
                }
                else
                {
                    foreach (MultiInstanceGroup miGroup in oldGroups)
                    {
                        if (!miProperty.GroupByAttributes.ContainsKey(miGroup.Xpath))
                            DeleteMultiInstanceGroup(miGroup);
                    }
                }
            }
            idMIProperty = _persistenceManager.CreateOrUpdate(miProperty);

            if (miProperty.GroupByAttributesList != null)
            {
                foreach (MultiInstanceGroup miGroup in miProperty.GroupByAttributesList)
                {
                    miGroup.IdMultiInstanceProperty = idMIProperty;
                    CreateOrUpdateMultiInstanceGroup(miGroup);
                }
            }
            return idMIProperty;
        }

        public void DeleteMultiInstanceProperty(MultiInstanceProperty miProperty)
        {
            // The groups of the property are deleted first, then the property row.
            List<MultiInstanceGroup> groups = GetMultiInstanceGroupByAttributes(miProperty.Id);

            foreach (MultiInstanceGroup miGroup in groups)
                DeleteMultiInstanceGroup(miGroup);

            _persistenceManager.Delete(miProperty);
        }

        public MultiInstanceProperty GetMultiInstanceProperty(int miPropertyId)
        {
            return _persistenceManager.Load<MultiInstanceProperty>(miPropertyId);
        }

        #endregion Multi Instance Properties

        #region Multi Instance Groups

        public int CreateOrUpdateMultiInstanceGroup(MultiInstanceGroup miGroup)
        {
            return _persistenceManager.CreateOrUpdate(miGroup);
        }

        public void DeleteMultiInstanceGroup(MultiInstanceGroup miGroup)
        {
            _persistenceManager.Delete(miGroup);
        }

        public List<MultiInstanceGroup> GetMultiInstanceGroupByAttributes(int miPropertyId)
        {
            // Filters by idMultiInstanceProperty, returning every group of one property.
            return _persistenceManager.Query<MultiInstanceGroup>(string.Format("idMultiInstanceProperty = {0}", miPropertyId));
        }

        #endregion Multi Instance Groups

        #region Workflow class entity

        public int CreateOrUpdateWorkflowClassEntity(WorkflowClassEntity workflowClassEntity)
        {
            return _persistenceManager.CreateOrUpdate(workflowClassEntity);
        }

        public void DeleteWorkflowClassEntity(WorkflowClassEntity workflowClassEntity)
        {
            _persistenceManager.Delete(workflowClassEntity);
        }

        public WorkflowClassEntity GetWorkflowClassEntity(int wfClassID)
        {
            // LoadFirst returns a single link row for the class, even if several exist.
            return _persistenceManager.LoadFirst<WorkflowClassEntity>(string.Format("idWfClass = {0}", wfClassID));
        }

        public WorkflowClassEntity GetWorkflowClassEntityByEntityId(int idEntity)
        {
            return _persistenceManager.LoadFirst<WorkflowClassEntity>(string.Format("IdEnt = {0}", idEntity));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Makes three sequential Loads; each null result ends the walk, and the method then
        /// returns null.
        /// </summary>
        private Application GetApplication(Workflow workflow)
        {
            if (workflow != null)
            {
                // Load workflowClass by id
                WorkflowClass workflowClass = _persistenceManager.Load<WorkflowClass>(workflow.IdWorkflowClass);

                if (workflowClass != null)
                {
                    // Load category by id
                    Category category = _persistenceManager.Load<Category>(workflowClass.IdCategory);

                    if (category != null)
                    {
                        // Load application by id
                        return _persistenceManager.Load<Application>(category.IdApplication);
                    }
                }
            }
            return null;
        }

        private Application GetApplication(WorkflowClass workflowClass)
        {
            if (workflowClass != null)
            {
                // Load category by id
                Category category = _persistenceManager.Load<Category>(workflowClass.IdCategory);

                if (category != null)
                {
                    // Load application by id
                    return _persistenceManager.Load<Application>(category.IdApplication);
                }
            }
            return null;
        }

        private void DeleteRemovedLanes(Workflow workflow)
        {
            // Compares the stored positions with workflow.LanePositions by Id. Each stored
            // position absent from the model is deleted, and its Lane too once no position uses
            // that lane any more.
            List<LanePosition> dbLanePositions = GetLanePositionsByWorkflow(workflow);

            foreach (LanePosition dbLanePosition in dbLanePositions)
            {
                if (workflow.LanePositions.Find(delegate (LanePosition lp) { return (lp.Id == dbLanePosition.Id); }) == null)
                {
                    DeleteLanePosition(dbLanePosition);

                    // The count is taken after the position was deleted, so 0 means no position
                    // refers to the lane any more. Lane is non-null when
                    // GetLanePositionsByWorkflow could load it.
                    if (GetLanePositionsByLane(dbLanePosition.IdLane).Count == 0 && dbLanePosition.Lane != null)
                    {
                        DeleteLane(dbLanePosition.Lane);
                    }
                }
            }
        }

        private void DeleteRemovedMilestones(Workflow workflow)
        {
            // Uses the same Id comparison for milestones; each removed milestone loses its MD data
            // and its row through DeleteMilestone.
            List<Milestone> dbMilestones = GetMilestonesByWorkflow(workflow.Id);

            foreach (Milestone dbMilestone in dbMilestones)
            {
                if (workflow.Milestones.Find(delegate (Milestone m) { return (m.Id == dbMilestone.Id); }) == null)
                {
                    DeleteMilestone(dbMilestone);
                }
            }
        }

        private void DeleteRemovedTasks(Workflow workflow, IPublicationServices publicationServices)
        {
            // Tasks are compared by Id, and each stored task missing from workflow.Tasks goes
            // through the full DeleteTask cleanup.
            List<Task> dbTasks = GetTasksByWorkflow(workflow.Id);

            foreach (Task dbTask in dbTasks)
            {
                if (workflow.Tasks.Find((delegate (Task t) { return (t.Id == dbTask.Id); })) == null)
                {
                    DeleteTask(dbTask, publicationServices);
                }
            }
        }

        private void DeleteRemovedTransitions(Workflow workflow, IPublicationServices publicationServices)
        {
            // Runs first in SaveWorkflow, before any task is saved or deleted.
            List<Transition> dbTransitions = GetTransitionsByWorkflow(workflow.Id);

            foreach (Transition dbTransition in dbTransitions)
            {
                if (workflow.Transitions.Find(delegate (Transition t) { return (t.Id == dbTransition.Id); }) == null)
                {
                    DeleteTransition(dbTransition, publicationServices);
                }
            }
        }

        private void SaveNewOrExistingLanes(Workflow workflow)
        {
            foreach (LanePosition lanePosition in workflow.LanePositions)
            {
                CreateOrUpdateLanePosition(lanePosition);
            }
        }

        private void SaveNewOrExistingMilestones(Workflow workflow)
        {
            foreach (Milestone milestone in workflow.Milestones)
            {
                CreateOrUpdateMilestone(milestone);
            }
        }

        private void SaveNewOrExistingTasks(Workflow workflow)
        {
            // Runs in two passes. The first prepares and saves each task. With scope support,
            // tasks of type AnyActivity, ExternalWebService, ScriptTask or UserInteraction are
            // forced to be scope-enabled and get a new scope definition id when theirs is null or
            // 0. Lane, milestone and multi-instance ids are copied from their objects. The second
            // pass links synchronization targets by Guid after every task has been saved once.
            foreach (Task task in workflow.Tasks)
            {
                if (workflow.SupportsScopes)
                {
                    if (!task.IsScopeEnabled
                        && (task.TaskType == TaskType.AnyActivity
                        || task.TaskType == TaskType.ExternalWebService
                        || task.TaskType == TaskType.ScriptTask
                        || task.TaskType == TaskType.UserInteraction))
                    {
                        task.IsScopeEnabled = true;
                    }

                    //If the task supports a scope, but not has one assigned, create one and assign it
                    if ((task.IdScopeDefinition == null || task.IdScopeDefinition == 0) && task.IsScopeEnabled && (task.TaskType == TaskType.AnyActivity
                                                          || task.TaskType == TaskType.ExternalWebService
                                                          || task.TaskType == TaskType.ScriptTask
                                                          || task.TaskType == TaskType.UserInteraction))
                    {
                        // The new id comes from the parent data context's Scopes facade. Only
                        // tasks of the four types listed above receive one, even when tasks of
                        // other types are scope-enabled.
                        task.IdScopeDefinition = _parentDataContext.Scopes.GetNewIdScopeDefinition();
                    }
                }

                // Assign the id of lane and milestone

                if (task.Milestone != null)
                {
                    task.IdMilestone = task.Milestone.Id;
                }

                if (task.Lane != null)
                {
                    task.IdLane = task.Lane.Id;
                }

                if (task.MultiInstanceProperty != null)
                {
                    // The multi-instance property is saved first, and its returned id is stored on
                    // the task before the task itself is saved.
                    task.IdMultiInstanceProperty = CreateOrUpdateMultiInstanceProperty(task.MultiInstanceProperty);
                }

                CreateOrUpdateTask(task);
            }

            foreach (Task modifiedTask in workflow.Tasks)
            {
                if (modifiedTask.TaskToSynchronize != null)
                {
                    // Matching is by Guid against the model's own task list, so the target must
                    // belong to the same workflow; when it is found, the task is saved a second
                    // time with the target's Id.
                    Task foundTaskToSync = workflow.Tasks.Find(delegate (Task task) { return (task.Guid.CompareTo(modifiedTask.TaskToSynchronize.Guid) == 0); });

                    if (foundTaskToSync != null)
                    {
                        modifiedTask.IdTaskToSynchronize = foundTaskToSync.Id;
                        CreateOrUpdateTask(modifiedTask);
                    }
                }
            }
        }

        private void SaveNewOrExistingTransitions(Workflow workflow, IPublicationServices publicationServices)
        {
            // Copies the ids of the attached end tasks into IdTaskFrom and IdTaskTo, or sets them
            // to null when no task object is attached. Each transition is then saved together with
            // its points and conditions.
            foreach (Transition transition in workflow.Transitions)
            {
                if (transition.TaskFrom == null)
                {
                    transition.IdTaskFrom = null;
                }
                else
                {
                    transition.IdTaskFrom = transition.TaskFrom.Id;
                }

                if (transition.TaskTo == null)
                {
                    transition.IdTaskTo = null;
                }
                else
                {
                    transition.IdTaskTo = transition.TaskTo.Id;
                }

                CreateOrUpdateTransition(transition, publicationServices);
            }
        }

        private void DeleteCurrentAsignees(WorkItem workItem)
        {
            List<CurrentAssignee> currentAsignees = this.GetCurrentAsigneesByWorkItem(workItem.Id);

            foreach (CurrentAssignee currentAsignee in currentAsignees)
            {
                DeleteCurrentAsignee(currentAsignee);
            }
        }

        private void DeleteCurrentAsignees(Task task)
        {
            // Walks every work item of the task and removes its current assignees.
            List<WorkItem> workItems = this.GetWorkItemsByTask(task.Id);

            foreach (WorkItem wi in workItems)
            {
                DeleteCurrentAsignees(wi);
            }
        }

        private void DeleteWorkItems(Task task)
        {
            List<WorkItem> workItems = this.GetWorkItemsByTask(task.Id);

            foreach (WorkItem wi in workItems)
            {
                DeleteWorkItem(wi);
            }
        }

        private void DeleteWorkItems(WorkflowCase wfCase)
        {
            List<WorkItem> workItems = GetWorkItemsByWorkflowCase(wfCase.Id);

            foreach (WorkItem wi in workItems)
            {
                DeleteWorkItem(wi);
            }
        }

        private void DeleteWorkflowCases(Task task)
        {
            // Each case is removed with DeleteWorkflowCase, which deletes its work items before
            // the case row.
            List<WorkflowCase> workflowCases = this.GetWorkflowCasesByTask(task.Id);

            foreach (WorkflowCase wfc in workflowCases)
            {
                DeleteWorkflowCase(wfc);
            }
        }

        private void DeleteAsynchronousWorkItems(Task task)
        {
            List<AsynchronousWorkItem> asynchronousWorkItems = GetAsynchronousWorkItemByTask(task.Id);

            foreach (AsynchronousWorkItem asynchronousWorkItem in asynchronousWorkItems)
            {
                DeleteAsynchronousWorkItem(asynchronousWorkItem);
            }
        }

        private void DeleteSubProcessMappings(Task task)
        {
            List<SubProcessMapping> subProcessMappings = GetSubProcessMappingByTask(task.Id);

            foreach (SubProcessMapping subProcessMapping in subProcessMappings)
            {
                DeleteSubProcessMapping(subProcessMapping);
            }
        }

        #endregion

        #region Case Access

        /// <summary>
        /// Create or Update casse access
        /// </summary>
        /// <param name="caseAccess"></param>
        public void CreateOrUpdateCaseAccess(CaseAccess caseAccess)
        {
            // Inserts the (idCaseAccess, idUser) pair only when GetCaseAccess finds none. An
            // existing row makes the call a no-op, since there is no other column to update.
            if (GetCaseAccess(caseAccess.IdCaseAccess, caseAccess.IdUser) == null)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    string sql = "INSERT INTO BACaseAccess (idCaseAccess, idUser) VALUES (@idCaseAccess, @idUser) ";

                    dataProvider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    dataProvider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);

                    try
                    {
                        // The catch filter matches a ProviderException whose message names the
                        // BACASEACCESS_PK constraint, ignoring case, so a pair inserted between
                        // the lookup and this INSERT is tolerated. Other errors propagate, and so
                        // does a null Message, where ?. gives null and null >= 0 is false.
                        dataProvider.ExecuteQuery(sql);
                    }
                    catch (ProviderException ex) when (ex.Message?.IndexOf("BACASEACCESS_PK", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Ignore duplicated conditions
                        // Log is done within provider.executeQuery method
                    }
                }
            }

        }

        /// <summary>
        /// Delete specific case access
        /// </summary>
        /// <param name="caseAccess"></param>
        public void DeleteCaseAccess(CaseAccess caseAccess)
        {
            // Checks for the row before deleting; DeleteCaseAccess(int, int) has already looked it
            // up, so that path queries twice.
            if (GetCaseAccess(caseAccess.IdCaseAccess, caseAccess.IdUser) != null)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    string sql = "DELETE BACaseAccess WHERE idCaseAccess = @idCaseAccess AND idUser = @idUser ";

                    dataProvider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    dataProvider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);

                    dataProvider.ExecuteQuery(sql);
                }
            }
        }

        public void DeleteCaseAccess(int idCaseAccess, int idUser)
        {
            // Looks the row up and passes it to the entity overload, which checks for it again
            // before deleting.
            CaseAccess caseAccess = GetCaseAccess(idCaseAccess, idUser);

            if (caseAccess != null)
            {
                DeleteCaseAccess(caseAccess);
            }
        }

        /// <summary>
        /// Get Case Access users for a specific case
        /// </summary>
        /// <param name="idCaseAccess"></param>
        /// <returns></returns>
        public List<CaseAccess> GetCaseAccess(int idCaseAccess)
        {
            return _persistenceManager.Query<CaseAccess>(string.Format("idCaseAccess = {0}", idCaseAccess));
        }

        /// <summary>
        /// Gest case access for the case id
        /// </summary>
        /// <param name="idCaseAccess"></param>
        /// <returns></returns>
        public CaseAccess GetCaseAccess(int idCaseAccess, int idUser)
        {
            // Loads the single row for the pair; null means the user has no entry for that
            // case-access id.
            return _persistenceManager.LoadFirst<CaseAccess>(string.Format("idCaseAccess = {0} AND idUser ={1}", idCaseAccess, idUser));
        }

        /// <summary>
        ///  Gets case access by case guid
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public CaseAccess GetCaseAccess(Guid guid, int idUser)
        {
            // The guid is quoted into a subquery that maps caseGuid to idCase in wfcase, so only
            // cases found in that table are matched.
            return _persistenceManager.LoadFirst<CaseAccess>(string.Format("idCaseAccess in (select idCase from wfcase where caseGuid='{0}') AND idUser ={1}", guid, idUser));
        }
        #endregion

        #region Case Access Open

        /// <summary>
        /// Create or Update Case Access
        /// </summary>
        /// <param name="caseAccess"></param>
        public void CreateOrUpdateCaseAccessOpen(CaseAccessOpen caseAccess)
        {
            // Follows the same check-then-insert flow as CreateOrUpdateCaseAccess, against
            // BACaseAccessOpen and its BACASEACCESSOPEN_PK constraint.
            if (GetCaseAccessOpen(caseAccess.IdCaseAccess, caseAccess.IdUser) == null)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    string sql = "INSERT INTO BACaseAccessOpen (idCaseAccess, idUser) VALUES (@idCaseAccess, @idUser) ";

                    dataProvider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    dataProvider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);

                    try
                    {
                        dataProvider.ExecuteQuery(sql);
                    }
                    catch (ProviderException ex) when (ex.Message?.IndexOf("BACASEACCESSOPEN_PK", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Ignore duplicated conditions
                        // Log is done within provider.executeQuery method
                    }
                }
            }

        }

        /// <summary>
        ///  Delete specific Case Access
        /// </summary>
        /// <param name="caseAccess"></param>
        public void DeleteCaseAccessOpen(CaseAccessOpen caseAccess)
        {
            // Checks for the row first; the (int, int) overload below looks it up once more before
            // calling this method.
            if (GetCaseAccessOpen(caseAccess.IdCaseAccess, caseAccess.IdUser) != null)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    string sql = "DELETE BACaseAccessOpen WHERE idCaseAccess = @idCaseAccess AND idUser = @idUser ";

                    dataProvider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    dataProvider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);

                    dataProvider.ExecuteQuery(sql);
                }
            }
        }

        public void DeleteCaseAccessOpen(int idCaseAccess, int idUser)
        {
            CaseAccessOpen caseAccess = GetCaseAccessOpen(idCaseAccess, idUser);

            if (caseAccess != null)
            {
                DeleteCaseAccessOpen(caseAccess);
            }
        }

        /// <summary>
        /// Gets Cases Access users for a specific case
        /// </summary>
        /// <param name="idCaseAccess"></param>
        /// <returns></returns>
        public List<CaseAccessOpen> GetCaseAccessOpen(int idCaseAccess)
        {
            return _persistenceManager.Query<CaseAccessOpen>(string.Format("idCaseAccess = {0}", idCaseAccess));
        }

        /// <summary>
        ///  Check if a case have the especified access
        /// </summary>
        /// <param name="idCaseAccess"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public CaseAccessOpen GetCaseAccessOpen(int idCaseAccess, int idUser)
        {
            return _persistenceManager.LoadFirst<CaseAccessOpen>(string.Format("idCaseAccess = {0} AND idUser ={1}", idCaseAccess, idUser));
        }

        /// <summary>
        /// Gets the identifier of to identify workitem in current institution
        /// </summary>
        /// <param name="idCase"></param>
        /// <returns>identifier of Case</returns>
        public int? GetIdCaseAccess(int idCase)
        {
            // Returns -1 when neither the WorkflowCase load nor the WorkflowCaseClosed load finds
            // idCase. Otherwise it returns the IdCaseAccess of the first one found, with the
            // WorkflowCase load tried first.
            int? idCaseAccess = -1;

            // Try wfCase (not closed)
            var wfCase = _persistenceManager.Load<WorkflowCase>(idCase, false);

            if (wfCase != null)
            {
                idCaseAccess = wfCase.IdCaseAccess;
            }
            else
            {
                // Try wfCaseClosed (closed)
                var wfCaseClosed = _persistenceManager.Load<WorkflowCaseClosed>(idCase, false);
                if (wfCaseClosed != null)
                {
                    idCaseAccess = wfCaseClosed.IdCaseAccess;
                }
            }

            return idCaseAccess;
        }

        public List<Category> GetAllCategories()
        {
            return _persistenceManager.Query<Category>(string.Empty);
        }
        #endregion

        #region General

        public long? GetIdCaseFromInstance(Guid guidEntity, long surrogateKeyValue)
        {
            long? result;

            result = null;

            // The mapping query lists (entSrc, attribSrc) pairs for the entity: the source tables
            // and attribute columns that relate to it through application, category, workflow
            // class and BAWFCLASS_ENTITY. Each pair is tried in turn, and the first one whose
            // table holds an open case for surrogateKeyValue supplies the result. Null means no
            // pair matched or the entity has no pairs.
            string query = @"SELECT ent.entSrc, att.attribSrc      FROM ENTITY ent INNER JOIN APPLICATION app         ON ent.idEnt = app.idEntityPV INNER JOIN CATEGORY cat            ON app.idApplication = cat.idApplication INNER JOIN WFCLASS wfc             ON cat.idCategory = wfc.idCategory INNER JOIN BAWFCLASS_ENTITY bawfce ON wfc.idWfClass = bawfce.idWfClass INNER JOIN ENTITY ent2             ON bawfce.idEnt = ent2.idEnt INNER JOIN ATTRIB att              ON ent.idEnt = att.idEnt      WHERE ent2.guidEnt = @guidEntity AND att.idEntRelated = ent2.idEnt   GROUP BY ent.entSrc, att.attribSrc";

            using (IDataProvider dataprovider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataprovider.AddParameter("@guidEntity", EDataType.Guid, 0, guidEntity);

                foreach (DataRow pv in dataprovider.RunQuery(query, "QUERYFORM").Tables[0].Rows)
                {
                    result = GetIdCaseFromInstance(pv["entSrc"].ToString(), pv["attribSrc"].ToString(), surrogateKeyValue);

                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        public List<long> GetListIdCaseFromInstance(Guid guidEntity, long surrogateKeyValue)
        {
            // Stays null when the entity has no mapping rows. Otherwise it becomes the list from
            // the first pair that finds cases, or an empty list when no pair finds any.
            List<long> result = null;

            // Uses the same mapping query as GetIdCaseFromInstance(Guid, long).
            string query = @"SELECT ent.entSrc, att.attribSrc      FROM ENTITY ent INNER JOIN APPLICATION app         ON ent.idEnt = app.idEntityPV INNER JOIN CATEGORY cat            ON app.idApplication = cat.idApplication INNER JOIN WFCLASS wfc             ON cat.idCategory = wfc.idCategory INNER JOIN BAWFCLASS_ENTITY bawfce ON wfc.idWfClass = bawfce.idWfClass INNER JOIN ENTITY ent2             ON bawfce.idEnt = ent2.idEnt INNER JOIN ATTRIB att              ON ent.idEnt = att.idEnt      WHERE ent2.guidEnt = @guidEntity AND att.idEntRelated = ent2.idEnt   GROUP BY ent.entSrc, att.attribSrc";

            using (IDataProvider dataprovider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataprovider.AddParameter("@guidEntity", EDataType.Guid, 0, guidEntity);

                foreach (DataRow pv in dataprovider.RunQuery(query, "QUERYFORM").Tables[0].Rows)
                {
                    // QueryPV never returns null, so the loop stops at the first pair that
                    // found cases. The result is null only when the mapping query returned no
                    // rows.
                    result = QueryPV(pv["entSrc"].ToString(), pv["attribSrc"].ToString(), surrogateKeyValue);

                    if (result.Count > 0)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        private long? GetIdCaseFromInstance(string PV, string columnName, long surrogateKey)
        {
            long? result;

            result = null;
            // Starts from null and lets QueryPV overwrite it only when a row is found, so no match
            // returns null.
            result = QueryPV(PV, columnName, surrogateKey, result);

            return result;
        }

        private static long? QueryPV(string PV, string columnName, long surrogateKey, long? result)
        {
            // Table and column names come from the mapping query and are formatted into the SQL
            // text, while the key and the CaseClosed = 0 condition are bound. Only the first row
            // is read, because the loop breaks after it; with no rows, the incoming result is
            // returned unchanged.
            using (IDataProvider dataprovider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataprovider.AddParameter("@surrogateKey", EDataType.BigInt, 0, surrogateKey);
                dataprovider.AddParameter("@open", EDataType.Int, 0, 0);

                string query = string.Format("SELECT WFCase.idCase FROM {0} INNER JOIN WFCase ON WFCase.idCase = {0}.idCase where WFCase.CaseClosed = @open AND  {1} = @surrogateKey", PV, columnName);

                foreach (DataRow idCase in dataprovider.RunQuery(query, "QUERYFORM").Tables[0].Rows)
                {
                    result = Convert.ToInt64(idCase["idCase"]);

                    break;
                }
            }

            return result;
        }

        private static List<long> QueryPV(string PV, string columnName, long surrogateKey)
        {
            // Runs the same query as the other overload but collects every matching idCase instead
            // of only the first.
            List<long> result = new List<long>();

            using (IDataProvider dataprovider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataprovider.AddParameter("@surrogateKey", EDataType.BigInt, 0, surrogateKey);
                dataprovider.AddParameter("@open", EDataType.Int, 0, 0);

                string query = string.Format("SELECT WFCase.idCase FROM {0} INNER JOIN WFCase ON WFCase.idCase = {0}.idCase where WFCase.CaseClosed = @open AND  {1} = @surrogateKey", PV, columnName);

                foreach (DataRow idCase in dataprovider.RunQuery(query, "QUERYFORM").Tables[0].Rows)
                {
                    result.Add(Convert.ToInt64(idCase["idCase"]));
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Read-only result row of GetStartFormsVsWorkflowClass. Its properties have private
        /// setters and are set only by the internal constructor, so code outside the assembly
        /// cannot create one.
        /// </summary>
        public class StartFormInfo
        {
            // properties---------------------------------------------------------------
            public int IdWfClass { get; private set; }
            public Guid GuidWfClass { get; private set; }
            /// <summary>
            /// Null when the task's idform column, returned as OfflineForm, is null.
            /// </summary>
            public Guid? GuidOfflineForm { get; private set; }
            /// <summary>
            /// Null when the task's idStartForm column is null.
            /// </summary>
            public Guid? GuidStartForm { get; private set; }

            // internal methods---------------------------------------------------------
            internal StartFormInfo(int idWfClass, Guid guidWfClass, Guid? guidOfflineForm, Guid? guidStartForm)
            {
                this.IdWfClass = idWfClass;
                this.GuidWfClass = guidWfClass;
                this.GuidOfflineForm = guidOfflineForm;
                this.GuidStartForm = guidStartForm;
            }
        }
    }
}
