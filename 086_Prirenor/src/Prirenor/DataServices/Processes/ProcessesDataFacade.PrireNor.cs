using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using PrireNor.BusinessEntities.Integration;
using PrireNor.BusinessEntities.Scopes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Processes.Performers;
using PrireNor.BusinessEntities.Rules;
using PrireNor.BusinessEntities.WorkPortal;

using Vision.Persistence;
using Vision.Persistence.Parameter;
using PrireNor.Commons;
using PrireNor.Commons.Collections;
using Vision.Defs;
using Vision.DA;
using Vision;
using Application = Prirenor.BusinessEntities.Processes.Application;
using CaseAccessOpen = Prirenor.BusinessEntities.Processes.CaseAccessOpen;
using WorkflowClassSummary = Prirenor.BusinessEntities.Processes.WorkflowClassSummary;
using WorkflowGuidDisplayNamePair = Prirenor.BusinessEntities.Processes.WorkflowGuidDisplayNamePair;
using WorkflowSummary = Prirenor.BusinessEntities.Processes.WorkflowSummary;
using Rule = PrireNor.BusinessEntities.Rules.Rule;
using InterfaceInstance = Prirenor.BusinessEntities.Integration.InterfaceInstance;
using InterfaceError = Prirenor.BusinessEntities.Integration.InterfaceError;
using AsynchronousWorkItemRetry = Prirenor.BusinessEntities.Processes.AsynchronousWorkItemRetry;
using WorkflowCaseClosed = Prirenor.BusinessEntities.Processes.WorkflowCaseClosed;

namespace PrireNor.DataServices.Processes
{
    /// <summary>
    /// Data access facade for process models, their elements and case data. Delete methods remove
    /// dependent rows first and then the element itself.
    /// </summary>
    public sealed class ProcessesDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Comparer used when ordering transition points by their Order value.
        /// </summary>
        private Comparison<TransitionPoint> transitionpointcomparer = TransitionPointComparer;
        internal ProcessesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext) { }

        #region Application

        /// <summary>
        /// Creates or updates an application.
        /// </summary>
        /// <param name="application">Application to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateApplication(Application application)
        {
            return _persistenceManager.CreateOrUpdate(application);
        }

        /// <summary>
        /// Deletes the application.
        /// </summary>
        /// <param name="application">Application to delete.</param>
        public void DeleteApplication(Application application)
        {
            _persistenceManager.Delete(application);
        }

        /// <summary>
        /// Gets a list of all instances of Application.
        /// </summary>
        /// <returns>List of instances.</returns>
        public List<Application> GetAllApplications()
        {
            return _persistenceManager.Query<Application>(string.Empty);
        }

        /// <summary>
        /// Gets the parent application of the specified workflow.
        /// </summary>
        /// <param name="idWorkflow">Workflow identifier.</param>
        /// <returns>An application.</returns>
        public Application GetApplicationByWorkflow(int idWorkflow)
        {
            Workflow workflow = _persistenceManager.Load<Workflow>(idWorkflow);
            return GetApplication(workflow);
        }

        public Application GetApplicationByWorkflow(Guid workflowGuid)
        {
            Workflow workflow = _persistenceManager.Load<Workflow>(workflowGuid);
            return GetApplication(workflow);
        }
        #endregion
        #region Category

        /// <summary>
        /// Creates or updates a category.
        /// </summary>
        /// <param name="category">Category to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateCategory(Category category)
        {
            return _persistenceManager.CreateOrUpdate(category);
        }

        /// <summary>
        /// Deletes the category.
        /// </summary>
        /// <param name="category">Category to delete.</param>
        public void DeleteCategory(Category category)
        {
            _persistenceManager.Delete(category);
        }

        public List<Category> GetCategoriesByApplication(int idApplication)
        {
            // Only root categories (no parent) of the application are returned, each with its full
            // subtree loaded.
            List<Category> categories =
                _persistenceManager.Query<Category>
                (string.Format("IdApplication = {0} AND IdParentCategory is NULL", idApplication));
           
            foreach (Category category in categories)
            {
                category.ChildCategories = GetSubCategories(category.Id, true);
            }
            return categories;
        }

        /// <summary>
        /// Gets the sub categories of the
        /// specified the category. <seealso cref="GetSubCategories(int,bool)" />
        /// </summary>
        /// <param name="idCategory">Category identifier.</param>
        /// <returns>Sub categories.</returns>
        public List<Category> GetSubCategories(int idCategory)
        {
            return GetSubCategories(idCategory, true);
        }

        /// <summary>
        /// Gets the sub categories of the
        /// specified the category.
        /// <para>
        /// If recursive is true, all child categories will be loaded.
        /// </para>
        /// </summary>
        /// <param name="idCategory">Category identifier.</param>
        /// <param name="recursive">Load recursive.</param>
        /// <returns>Sub categories.</returns>
        public List<Category> GetSubCategories(int idCategory, bool recursive)
        {
            List<Category> categories = _persistenceManager.Query<Category>
                                            (string.Format("IdParentCategory = {0}", idCategory));
            // Recursion issues one query per category, so depth and breadth both add queries. A
            // parent cycle in the data would never terminate.
            if (recursive)
            {
                foreach (Category category in categories)
                {
                    category.ChildCategories = GetSubCategories(category.Id, true);
                }
            }
            return categories;
        }

        #endregion

        #region CaseNote

        /// <summary>
        /// Gets the case note by name
        /// </summary>
        /// <param name="name">Name of the case note</param>
        /// <returns></returns>
        public List<CaseNote> GetCaseNoteByName(string name)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@CaseNoteName", EDataType.Char, 0, name));
            return _persistenceManager.Query<CaseNote>("CaseNoteName = @CaseNoteName", parameters);
        }

        /// <summary>
        /// Gets all the instances of CaseNote
        /// </summary>
        /// <returns></returns>
        public List<CaseNote> GetAllCaseNotes()
        {
            return _persistenceManager.Query<BusinessEntities.Processes.CaseNote>(string.Empty);
        }
        #endregion

        #region ExtendedAttributeValue

        /// <summary>
        /// Creates or updates a extendedAttribute.
        /// </summary>
        /// <param name="extendedAttribute">ExtendedAttribute to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateExtendedAttribute(ExtendedAttributeValue extendedAttribute)
        {
            return _persistenceManager.CreateOrUpdate(extendedAttribute);
        }

        /// <summary>
        /// Deletes the extendedAttribute.
        /// </summary>
        /// <param name="extendedAttribute">ExtendedAttribute to delete.</param>
        public void DeleteExtendedAttribute(ExtendedAttributeValue extendedAttribute)
        {
            _persistenceManager.Delete(extendedAttribute);
        }

        public ExtendedAttributeValue GetExtendedAttributeByElementGuid(Guid elementGuid)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@ElementId", EDataType.Guid, 0, elementGuid));

            return _persistenceManager.LoadFirst<ExtendedAttributeValue>("ElementId = @ElementId", parameters);
        }

        public List<ExtendedAttributeValue> GetExtendedAttributesByWorkflow(int idWorkflow)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdWorkflow", EDataType.Int, 0, idWorkflow));
            return _persistenceManager.Query<ExtendedAttributeValue>("IdWorkflow = @IdWorkflow", parameters);
        }

        public List<ExtendedAttributeValue> GetExtendedAttributesByWorkflow(Guid guidWorkflow)
        {
            Workflow workflow = GetObjectByGuid<Workflow>(guidWorkflow);
            if (workflow != null)
            {
                return GetExtendedAttributesByWorkflow(workflow.Id);
            }
            // An unknown workflow guid throws rather than returning an empty list.
            throw new ApplicationException(string.Format("Workflow not found (Guid = '{0}')", guidWorkflow.ToString()));
        }
        #endregion

        #region Lane

        /// <summary>
        /// Creates or updates a lane.
        /// </summary>
        /// <param name="lane">Lane to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateLane(Lane lane)
        {
            return _persistenceManager.CreateOrUpdate(lane);
        }

        /// <summary>
        /// Creates or udpates a lane position. If lane position
        /// includes lane, the lane will be also saved.
        /// </summary>
        /// <param name="lanePosition">LanePosition to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateLanePosition(LanePosition lanePosition)
        {
            //Create or update the lane
            if (lanePosition.Lane != null)
                lanePosition.IdLane = CreateOrUpdateLane(lanePosition.Lane);

            return _persistenceManager.CreateOrUpdate(lanePosition);
        }

        /// <summary>
        /// Deletes the lane and associated multidata.
        /// </summary>
        /// <param name="lane">Lane to delete.</param>
        public void DeleteLane(Lane lane)
        {
            // The literal passed to DeleteMDData chooses which multidata set is cleared. Each
            // element type uses its own value: 53 lanes, 6 milestones, 8 tasks, 10 transitions.
            DataContext.Globalization.DeleteMDData(53, lane.Id);
            _persistenceManager.Delete(lane);
        }

        /// <summary>
        /// Deletes the lane position.
        /// </summary>
        /// <param name="lanePosition">LanePosition to delete.</param>
        public void DeleteLanePosition(LanePosition lanePosition)
        {
            _persistenceManager.Delete(lanePosition);
        }

        /// <summary>
        /// Gets the positions in which a lane appears.
        /// <para />
        /// </summary>
        /// <param name="idLane">Lane identifier.</param>
        /// <returns>Lane positions.</returns>
        public List<LanePosition> GetLanePositionsByLane(int idLane)
        {
            return _persistenceManager.Query<LanePosition>(string.Format("IdLane = {0}", idLane));
        }

        /// <summary>
        /// Gets the lane positions in a workflow. This method also retrieves
        /// the lanes in the workflow.
        /// </summary>
        /// <param name="idWorkflow">Workflow identifier.</param>
        /// <returns>Lane positions.</returns>
        public List<LanePosition> GetLanePositionsByWorkflow(int idWorkflow)
        {
            Workflow workflow = _persistenceManager.Load<Workflow>(idWorkflow);

            return GetLanePositionsByWorkflow(workflow);
        }

        /// <summary>
        /// Gets the lane positions in a workflow. This method also retrieves
        /// the lanes in the workflow.
        /// </summary>
        /// <param name="workflow">Workflow to retrieve the lanes positions from it.</param>
        /// <returns>Lane positions.</returns>
        public List<LanePosition> GetLanePositionsByWorkflow(Workflow workflow)
        {
            // An empty or null ModelerVersion picks the legacy coordinate system. Setting any
            // version string on an old workflow flips its lane order.
            bool useVisioCoordinates = string.IsNullOrEmpty(workflow.ModelerVersion);

            List<LanePosition> lanePositions =
                _persistenceManager.Query<LanePosition>(string.Format("IdWorkflow = {0}", workflow.Id));

            lanePositions.Sort(delegate(LanePosition laneA, LanePosition laneB)
            {
                if (useVisioCoordinates)
                {
                    // Legacy models with no ModelerVersion store Y growing upward, so lanes sort
                    // by descending Y; newer models sort by ascending Y. Both orders put the top
                    // lane first on screen.
                    if (laneA.Y < laneB.Y)
                        return 1;
                    if (laneA.Y > laneB.Y)
                        return -1;
                }
                else
                {
                    if (laneA.Y < laneB.Y)
                        return -1;
                    if (laneA.Y > laneB.Y)
                        return 1;
                }
                return 0;
            });

            foreach (LanePosition lanePosition in lanePositions)
            {
                // Each position's Lane is loaded here. LoadWorkflow then loads it a second time.
                lanePosition.Lane = _persistenceManager.Load<Lane>(lanePosition.IdLane);
            }

            return lanePositions;
        }
        #endregion

        #region Milestone

        /// <summary>
        /// Creates or updates a milestone.
        /// </summary>
        /// <param name="milestone">Milestone to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateMilestone(Milestone milestone)
        {
            return _persistenceManager.CreateOrUpdate(milestone);
        }

        /// <summary>
        /// Deletes the milestone.
        /// </summary>
        /// <param name="milestone">Milestone to delete.</param>
        public void DeleteMilestone(Milestone milestone)
        {
            DataContext.Globalization.DeleteMDData(6, milestone.Id);
            _persistenceManager.Delete(milestone);
        }

        public List<Milestone> GetMilestonesByWorkflow(int idWorkflow)
        {
            List<Milestone> milestones = _persistenceManager.Query<Milestone>(string.Format("IdWorkflow = {0}", idWorkflow));
            milestones.Sort(
                delegate(Milestone milestoneA, Milestone milestoneB)
                {
                    if (milestoneA.X < milestoneB.X)
                        return -1;
                    if (milestoneA.X > milestoneB.X)
                        return 1;
                    return 0;
                });
            return milestones;
        }
        #endregion

        #region PresentationAction

        /// <summary>
        /// Creates or updates a presentationAction.
        /// </summary>
        /// <param name="presentationAction">PresentationAction to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdatePresentationAction(PresentationAction presentationAction)
        {
            return _persistenceManager.CreateOrUpdate(presentationAction);
        }

        /// <summary>
        /// Deletes the presentationAction.
        /// </summary>
        /// <param name="presentationAction">PresentationAction to delete.</param>
        public void DeletePresentationAction(PresentationAction presentationAction)
        {
            _persistenceManager.Delete(presentationAction);
        }

        public PresentationAction GetPresentationActionByElementGuid(Guid elementGuid)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@ElementId", EDataType.Guid, 0, elementGuid));

            return _persistenceManager.LoadFirst<PresentationAction>("ElementId = @ElementId", parameters);
        }

        public List<PresentationAction> GetPresentationActionsByWorkflow(int idWorkflow)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdWorkflow", EDataType.Int, 0, idWorkflow));
            return _persistenceManager.Query<PresentationAction>("IdWorkflow = @IdWorkflow", parameters);
        }

        public List<PresentationAction> GetPresentationActionsByWorkflow(Guid guidWorkflow)
        {
            Workflow workflow = GetObjectByGuid<Workflow>(guidWorkflow);
            if (workflow != null)
            {
                return GetPresentationActionsByWorkflow(workflow.Id);
            }
            throw new ApplicationException(string.Format("Workflow not found (Guid = '{0}')", guidWorkflow.ToString()));
        }
        #endregion

        #region Task

        /// <summary>
        /// Loads the specified Task
        /// </summary>
        /// <param name="idTask">The Task identifier</param>
        /// <returns>Returns a Task</returns>
        public Task LoadTask(int idTask)
        {
            Task task = _persistenceManager.Load<Task>(idTask);

            if (task == null)
            {
                // Unlike GetTask, this throws when no task has the id.
                throw new Exception(string.Format("Task identifier [{0}] not found.", idTask));
            }

            return task;
        }

        /// <summary>
        /// Creates or updates a task.
        /// </summary>
        /// <param name="task">Task to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateTask(Task task)
        {
            return _persistenceManager.CreateOrUpdate(task);
        }

        /// <summary>
        /// Deletes the task.
        /// </summary>
        /// <param name="task">Task to delete.</param>
        private void DeleteTask(Task task, IPublicationServices publicationServices)
        {
            //Delete related transition conditions
            DeleteTransitionConditionsByTask(task.Id, publicationServices);

            //Delete interfaces
            List<InterfaceInstance> interfaces = DataContext.Integration.GetInterfaceInstancesByTask(task.Id);
            foreach (InterfaceInstance interfaceInstance in interfaces)
            {
                DataContext.Integration.DeleteInterfaceRelated(interfaceInstance);
                // Task events tied to an interface instance are removed by query before the
                // instance itself is deleted.
                _persistenceManager.Delete<TaskEvent>(string.Format("IdInterfaceInstance = {0}", interfaceInstance.Id));
                _persistenceManager.Delete(interfaceInstance);
            }

            //Update the idTaskTo and idTaskFrom columns on WORKFLOWACTION table
            UpdateTaskTransitions(task.Id, publicationServices);

            //Update the idTaskToSync columns on TASK table
            UpdateTasksToSync(task.Id);

            //Delete the CurrentAssignee table
            DeleteCurrentAsignees(task);

            //Delete the WorkItem table
            DeleteWorkItems(task);

            //Delete the FolderCase and WorkflowCase table
            List<WorkflowCase> workflowCases = GetWorkflowCasesByTask(task.Id);
            // FolderCase rows pointing at the child cases of this task are removed before
            // DeleteWorkflowCases deletes those cases.
            foreach (WorkflowCase workflowCase in workflowCases)
            {
                _persistenceManager.Delete<FolderCase>(string.Format("IdCase = {0}", workflowCase.Id));

            }
            DeleteWorkflowCases(task);

            //Delete the AsynchronousWorkItemRetry and AsynchronousWorkItem table
            List<AsynchronousWorkItem> asynchronousWorkItems = GetAsynchronousWorkItemByTask(task.Id);
            // Retry rows are deleted before their parent asynchronous work items.
            foreach (AsynchronousWorkItem asynchronousWorkItem in asynchronousWorkItems)
            {
                _persistenceManager.Delete<AsynchronousWorkItemRetry>(
                    string.Format("IdAsynchWorkItem = {0}", asynchronousWorkItem.Id));
            }
            DeleteAsynchronousWorkItems(task);

            //Delete from QA table related with tasks
            DataContext.Testing.DeletePaths(task);
            DataContext.Testing.DeleteCaseTasks(task);
            DataContext.Testing.DeleteAssertionDetails(task);

            //Delete from subprocess mappings
            DeleteSubProcessMappings(task);

            //Delete the Performers
            List<AssignationRule> assignationRuleLst = GetAssignationRulesByTask(task.Id);
            foreach (AssignationRule i in assignationRuleLst)
            {
                publicationServices.DeleteObject("ASSIGNATIONRULE", i.Id);
            }

            //Delete the Task Events
            List<TaskEvent> taskEvents = GetTaskEvents(task.Id);
            foreach (TaskEvent taskEvent in taskEvents)
            {
                DeleteTaskEvent(taskEvent, publicationServices);
            }

            //Delete from multidata
            DataContext.Globalization.DeleteMDData(8, task.Id);

            //Delete BATaskForm relation
            task.IdForm = null;
            DataContext.Processes._persistenceManager.Update(task);


            //Delete scope
            if (task.IdScopeDefinition != null)
            {
                ScopeDefinition scopeDefinition =
                    _persistenceManager.Load<ScopeDefinition>(task.IdScopeDefinition.Value);
                DataContext.Forms.DeleteForms(scopeDefinition);
            }

            //Finally delete the task
            publicationServices.DeleteObject("TASK", task.Id);

            //Relate the tasks that use this task
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdTaskMessage", EDataType.Int, 0, task.Id));
            List<Task> tasks = _persistenceManager.Query<Task>(string.Format("IdTaskMessage = @IdTaskMessage"), parameters);
            if (tasks != null)
            {
                foreach (Task t in tasks)
                {
                    t.IdTaskMessage = null;
                    _persistenceManager.CreateOrUpdate(t);
                }
            }
        }

        /// <summary>
        /// Gets the task specified by the given identifier.
        /// </summary>
        /// <param name="idTask">Task identifier.</param>
        /// <returns>The task.</returns>
        public Task GetTask(int idTask)
        {
            // workflow, lane, multiinstance property, groups by attribute and scope
            // will be retrieved by the get by id method
            return _persistenceManager.Load<Task>(idTask,false);
        }

        /// <summary>
        /// Gets all tasks.
        /// </summary>
        /// <returns>Tasks.</returns>
        public List<Task> GetAllTasks()
        {
            List<Task> tasks = _persistenceManager.Query<Task>(string.Empty);
            foreach (Task task in tasks)
            {
                // The chain assumes every task has a workflow, class, category and application. A
                // missing link throws a null reference.
                task.Workflow = _persistenceManager.Load<Workflow>(task.IdWorkflow);
                task.Workflow.WorkflowClass = _persistenceManager.Load<WorkflowClass>(task.Workflow.IdWorkflowClass);
                task.Workflow.WorkflowClass.Category =
                    _persistenceManager.Load<Category>(task.Workflow.WorkflowClass.IdCategory);
                task.Workflow.WorkflowClass.Category.Application =
                    _persistenceManager.Load<Application>(
                        task.Workflow.WorkflowClass.Category.IdApplication);
            }
            return tasks;
        }

        /// <summary>
        /// Gets the tasks in the workflow.
        /// </summary>
        /// <param name="idWorkflow">Workflow identifier.</param>
        /// <returns>Tasks.</returns>
        public List<Task> GetTasksByWorkflow(int idWorkflow)
        {
            return _persistenceManager.Query<Task>(string.Format("IdWorkflow = {0}", idWorkflow));
        }

        /// <summary>
        /// Gets the visible tasks in the workflow.  Includes asynchronous tasks if the type is END
        /// </summary>
        /// <param name="idWorkflow">Workflow identifier.</param>
        /// <returns>Visible tasks.</returns>
        public List<Task> GetVisibleTasksByWorkflow(int idWorkflow)
        {
            // End tasks count as visible only when they are asynchronous.
            return _persistenceManager.Query<Task>(
                string.Format("IdWorkflow = {0} AND (TaskType IN ({1},{2},{3},{4},{5},{6}) OR (TaskType = {7} AND IsAsynchronousTask = 1)) ",
                idWorkflow,
                (int)TaskType.UserInteraction,
                (int)TaskType.BusinessRule,
                (int)TaskType.UserFormExecution,
                (int)TaskType.WebService,
                (int)TaskType.BusinessRuleEntity,
                (int)TaskType.StartProcess,
                (int)TaskType.Terminate
                ));
        }

        /// <summary>
        /// Gets the visible tasks in the workflow.
        /// </summary>
        /// <param name="idWorkflow">Workflow identifier.</param>
        /// <returns>Visible tasks.</returns>
        public List<Task> GetVisibleTasksByWorkflow(int idWorkflow, bool bIncludeAsynchronousTask)
        {
            string stQuery = String.Format("IdWorkflow = {0} AND (TaskType IN ({1},{2},{3},{4},{5},{6}) ",
                idWorkflow,
                (int)TaskType.UserInteraction,
                (int)TaskType.BusinessRule,
                (int)TaskType.UserFormExecution,
                (int)TaskType.WebService,
                (int)TaskType.BusinessRuleEntity,
                (int)TaskType.StartProcess
                );
            // Without the flag the query keeps only the six visible types. The closing parenthesis
            // is appended last so the optional OR clause sits inside the group.
            if (bIncludeAsynchronousTask)
                stQuery += string.Format("OR (TaskType = {0} AND IsAsynchronousTask = 1) ", (int)TaskType.Terminate);
            stQuery += ") ";

            return _persistenceManager.Query<Task>(stQuery);
        }

        /// <summary>
        /// Gets the tasks associated to a task
        /// </summary>
        /// <param name="idTask">Task identifier.</param>
        /// <returns>Related tasks</returns>
        public List<Task> GetTasksByTask(int idTask)
        {
            string stQuery = String.Format("IdTaskToSynchronize = {0} OR IdCompensationTargetTask = {0} OR IdTaskLinkTo = {0} OR IdTaskLinkFrom = {0}", idTask);
            return _persistenceManager.Query<Task>(stQuery);
        }

        public Task GetFormTask(Guid idForm)
        {
            // An empty Guid returns null without querying. GetTasksByForm has no such check.
            if (!idForm.Equals(Guid.Empty))
            {
                List<VisionParameter> parameters = new List<VisionParameter>();
                parameters.Add(new VisionParameter("@idForm", EDataType.Guid, 0, idForm));
                List<Task> tasks = _persistenceManager.Query<Task>("idForm = @idForm", parameters);
                if (tasks.Count > 0)
                {
                    return tasks[0];
                }
            }
            return null;
        }


        public Task GetTasksByForm(Guid idForm)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idForm", EDataType.Guid, 0, idForm));
            return _persistenceManager.LoadFirst<Task>("idForm = @idForm", parameters);
        }

        /// <summary>
        /// Updates the id sync task in the tasks
        /// </summary>
        /// <param name="idTask"></param>
        private void UpdateTasksToSync(int idTask)
        {
            List<Task> taskToSync = _persistenceManager.Query<Task>(string.Format("IdTaskToSynchronize = {0}", idTask));
            foreach (Task task in taskToSync)
            {
                task.IdTaskToSynchronize = null;
                this.CreateOrUpdateTask(task);
            }
        }
        #endregion

        #region BAActivityValidation

        /// <summary>
        /// Creates or updates a baActivityValidation.
        /// </summary>
        /// <param name="baActivityValidation">BAActivityValidation to create or update.</param>
        /// <returns>Object created or updated.</returns>
        public object CreateOrUpdateBAActivityValidation(BAActivityValidation baActivityValidation)
        {
            return _persistenceManager.CreateOrUpdateEntity(baActivityValidation);
        }
        public void DeleteBAActivityValidationByTask(int idTask)
        {
            _persistenceManager.Delete<BAActivityValidation>(string.Format("idTask = {0}", idTask));
        }

        public void DeleteBAActivityValidationByForm(int idBAForm)
        {
            _persistenceManager.Delete<BAActivityValidation>(string.Format("idBAForm = {0}", idBAForm));
        }

        public void DeleteBAActivityValidationByForm(Guid guidForm)
        {
            List<VisionParameter> visionParameterList = new List<VisionParameter>();
            visionParameterList.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, guidForm));
            _persistenceManager.Delete<BAActivityValidation>("GuidForm = @guidForm", visionParameterList);
        }

        public List<BAActivityValidation> GetBAActivityValidationByForm(int idBAForm)
        {
            List<BAActivityValidation> BAActivityValidationList = _persistenceManager.Query<BAActivityValidation>("idBAForm = " + idBAForm);
            return BAActivityValidationList;
        }

        public List<BAActivityValidation> GetBAActivityValidationByForm(string guidBAForm)
        {
            List<VisionParameter> visionParameterList = new List<VisionParameter>();
            visionParameterList.Add(new VisionParameter("@guidBAForm", EDataType.Char, 0, guidBAForm));
            List<BAActivityValidation> BAActivityValidationList = _persistenceManager.Query<BAActivityValidation>("GuidForm = @guidBAForm", visionParameterList);
            return BAActivityValidationList;
        }

        public List<BAActivityValidation> GetBAActivityValidationByTask(int idTask)
        {
            List<BAActivityValidation> BAActivityValidationList = _persistenceManager.Query<BAActivityValidation>("idTask = " + idTask);
            return BAActivityValidationList;
        }
        #endregion

        #region BAActivityAction

        /// <summary>
        /// Creates or updates a baActivityAction.
        /// </summary>
        /// <param name="baActivityAction">BAActivityAction to create or update.</param>
        /// <returns>ID.</returns>
        public int CreateOrUpdateBAActivityAction(BAActivityAction baActivityAction)
        {
            return _persistenceManager.CreateOrUpdate(baActivityAction);
        }

        public void DeleteBAActivityActionByForm(int idBAForm)
        {
            _persistenceManager.Delete<BAActivityAction>(string.Format("idBAForm = {0}", idBAForm));
        }

        public List<BAActivityAction> GetBAActivityActionsByForm(int idBAForm)
        {
            return _persistenceManager.Query<BAActivityAction>("idBAForm = " + idBAForm);
        }

        public List<BAActivityAction> GetBAActivityActionsByForm(string guidBAForm)
        {
            List<VisionParameter> visionParameterList = new List<VisionParameter>();
            visionParameterList.Add(new VisionParameter("@guidBAForm", EDataType.Char, 0, guidBAForm));
            List<BAActivityAction> BAActivityActionList = _persistenceManager.Query<BAActivityAction>("GuidForm = @guidBAForm", visionParameterList);
            return BAActivityActionList;
        }

        public List<BAActivityAction> GetBAActivityActionsByTask(int idTask)
        {
            return _persistenceManager.Query<BAActivityAction>("idTask = " + idTask);
        }
        #endregion

        #region TaskEvent

        /// <summary>
        /// Creates or updates a task event.
        /// </summary>
        /// <param name="taskEvent">Reference to the task event to create or update.</param>
        /// <returns>The identifier.</returns>
        public int CreateOrUpdateTaskEvent(TaskEvent taskEvent)
        {
            return _persistenceManager.CreateOrUpdate(taskEvent);
        }

        /// <summary>
        /// Deletes the task event.
        /// </summary>
        /// <param name="taskEvent">Reference to the task event to delete.</param>
        public void DeleteTaskEvent(TaskEvent taskEvent, IPublicationServices publicationServices)
        {
            DeleteTaskEvent(taskEvent, publicationServices, true);
        }

        /// <summary>
        /// Deletes the task event.
        /// </summary>
        /// <param name="taskEvent">Reference to the task event to delete.</param>
        public void DeleteTaskEvent(TaskEvent taskEvent, IPublicationServices publicationServices, bool throwException)
        {
            // An event with Id 0 or below was never stored, so nothing is published for deletion.
            if (taskEvent.Id > 0)
            {
                publicationServices.DeleteObject("TASKEVENT", taskEvent.Id, throwException);
            }
        }

        /// <summary>
        /// Gets the task events.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns>Returns the task events if exists.</returns>
        public List<TaskEvent> GetTaskEvents(int taskId)
        {
            // Only enabled events are returned. DeleteTask therefore leaves disabled events of the
            // task untouched.
            return _persistenceManager.Query<TaskEvent>(string.Format("IdTask = {0} AND Enabled = 1", taskId));
        }

        /// <summary>
        /// Gets the Task events by task event type.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="taskEventType">Type of the task event.</param>
        /// <returns>Returns the task events that meet the filter condition.</returns>
        public List<TaskEvent> GetTaskEvents(int taskId, TaskEventType taskEventType)
        {
            return _persistenceManager.Query<TaskEvent>
                (string.Format("IdTask = {0} AND TaskEventType = {1} AND Enabled = 1", taskId, (int)taskEventType));
        }

        /// <summary>
        /// The query string is passed straight to the persistence manager, so callers must build a
        /// valid filter.
        /// </summary>
        public List<TaskEvent> GetTaskEvents(string query)
        {
            return _persistenceManager.Query<TaskEvent>(query);
        }

        #endregion

        #region Transition

        /// <summary>
        /// Creates or updates a transition.
        /// </summary>
        /// <param name="transition">Transition to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateTransition(Transition transition, IPublicationServices publicationServices)
        {
            int result = _persistenceManager.CreateOrUpdate(transition);

            // Save the transition points
            if (transition.Points != null)
            {
                List<TransitionPoint> dbTransitionPoints = GetTransitionPoints(transition.Id);
                // Points are matched to stored rows by position, not by identity. When the new
                // list is shorter, the extra stored rows are deleted from the tail, so indexes
                // 0..n-1 stay aligned. For example, 5 stored points and 3 new ones delete stored
                // indexes 4 and 3.
                if (dbTransitionPoints.Count > transition.Points.Count)
                {
                    // There is less points than the ones in DB, 
                    for (int i = dbTransitionPoints.Count - 1; i >= transition.Points.Count; i--)
                    {
                        _persistenceManager.Delete<TransitionPoint>(dbTransitionPoints[i].Id);
                        dbTransitionPoints.RemoveAt(i);
                    }
                }

                int order = 0;
                foreach (TransitionPoint transitionPoint in transition.Points)
                {
                    // A new point at position i reuses the Id, Guid and DeploymentState of the
                    // stored point at position i, so it updates that row instead of inserting one.
                    // Points past the stored count are inserted as new rows.
                    if (dbTransitionPoints.Count > order)
                    {
                        TransitionPoint dbTransitionPoint = dbTransitionPoints[order];
                        transitionPoint.Id = dbTransitionPoint.Id;
                        transitionPoint.Guid = dbTransitionPoint.Guid;
                        transitionPoint.DeploymentState = dbTransitionPoint.DeploymentState;
                    }

                    transitionPoint.IdTransition = result;
                    // Order is rewritten as 0,1,2,... on every save. GetTransitionPoints sorts by
                    // this value to rebuild the same sequence.
                    transitionPoint.Order = order;
                    _persistenceManager.CreateOrUpdate(transitionPoint);
                    order++;
                }
            }

            //Save the transition condition, also check them
            if (transition.TransitionConditions != null)
            {
                //First, we delete the removed transition conditions
                List<TransitionCondition> unmodifiedTransitionConditions =
                    GetTransitionConditionsByTransition(transition.Id);
                foreach (TransitionCondition transitionCondition in unmodifiedTransitionConditions)
                {
                    // The loop variable is copied into a local so the lambda captures a stable
                    // value for each iteration.
                    TransitionCondition transitionCondition1 = transitionCondition;
                    if (transition.TransitionConditions.Find(tc => tc.Id == transitionCondition1.Id) == null)
                        DeleteTransitionCondition(transitionCondition, publicationServices);
                }
                // Conditions are only saved when the source task declares transition conditions.
                // Otherwise every already-stored incoming condition (Id > 0) is deleted, and
                // unsaved ones are dropped.
                if (transition.TaskFrom != null && transition.TaskFrom.HasTransitionConditions)
                {
                    //Then create or update cases
                    foreach (TransitionCondition transitionCondition in transition.TransitionConditions)
                    {
                        // Each condition is bound to the source task and to this transition before
                        // it is saved, whatever ids it arrived with.
                        transitionCondition.IdTask = transition.TaskFrom.Id;
                        transitionCondition.IdTransition = transition.Id;
                        _persistenceManager.CreateOrUpdate(transitionCondition);
                    }
                }
                else
                {
                    // Delete invalid transition conditions
                    foreach (TransitionCondition transitionCondition in transition.TransitionConditions)
                    {
                        if (transitionCondition.Id > 0)
                            _persistenceManager.Delete<TransitionCondition>(transitionCondition.Id);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the transition.
        /// </summary>
        /// <param name="transition">Transition to delete.</param>
        public void DeleteTransition(Transition transition, IPublicationServices publicationServices)
        {
            // Delete transition points
            List<TransitionPoint> transitionPoints = GetTransitionPoints(transition.Id);
            foreach (TransitionPoint transitionPoint in transitionPoints)
            {
                _persistenceManager.Delete<TransitionPoint>(transitionPoint.Id);
            }

            List<TransitionCondition> transitionConditions =
                GetTransitionConditionsByTransition(transition.Id);
            foreach (TransitionCondition transitionCondition in transitionConditions)
            {
                DeleteTransitionCondition(transitionCondition, publicationServices);
            }

            DataContext.Globalization.DeleteMDData(10, transition.Id);

            //Delete the errors related to interfaces
            List<InterfaceError> interfaceErrors =
                _persistenceManager.Query<InterfaceError>(string.Format("IdTransition = {0}", transition.Id));
            foreach (InterfaceError interfaceError in interfaceErrors)
            {
                publicationServices.DeleteObject("BAINTERFACEERROR", interfaceError.Id);
            }

            //Delete the links in InterfaceInstance related to interfaces
            List<InterfaceInstance> interfaceInstances =
                _persistenceManager.Query<InterfaceInstance>(string.Format("IdTransition = {0}", transition.Id));
            foreach (InterfaceInstance interfaceInstance in interfaceInstances)
            {
                interfaceInstance.IdTransition = null;
                interfaceInstance.BAAction = 1;
                _persistenceManager.CreateOrUpdate(interfaceInstance);
            }
            publicationServices.DeleteObject("TRANSITION", transition.Id);

            // Relate the tasks that use this transition
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@IdTransitionMessage", EDataType.Int, 0, transition.Id));
            List<Task> tasks = _persistenceManager.Query<Task>(string.Format("IdTransitionMessage = @IdTransitionMessage"), parameters);
            if (tasks != null)
            {
                foreach (Task t in tasks)
                {
                    t.IdTransitionMessage = null;
                    _persistenceManager.CreateOrUpdate(t);
                }
            }


            
        }

        /// <summary>
        /// Gets the transition points.
        /// </summary>
        /// <param name="idTransition">The id transition.</param>
        /// <returns></returns>
        public List<TransitionPoint> GetTransitionPoints(int idTransition)
        {
            List<TransitionPoint> transitionPoints = _persistenceManager.Query<TransitionPoint>(string.Format("IdTransition = {0}", idTransition));
            transitionPoints.Sort(transitionpointcomparer);
            return transitionPoints;
        }

        private static int TransitionPointComparer(TransitionPoint x, TransitionPoint y)
        {
            if (x.Order < y.Order)
                return -1;
            if (x.Order > y.Order)
                return 1;
            return 0;
        }

        /// <summary>
        /// Gets the transactions in a workflow.
        /// </summary>
        /// <param name="idWorkflow">Workflow identifier.</param>
        /// <returns>Transitions.</returns>
        public List<Transition> GetTransitionsByWorkflow(int idWorkflow)
        {
            List<Transition> transitions =
                _persistenceManager.Query<Transition>(string.Format("IdWorkflow = {0}", idWorkflow));
            List<TransitionCondition> transitionConditions = new List<TransitionCondition>();

            //Transitions need other objects to be loaded, so we only load these objects
            //only if transitions exits.
            if (transitions.Count > 0)
            {
                // One query loads every condition in the workflow. The nested loop then assigns
                // each condition to its transition by IdTransition, which costs transitions ×
                // conditions comparisons.
                transitionConditions =
                    _persistenceManager.Query<TransitionCondition>(
                        string.Format("Transition.IdWorkflow = {0}", idWorkflow));
            }

            foreach (Transition transition in transitions)
            {
                transition.TransitionConditions = new List<TransitionCondition>();
                foreach (TransitionCondition transitionCondition in transitionConditions)
                {
                    if (transitionCondition.IdTransition == transition.Id)
                    {
                        // Points are only loaded here for transitions that have at least one
                        // condition, and they are reloaded once per matching condition.
                        // LoadWorkflow loads points again for every transition.
                        transition.Points = GetTransitionPoints(transition.Id);
                        transition.TransitionConditions.Add(transitionCondition);
                    }
                }
            }

            return transitions;
        }

        /// <summary>
        /// Gets the transactions related to task.
        /// </summary>
        /// <param name="idTask">Task identifier.</param>
        /// <returns>Transitions.</returns>
        public List<Transition> GetTransitionsByTask(int idTask)
        {
            string stQuery = string.Format("IdTaskFrom = {0} OR IdTaskTo = {0}", idTask);    
            return _persistenceManager.Query<Transition>(stQuery);
        }


        /// <summary>
        /// Updates the transitions that contains the task to be deleted
        /// </summary>
        /// <param name="idTask">Id task to delete</param>
        private void UpdateTaskTransitions(int idTask, IPublicationServices publicationServices)
        {
            // First we get all the transitions that relate with the task.
            List<Transition> transitions = GetTransitionsByTask(idTask);
            foreach (Transition transition in transitions)
            {
                //If the transition comes from the task to delete it will be updated by setting
                //the "IdTaskFrom" and "StartPort" to null.
                if (transition.IdTaskFrom != null && transition.IdTaskFrom == idTask)
                {
                    transition.IdTaskFrom = null;
                    transition.StartPort = null;
                }
                //If the transition arrives to the task to delete it will be updated by setting
                //the "IdTaskTo" and "EndPort" to null.
                if (transition.IdTaskTo != null && transition.IdTaskTo == idTask)
                {
                    transition.IdTaskTo = null;
                    transition.EndPort = null;
                }
                //Finally updated the transition for the current transition
                CreateOrUpdateTransition(transition, publicationServices);
            }
        }

        /// <summary>
        /// Gets the specified transition with the identified received.
        /// </summary>
        /// <param name="idTransition">New transition identifier</param>
        /// <returns>Transition.</returns>
        public Transition GetTransition(Guid idTransition)
        {
            Transition transition = _persistenceManager.Load<Transition>(idTransition);

            return transition;
        }

        /// <summary>
        /// Gets the specified transition with the old identified received.
        /// </summary>
        /// <param name="idOldTransition">New transition identifier</param>
        /// <returns>Transition.</returns>
        public Transition GetTransition(int idOldTransition)
        {
            return _persistenceManager.Load<Transition>(idOldTransition);
        }
        #endregion

        #region TransitionCondition

        /// <summary>
        /// Creates or updates a transition condition.
        /// </summary>
        /// <param name="transitionCondition">Transition condition to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateTransitionCondition(TransitionCondition transitionCondition)
        {
            return _persistenceManager.CreateOrUpdate(transitionCondition);
        }

        /// <summary>
        /// Gets the transitions conditions by transition.
        /// </summary>
        /// <param name="idTransition">Transition identifier.</param>
        /// <returns>Transition conditions.</returns>
        public List<TransitionCondition> GetTransitionConditionsByTransition(int idTransition)
        {
            return _persistenceManager.Query<TransitionCondition>(string.Format("IdTransition = {0}", idTransition));
        }

        /// <summary>
        /// Delete transition conditions by task.
        /// </summary>
        /// <param name="idTask">Task identifier.</param>
        /// <returns>Transition conditions.</returns>
        private void DeleteTransitionConditionsByTask(int idTask, IPublicationServices publicationServices)
        {
            List<TransitionCondition> transitionConditions =
                _persistenceManager.Query<TransitionCondition>(string.Format("IdTask = {0}", idTask));
            foreach (TransitionCondition transitionCondition in transitionConditions)
            {
                DeleteTransitionCondition(transitionCondition, publicationServices);
            }
        }

        /// <summary>
        /// Deletes the transition condition.
        /// </summary>
        /// <param name="transitionCondition">Transition condition to delete.</param>
        private void DeleteTransitionCondition(TransitionCondition transitionCondition, IPublicationServices publicationServices)
        {
            _persistenceManager.Delete<TransitionCondition>(transitionCondition.Id);

            //If this transition condition has not the rule, do not try to delete
            if (transitionCondition.IdRule == null) return;

            //Load the rule
            Rule rule = _persistenceManager.Load<Rule>(transitionCondition.IdRule);

            //If there is not the rule, then exit
            if (rule == null) return;

            //If there is not the property, then exit
            if (rule.IsReusableBooleanExpression == null) return;

            // Only rules explicitly marked as not reusable are deleted through the publication
            // service. Rules with the flag set to true, or left null, stay because other elements
            // may share them.
            if (rule.IsReusableBooleanExpression.Value == false)
            {
                publicationServices.DeleteObject("BIZRULE", rule.IdRule);
            }

        }
        #endregion

        #region Workflow

        /// <summary>
        /// Creates or updates the properties of a
        /// workflow.
        /// </summary>
        /// <param name="workflow">Workflow to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateWorkflow(Workflow workflow)
        {
            return _persistenceManager.CreateOrUpdate(workflow);
        }

        /// <summary>
        /// Deletes the workflow. 
        /// <para />
        /// This method does not delete the workflow
        /// stages and lanes.
        /// </summary>
        /// <param name="workflow">Workflow to delete.</param>
        public void DeleteWorkflow(Workflow workflow)
        {
            // No other tables are linked to the workflow, so we are not required
            // to perform more validations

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

        public List<WorkflowSummary> GetWorkflowSummariesActivesByWorkflowClass(int idWorkflowClass)
        {
            List<VisionParameter> parameterList = new List<VisionParameter>()
            {
                new VisionParameter("@active", EDataType.Boolean, 1, true),
                new VisionParameter("@idWorkflowClass", EDataType.Int, 0, idWorkflowClass)
            };

            return _persistenceManager.Query<WorkflowSummary>(
                "IdWorkflowClass = @idWorkflowClass AND Active = @active", parameterList);
        }

        /// <summary>
        /// This function returns all the workflow classes that are not configured in the catalog.
        /// </summary>
        /// <returns>List with workflow classes not in catalog.</returns>
        public List<Guid> GetAllWorkflowClassesGuidNotInCatalog()
        {
            List<Guid> list = new List<Guid>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string stQuery =
                    "select guidWfclass from WFCLASS where guidWfclass not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = " +
                    "2101 )";

                DataTable results = provider.RunQuery(stQuery, "WFCLASS").Tables[0];

                foreach (DataRow row in results.Rows)
                {
                    list.Add(new Guid(row["guidWfclass"].ToString()));
                }
            }

            return list;
        }

        /// <summary>
        /// This function returns all the workflow classes that are not configured in the catalog.
        /// </summary>
        /// <returns>List with workflow classes not in catalog.</returns>
        public List<WorkflowGuidDisplayNamePair> GetAllWorkflowClassesNotInCatalog()
        {
            List<WorkflowGuidDisplayNamePair> list = new List<WorkflowGuidDisplayNamePair>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string stQuery =
                    "select guidWfClass, wfClsDisplayName from WFCLASS " +
                    "  where guidWfClass not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = " +
                    "2101 )";

                DataTable results = provider.RunQuery(stQuery, "WFCLASS").Tables[0];
                list.AddRange(results.Rows.Cast<DataRow>().Select(
                    row => new WorkflowGuidDisplayNamePair(row["guidWfClass"].ToString(), row["wfClsDisplayName"].ToString(),null)));
            }

            return list;
        }

        /// <summary>
        /// This function returns all the workflow classes that are not configured in the catalog.
        /// </summary>
        /// <returns>List with workflow classes not in catalog.</returns>
        public List<Guid> GetAllWorkflowsGuidNotInCatalog()
        {
            List<Guid> list = new List<Guid>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string stQuery =
                    "select guidWorkflow from WORKFLOW where guidWorkflow not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = " +
                    "2102 )";

                DataTable results = provider.RunQuery(stQuery, "WF").Tables[0];

                foreach (DataRow row in results.Rows)
                {
                    list.Add(new Guid(row["guidWorkflow"].ToString()));
                }
            }

            return list;

        }


        public List<WorkflowGuidDisplayNamePair> GetWorkflowsNotInCatalog(int workflowClassId)
        {
            List<WorkflowGuidDisplayNamePair> list = new List<WorkflowGuidDisplayNamePair>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string stQuery =
                    String.Format("select guidWorkflow, wfActive, wfVersion from WORKFLOW " +
                                    "  INNER JOIN WFCLASS  ON WORKFLOW.idWFClass = WFCLASS.idWfClass " +
                                    "  where WFCLASS.idWfClass = '{0}' and " +
                                    "  guidWorkflow not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = 2102 )",
                                    workflowClassId);

                DataTable results = provider.RunQuery(stQuery, "WF").Tables[0];
                list.AddRange(results.Rows.Cast<DataRow>().Select(
                    row => new WorkflowGuidDisplayNamePair(row["guidWorkflow"].ToString(), row["wfVersion"] + (row["wfActive"].ToString() == "True" ? " - Active" : "") ,
                        row["wfVersion"].ToString())));
            }

            return list;
        }

        /// <summary>
        /// This function returns all the workflow classes that are not configured in the catalog.
        /// </summary>
        /// <returns>List with workflow classes not in catalog.</returns>
        public List<WorkflowGuidDisplayNamePair> GetAllWorkflowsNotInCatalog()
        {
            List<WorkflowGuidDisplayNamePair> list = new List<WorkflowGuidDisplayNamePair>();

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string stQuery =
                    "select guidWorkflow, wfClsDisplayName, wfVersion from WORKFLOW " +
                    "  INNER JOIN WFCLASS  ON WORKFLOW.idWFClass = WFCLASS.idWfClass" +
                    "  where guidWorkflow not in (select guidObject from BABIZAGICATALOG where BABIZAGICATALOG.objType = " +
                    "2102 )";

                DataTable results = provider.RunQuery(stQuery, "WF").Tables[0];
                list.AddRange(results.Rows.Cast<DataRow>().Select(
                    row => new WorkflowGuidDisplayNamePair(row["guidWorkflow"].ToString(), row["wfClsDisplayName"].ToString(),
                        row["wfVersion"].ToString())));
            }

            return list;

        }

        /// <summary>
        /// Loads the workflow specified by the guid and loads it with its own lanes and tasks.
        /// </summary>
        /// <param name="workflowGuid">Guid of the workflow to load.</param>
        /// <returns>The workflow with its lanes and tasks.</returns>
        public Workflow LoadWorkflow(Guid workflowGuid)
        {
            Workflow workflow = GetObjectByGuid<Workflow>(workflowGuid);
            if (workflow == null)
            {
                throw new ApplicationException(string.Format("Workflow not found (Guid = '{0}')", workflowGuid.ToString()));
            }

            workflow.WorkflowClass = GetObjectById<WorkflowClass>(workflow.IdWorkflowClass);

            //Load the Configuration Property
            workflow.WorkflowClass.Configuration = this.GetWorkflowConfiguration(workflow.WorkflowClass.Id);

            // Load the lanes and its objects
            workflow.LanePositions = GetLanePositionsByWorkflow(workflow);
            foreach (LanePosition lanePosition in workflow.LanePositions)
            {
                lanePosition.Lane = GetObjectById<Lane>(lanePosition.IdLane);
            }
            // Load the milestones
            workflow.Milestones = GetMilestonesByWorkflow(workflow.Id);

            // Load the tasks
            workflow.Tasks = GetTasksByWorkflow(workflow.Id);

            if (workflow.Tasks != null && workflow.Tasks.Count > 0)
            {
                foreach (Task workflowTask in workflow.Tasks)
                {
                    if (workflowTask.IdTaskToSynchronize != null)
                    {
                        Task task =
                            workflow.Tasks.Find(t => t.Id == workflowTask.IdTaskToSynchronize);
                        if (task != null)
                            workflowTask.TaskToSynchronize = task;
                    }
                }
            }

            // Load the transitions and its transition conditions
            workflow.Transitions = GetTransitionsByWorkflow(workflow.Id);
            foreach (Transition transition in workflow.Transitions)
            {
                // TaskFrom and TaskTo are looked up in the loaded task list. They stay null when
                // the id points to a task that was not loaded.
                if (transition.IdTaskFrom != null)
                    transition.TaskFrom = workflow.Tasks.Find(
                        t => t.Id == transition.IdTaskFrom);

                if (transition.IdTaskTo != null)
                    transition.TaskTo = workflow.Tasks.Find(
                        t => t.Id == transition.IdTaskTo);

                transition.Points = GetTransitionPoints(transition.Id);
            }

            return workflow;
        }

        /// <summary>
        /// Saves the workflow
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="publicationServices"></param>
        public void SaveWorkflow(Workflow workflow, IPublicationServices publicationServices)
        {
            // The workflow will be delivered with an EntityMap object in the workflow.WorkflowClass
            // property

            // At this point,
            // - The bussiness entities and rules might be created or updated
            // - The entity maps might be created or updated

            // Save the workflow properties
            CreateOrUpdateWorkflow(workflow);


            if (workflow.WorkflowClass != null)
            {
                CreateOrUpdateWorkflowClass(workflow.WorkflowClass);
                //Save the extended attribute
                if (workflow.WorkflowClass.Configuration != null && workflow.WorkflowClass.Configuration.Count > 0)
                {
                    // Only the first configuration entry is saved. Any others in the list are
                    // ignored.
                    _persistenceManager.CreateOrUpdate(workflow.WorkflowClass.Configuration[0]);
                }
            }

            // Delete the transactions by parameter
            DeleteRemovedTransitions(workflow, publicationServices);

            // Save the lanes according to the DB track:
            SaveNewOrExistingLanes(workflow);

            // Save the milestones
            SaveNewOrExistingMilestones(workflow);

            // Save the tasks, task events and the associated task objects
            // such as multiinstance properties and groups by attributes
            SaveNewOrExistingTasks(workflow);

            // Save the transitions, their transition conditions
            SaveNewOrExistingTransitions(workflow, publicationServices);

            // Delete the tasks that are no longer in the workflow
            DeleteRemovedTasks(workflow, publicationServices);

            // Delete removed lanes
            DeleteRemovedLanes(workflow);

            DeleteRemovedMilestones(workflow);

        }

        public int UpdateWorkflowProperties(Workflow workflow)
        {
            return _persistenceManager.CreateOrUpdate(workflow);
        }
        /// <summary>
        /// Update worflow
        /// </summary>
        /// <param name="workflow">Instance of wokflow</param>
        public void UpdateWorkFlow(Workflow workflow)
        {
            _persistenceManager.Update(workflow);
        }

        public Dictionary<string, WorkflowGuidDisplayNamePair>
            GetAllWorkflowGuidDisplayNamePairs()
        {
            Dictionary<string, WorkflowGuidDisplayNamePair> list =
                new Dictionary<string, WorkflowGuidDisplayNamePair>();
            string stQuery = "SELECT WORKFLOW.guidWorkflow, WORKFLOW.wfVersion, WFCLASS.wfClsDisplayName " +
                                "FROM WORKFLOW " +
                                "INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass";
            IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            DataTable results = provider.RunQuery(stQuery, "WORKFLOW").Tables[0];

            // The dictionary is keyed by the workflow guid string. A duplicate guid would make Add
            // throw.
            foreach (DataRow row in results.Rows)
                list.Add(row["guidWorkflow"].ToString(),
                         new WorkflowGuidDisplayNamePair(row["guidWorkflow"].ToString(),
                                                         row["wfClsDisplayName"].ToString(),
                                                         row["wfVersion"].ToString())); // WflowVersion

            results.Dispose();
            provider.Dispose();

            return list;
        }

        /// <summary>
        /// This function gets the display name of a calling workflow
        /// Remember that the combination of name + version gives a full name
        /// </summary>
        /// <param name="workFlowsIds">ids of workflows version to verify</param>
        /// <returns>workflow requirements structured as [<wfClsDisplayName> (v<wfVersion>)] </returns>
        public List<string> GetWorkflowsDisplayNameAndVersion(CList<int> workFlowsIds)
        {
            string[] sqlQuery =
            {
                "select replace(replace(",
                "\t'<wfClsDisplayName> (v<wfVersion>)',",
                "\t'<wfClsDisplayName>', b.wfClsDisplayName)," ,
                "\t'<wfVersion>', a.wfVersion) wfText",
                "from workflow a, wfclass b",
                "where a.idWorkflow in ({0})  and  a.idwfclass = b.idwfclass",
                "order by b.wfClsDisplayName, a.wfVersion"
            };
            // The ids are joined into the IN list, for example {4,7} gives "4,7". An empty list
            // produces "in ()".
            string stQuery = String.Format(String.Join(" \n", sqlQuery), workFlowsIds.JoinToString(","));
                
            IDataProvider dp = null;
            List<string> workflowRequirements = new List<string>();
            
            try
            {
                dp = CDatabaseFactory.getDatabaseFactory().createDataProvider();
                DataTable resultsTable = dp.RunQuery(stQuery, "WfNames").Tables[0];
                
                foreach (DataRow resultRow in resultsTable.Rows)
                {
                    workflowRequirements.Add(resultRow["wfText"].ToString());
                }
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }

            return workflowRequirements;
        }

        /// <summary>
        /// This function gets the idBaseEntity for a workflow.
        /// </summary>
        /// <param name="idWorkflow">idWorkflow</param>
        /// <returns>Id foound</returns>
        public int GetIdBaseEntityForWorkflow(int idWorkflow)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                using (DataSet results = new DataSet())
                {
                    string query =
                        @"SELECT WFCLASS.idWfClass, CATEGORY.idApplication
                    FROM WORKFLOW
                        INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass
                        INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory
                    WHERE WORKFLOW.idWorkflow = @idWorkflow";

                    provider.AddParameter("@idWorkflow", EDataType.Int, 0, idWorkflow);
                    // The method assumes the workflow row exists. Rows[0] throws when there is
                    // none.
                    DataRow row = provider.RunQuery(query, "WORKFLOW", false, results).Tables[0].Rows[0];

                    int idApplication = Convert.ToInt32(row["idApplication"]);

                    // The entity is found by matching the application name to the entity name.
                    object scalarResult = provider.RunQueryScalar(
                        "SELECT idEnt FROM APPLICATION INNER JOIN ENTITY ON APPLICATION.appName = ENTITY.entName " +
                        "WHERE idApplication = " + idApplication
                        );

                    // Convert.ToInt32 returns 0 when the scalar is null, meaning no matching
                    // entity.
                    int idEnt = Convert.ToInt32(scalarResult);

                    return idEnt;
                }
            }
        }

        /// <summary>
        /// Get the workflow. Only get the workflow, not lane or tasks.
        /// </summary>
        /// <param name="idWorkfow">Workflow identifier.</param>
        /// <returns>Retrieved workflow.</returns>
        public Workflow GetWorkflow(int idWorkfow)
        {
            return _persistenceManager.Load<Workflow>(idWorkfow);
        }
        #endregion

        #region WorkflowClass

        /// <summary>
        /// Creates or updates a workflow class.
        /// </summary>
        /// <param name="workflowClass">Workflow class to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateWorkflowClass(WorkflowClass workflowClass)
        {
            return _persistenceManager.CreateOrUpdate(workflowClass);
        }

        /// <summary>
        /// Update workflowClass
        /// </summary>
        /// <param name="workflowClass"></param>
        public void UpdateWorkFlowClass(WorkflowClass workflowClass)
        {
            _persistenceManager.Update(workflowClass);
        }
        /// <summary>
        /// Deletes a workflow class. 
        /// <para />
        /// This method does not delete the workflow class workflows.
        /// </summary>
        /// <param name="workflowClass">Workflow class to delete.</param>
        public void DeleteWorkflowClass(WorkflowClass workflowClass)
        {
            _persistenceManager.Delete(workflowClass);
        }

        /// <summary>
        /// Gets all summaries of instances of WorkflowClass.
        /// </summary>
        /// <returns>List of instances.</returns>
        public List<WorkflowClassSummary> GetAllWorkflowClassSummaries()
        {
            List<WorkflowClassSummary> workflowClasses =
                _persistenceManager.Query<WorkflowClassSummary>(string.Empty);

            foreach (WorkflowClassSummary workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowSummariesByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public WorkflowClassSummary GetWorkflowClassSummary(int idWFClass)
        {
            WorkflowClassSummary workflow = _persistenceManager.Load<WorkflowClassSummary>(idWFClass);

            workflow.Workflows = GetWorkflowSummariesByWorkflowClass(workflow.Id);

            return workflow;            
        }

        /// <summary>
        /// Gets all instances of WorkflowClass.
        /// </summary>
        /// <returns>List of instances.</returns>
        public List<WorkflowClass> GetAllWorkflowClasses()
        {
            List<WorkflowClass> workflowClasses =
                _persistenceManager.Query<WorkflowClass>(string.Empty);

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        /// <summary>
        /// Gets all instances of WorkflowClass.
        /// </summary>
        /// <param name="idWorkflowClass">Workflow class identifier.</param>
        /// <returns>All configurations from workflow class.</returns>
        public List<WorkflowConfiguration> GetWorkflowConfiguration(int idWorkflowClass)
        {                
            return _persistenceManager.Query<WorkflowConfiguration>(string.Format("IdWorkflowClass = {0}", idWorkflowClass ));
        }

        /// <summary>
        /// Gets all visible instances of WorkflowClass.
        /// </summary>
        /// <returns>List of instances.</returns>
        public List<WorkflowClass> GetVisibleWorkflowClasses()
        {
            List<WorkflowClass> workflowClasses =
                _persistenceManager.Query<WorkflowClass>("Display = true");

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public WorkflowClass GetWorkflowClassById(int idWorkflowClass)
        {
            WorkflowClass workflowClass = 
                _persistenceManager.LoadFirst<WorkflowClass>(string.Format("Id = {0}", idWorkflowClass));

            // LoadFirst may return null for an unknown id, in which case the next line throws.
            workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);

            return workflowClass;
        }

        /// <summary>
        /// Gets the workflow classes in a category.
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        /// <returns>Workflow classes.</returns>
        public List<WorkflowClass> GetWorkflowClassesByCategory(int categoryId)
        {
            List<WorkflowClass> workflowClasses =
                _persistenceManager.Query<WorkflowClass>(string.Format("IdCategory = {0}", categoryId));

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        /// <summary>
        /// Gets the workflow classes in a category.
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        /// <returns>Workflow classes.</returns>
        public List<WorkflowClass> GetWorkflowClassesDisplayedWithoutSubProcessByCategory(int categoryId)
        {
            List<VisionParameter> parameterList = new List<VisionParameter>(){
                new VisionParameter("@idCategory", EDataType.Int, 0, categoryId),
                new VisionParameter("@display", EDataType.Boolean, 1, true),
                new VisionParameter("@idWfAccessType", EDataType.Int, 0, 1)
            };

            List<WorkflowClass> workflowClasses =
                _persistenceManager.Query<WorkflowClass>("IdCategory = @idCategory AND Display = @display AND WorkflowAccessType = @idWfAccessType", parameterList);

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public List<WorkflowClass> GetWorkflowClassesDisplayedWithSubProcessByCategory(int categoryId)
        {
            List<VisionParameter> parameterList = new List<VisionParameter>(){
                new VisionParameter("@idCategory", EDataType.Int, 0, categoryId),
                new VisionParameter("@display", EDataType.Boolean, 1, true)
            };

            List<WorkflowClass> workflowClasses =
                _persistenceManager.Query<WorkflowClass>("IdCategory = @idCategory AND Display = @display", parameterList);

            foreach (WorkflowClass workflowClass in workflowClasses)
            {
                workflowClass.Workflows = GetWorkflowsByWorkflowClass(workflowClass.Id);
            }

            return workflowClasses;
        }

        public List<WorkflowClass> GetWorkflowClassesByIds(List<Guid> guids)
        {
            var result = new List<WorkflowClass>();
            if (guids != null && guids.Count > 0)
            {
                var joinedIds = new List<string>();
                foreach (var guid in guids)
                {
                    // Guids are quoted and joined, for example "guid IN ('a','b')". A null or
                    // empty list returns an empty result without running a query.
                    joinedIds.Add(string.Format("'{0}'", guid));
                }
                string query = string.Format("guid IN ({0})", string.Join(",", joinedIds.ToArray()));
                result = _persistenceManager.Query<WorkflowClass>(query);
            }
            return result;
        }

        /// <summary>
        /// Gets the active workflow from the workflow class.
        /// </summary>
        /// <param name="idWfClass">Workflow class identifier.</param>
        /// <returns>Workflow active.</returns>
        public Workflow GetActiveWorkflowFromWorkflowClass(int idWfClass)
        {            
            WorkflowClass workflowClass = GetWorkflowClassById(idWfClass);
            foreach (Workflow workflow in workflowClass.Workflows)
            {
                // The first active workflow in query order is returned. Null means the class has
                // no active version.
                if (workflow.Active)
                {
                    return workflow;
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the start task from the workflow class.
        /// </summary>
        /// <param name="idWfClass">Workflow class identifier.</param>
        /// <returns>Task start.</returns>
        public Task GetStartTaskFromActiveWorkflow(int idWfClass)
        {
            // The active workflow is used without a null check. A class with no active version
            // makes this throw.
            Workflow workflow = GetActiveWorkflowFromWorkflowClass(idWfClass);
            List<Task> tasks = GetTasksByWorkflow(workflow.Id);
            // Returns the first task of any start type (plain, message, timer, signal), or null
            // when there is none.
            return tasks.FirstOrDefault(
                task => task.TaskType.Equals(TaskType.Start) ||
                        task.TaskType.Equals(TaskType.MessageStartEvent) ||
                        task.TaskType.Equals(TaskType.StartTimer) ||
                        task.TaskType.Equals(TaskType.SignalStartEvent)
                    );
        }

        public List<StartFormInfo> GetStartFormsVsWorkflowClass()
        {
            var result = new List<StartFormInfo>();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = @"select WC.idwfClass, WC.Guidwfclass, T.idform 
                                from WFClass WC 
                                inner join Workflow W on WC.idwfClass = W.idwfclass
                                inner join Task T on T.Idworkflow = W.Idworkflow 
                                where  W.wfactive = 1 and idtasktype = " + ((int)TaskType.Start).ToString("d") +
                                                @" and idform is not null 
                                order by idWfClass ";
                using (DataSet dataSet = dataProvider.RunQuery(query, "StartForm"))
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        result.Add(new StartFormInfo(int.Parse(row["idWfClass"].ToString()),
                                                    new Guid(row["guidWFClass"].ToString()),
                                                    new Guid(row["idForm"].ToString())));
                    }
                }
            }
            return result;
        }


        public class StartFormInfo
        {
            public int IdWfClass { get; private set; }
            public Guid GuidWfClass { get; private set; }
            public Guid GuidStartForm { get; private set; }

            internal StartFormInfo(int idWfClass, Guid guidWfClass, Guid guidStartForm)
            {
                IdWfClass = idWfClass;
                GuidWfClass = guidWfClass;
                GuidStartForm = guidStartForm;
            }
        }

        #endregion

        #region SyncProcessMapping

        public List<SubProcessMapping> GetSubProcessMappingByTask(int idTask)
        {
            return _persistenceManager.Query<SubProcessMapping>(String.Format("Task = {0}", idTask));
        }

        public void DeleteSubProcessMapping(SubProcessMapping subProcessMapping)
        {
            _persistenceManager.Delete(subProcessMapping);
        }
        #endregion

        #region Work Item

        /// <summary>
        /// Gets all the workitems by task.
        /// </summary>
        /// <param name="idTask"></param>
        /// <returns></returns>
        public List<WorkItem> GetWorkItemsByTask(int idTask)
        {
            return GetWorkItemsByTask(idTask, false);
        }

        /* Gets a Work Item by IdWorkItem
         * 
         */
        public WorkItem GetWorkItem(int idWorkItem)
        {
            WorkItem workItem = _persistenceManager.Load<WorkItem>(idWorkItem, false);
            return workItem;
        }

        /// <summary>
        /// Gets all the workitems by task.
        /// </summary>
        /// <param name="idTask"></param>
        /// <returns></returns>
        public List<WorkItem> GetWorkItemsByTask(int idTask, bool loadTasks)
        {
            List<WorkItem> workItems = _persistenceManager.Query<WorkItem>(String.Format("IdTask = {0}", idTask));
            if (loadTasks)
            {
                foreach (WorkItem workItem in workItems)
                {
                    workItem.Task = GetTask(workItem.IdTask);
                }
            }
            return workItems;
        }

        /// <summary>
        /// Gets all the workitems by workflow case. 
        /// </summary>
        /// <param name="idWorkflowCase"></param>
        /// <returns></returns>
        public List<WorkItem> GetWorkItemsByWorkflowCase(int idWorkflowCase)
        {
            return GetWorkItemsByWorkflowCase(idWorkflowCase, false);
        }

        /// <summary>
        /// Gets all the workitems by workflow case. 
        /// </summary>
        /// <param name="idWorkflowCase"></param>
        /// <returns></returns>
        public List<WorkItem> GetWorkItemsByWorkflowCase(int idWorkflowCase, bool loadTasks)
        {
            List<WorkItem> workItems = _persistenceManager.Query<WorkItem>(String.Format("IdCase = {0}", idWorkflowCase));
            if (loadTasks)
            {
                foreach (WorkItem workItem in workItems)
                {
                    workItem.Task = GetTask(workItem.IdTask);
                }
            }
            return workItems;
        }

        /// <summary>
        /// Deletes the work item.
        /// </summary>
        /// <param name="workItem">WorkItem to delete.</param>
        public void DeleteWorkItem(WorkItem workItem)
        {
            // Assignees are deleted before the work item that they reference.
            DeleteCurrentAsignees(workItem);
            _persistenceManager.Delete(workItem);
        }
        #endregion

        #region Current assignee

        /// <summary>
        /// Gets current assignees the one in the 
        /// given work item.
        /// </summary>
        /// <param name="idWorkItem">Work item identifier.</param>
        /// <returns>Current assignees.</returns>
        public List<CurrentAssignee> GetCurrentAsigneesByWorkItem(int idWorkItem)
        {
            return _persistenceManager.Query<CurrentAssignee>(String.Format("IdWorkItem = {0}", idWorkItem));
        }

        /// <summary>
        /// Deletes the current asignee.
        /// </summary>
        /// <param name="currentAsignee">Current ansignee to delete.</param>
        public void DeleteCurrentAsignee(CurrentAssignee currentAsignee)
        {
            // Rows are deleted by the (idUser, idWorkItem) pair, not by a single key.
            _persistenceManager.Delete<CurrentAssignee>(
                string.Format(
                    "idUser = {0} AND idWorkItem = {1}",
                    currentAsignee.IdUser, currentAsignee.IdWorkItem));
        }
        #endregion

        #region WorkflowCase

        /// <summary>
        /// Gets the Workflow case.
        /// </summary>
        /// <param name="idCase">Case identifier.</param>
        /// <returns>Workflow case.</returns>
        public WorkflowCase GetWorkflowCase(int idCase)
        {
            return _persistenceManager.Load<WorkflowCase>(idCase,false);
        }

        public WorkflowCase GetWorkflowCaseByGuid(Guid caseGuid)
        {
            List<VisionParameter> parameters = new List<VisionParameter> { new VisionParameter("@Guid", EDataType.Guid, 0, caseGuid) };
            var cases = _persistenceManager.Query<WorkflowCase>("Guid = @Guid", parameters);
            // A missing case throws. When several cases match, the first one is returned.
            if (cases == null || cases.Count == 0)
            {
                throw new ApplicationException(string.Format("Case not found (Guid = '{0}')",caseGuid.ToString()));
            }
            return cases[0];
        }

        public List<WorkflowCase> GetWorkflowCasesByTask(int idTask)
        {
            return _persistenceManager.Query<WorkflowCase>(String.Format("IdParentTask = {0}", idTask));
        }

        /// <summary>
        /// Deletes the workflow case.
        /// </summary>
        /// <param name="workflowCase">Workflow case to delete.</param>
        public void DeleteWorkflowCase(WorkflowCase workflowCase)
        {
            // Delete the work items
            DeleteWorkItems(workflowCase);
            // Delete the case
            _persistenceManager.Delete(workflowCase);
        }
        #endregion

        #region AsynchronousWorkItem

        /// <summary>
        /// Gets all asynchronous workitems by task.
        /// </summary>
        public List<AsynchronousWorkItem> GetAsynchronousWorkItemByTask(int idTask)
        {
            return _persistenceManager.Query<AsynchronousWorkItem>(String.Format("IdTask = {0}", idTask));
        }

        /// <summary>
        /// Deletes the asynchronous workitems.
        /// </summary>
        /// <param name="asynchronousWorkItem">Asynchronous workitems to delete.</param>
        public void DeleteAsynchronousWorkItem(AsynchronousWorkItem asynchronousWorkItem)
        {
            _persistenceManager.Delete(asynchronousWorkItem);
        }
        #endregion

        #region AssignationRule
         /// <summary>
         /// The filter column is IdTask.
         /// </summary>
         private List<AssignationRule> GetAssignationRulesByTask(int idTask)
        {
            return _persistenceManager.Query<AssignationRule>(string.Format("IdTask = {0}", idTask));
        }
         #endregion

        #region MultiInstanceProperty

        /// <summary>
        /// Creates or updates the multi instance properties
        /// and multi instance group by attributes.
        /// </summary>
        /// <param name="miProperty">Multi instance property to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateMultiInstanceProperty(MultiInstanceProperty miProperty)
        {
            // Existing group rows are reconciled only for a property that is already stored (Id >
            // 0). With a null or empty list all of its groups are deleted. Otherwise groups whose
            // Xpath is not a key of GroupByAttributes are deleted.
            if (miProperty.Id > 0)
            {
                //Validate the groups by attributes
                List<MultiInstanceGroup> dbMIGroups = this.GetMultiInstanceGroupByAttributes(miProperty.Id);

                if (miProperty.GroupByAttributesList == null || miProperty.GroupByAttributesList.Count == 0)
                {
                    foreach (MultiInstanceGroup dbGroup in dbMIGroups)
                    {
                        DeleteMultiInstanceGroup(dbGroup);
                    }
                }
                else
                {
                    foreach (MultiInstanceGroup dbGroup in dbMIGroups)
                    {
                        // Deletion checks the GroupByAttributes dictionary, while saving below
                        // iterates GroupByAttributesList. The two must hold the same groups.
                        if (!miProperty.GroupByAttributes.ContainsKey(dbGroup.Xpath))
                        {
                            DeleteMultiInstanceGroup(dbGroup);
                        }
                    }
                }
            }

            int idMultiInstanceProperty = _persistenceManager.CreateOrUpdate(miProperty);

            // Save the groups by attribute
            if (miProperty.GroupByAttributesList != null)
            {
                foreach (MultiInstanceGroup miGroup in miProperty.GroupByAttributesList)
                {
                    // Each group is linked to the property id returned by the save, which is the
                    // new id on first insert.
                    miGroup.IdMultiInstanceProperty = idMultiInstanceProperty;
                    this.CreateOrUpdateMultiInstanceGroup(miGroup);
                }
            }

            return idMultiInstanceProperty;
        }

        /// <summary>
        /// Deletes the multi instance property and
        /// multi instance group by attributes.
        /// </summary>
        /// <param name="miProperty">Multi instance property to delete.</param>
        public void DeleteMultiInstanceProperty(MultiInstanceProperty miProperty)
        {
            // Delete the groups by attribute
            List<MultiInstanceGroup> miGroups = GetMultiInstanceGroupByAttributes(miProperty.Id);
            foreach (MultiInstanceGroup miGroup in miGroups)
            {
                DeleteMultiInstanceGroup(miGroup);
            }

            _persistenceManager.Delete(miProperty);
        }

        /// <summary>
        /// Gets the multi instance property.
        /// <para />
        /// This method DOES NOT load the group by attributes.
        /// </summary>
        /// <param name="miPropertyId">MultiInstanceProperty identifier.</param>
        /// <returns>MiProperty.</returns>
        public MultiInstanceProperty GetMultiInstanceProperty(int miPropertyId)
        {
            return _persistenceManager.Load<MultiInstanceProperty>(miPropertyId);
        }
        #endregion

        #region MultiInstanceGroup
        /// <summary>
        /// Creates or updates a multi instance group.
        /// </summary>
        /// <param name="miGroup">Multi instance group to create or update.</param>
        /// <returns>Identifier.</returns>
        public int CreateOrUpdateMultiInstanceGroup(MultiInstanceGroup miGroup)
        {
            return _persistenceManager.CreateOrUpdate(miGroup);
        }

        /// <summary>
        /// Deletes the multi instance group.
        /// </summary>
        /// <param name="miGroup">Multi instance group to delete.</param>
        public void DeleteMultiInstanceGroup(MultiInstanceGroup miGroup)
        {
            _persistenceManager.Delete(miGroup);
        }

        /// <summary>
        /// Gets the group by attributes in a
        /// multi instance property.
        /// </summary>
        /// <param name="miPropertyId">MultiInstanceProperty identifier.</param>
        /// <returns>Multi instance groups.</returns>
        public List<MultiInstanceGroup> GetMultiInstanceGroupByAttributes(int miPropertyId)
        {
            return _persistenceManager.Query<MultiInstanceGroup>(
                String.Format("idMultiInstanceProperty = {0}", miPropertyId));
        }
        #endregion

        #region Workflow class entity

        /// <summary>
        /// Creates or updates a workflow class entity.
        /// </summary>
        /// <param name="workflowClassEntity">WorkflowClassEntity to create or update.</param>
        /// <returns>Workflow class entity Id .</returns>
        public int CreateOrUpdateWorkflowClassEntity(WorkflowClassEntity workflowClassEntity)
        {
            return _persistenceManager.CreateOrUpdate(workflowClassEntity);
        }

        /// <summary>
        /// Deletes a workflow class entity.
        /// </summary>
        /// <param name="workflowClassEntity">WorkflowClassEntity to delete.</param>
        public void DeleteWorkflowClassEntity(WorkflowClassEntity workflowClassEntity)
        {
            _persistenceManager.Delete(workflowClassEntity);
        }

        /// <summary>
        /// Gets a workflow class entity by id.
        /// </summary>
        /// <param name="wfClassID">Workflow class identifier.</param>
        /// <returns>Workflow class entity.</returns>
        public WorkflowClassEntity GetWorkflowClassEntity(int wfClassID)
        {
            return _persistenceManager.LoadFirst<WorkflowClassEntity>(string.Format("idWfClass = {0}", wfClassID));
        }

        /// <summary>
        /// Gets a workflow class entity by id.
        /// </summary>
        /// <param name="idEntity">Entity identifier.</param>
        /// <returns>Workflow class entity.</returns>
        public WorkflowClassEntity GetWorkflowClassEntityByEntityId(int idEntity)
        {
            return _persistenceManager.LoadFirst<WorkflowClassEntity>(string.Format("IdEnt = {0}", idEntity));
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the application by workflow.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        /// <returns>Application.</returns>
        private Application GetApplication(Workflow workflow)
        {
            if (workflow != null)
            {
                WorkflowClass workflowClass = _persistenceManager.Load<WorkflowClass>(workflow.IdWorkflowClass);
                if (workflowClass != null)
                {
                    Category category = _persistenceManager.Load<Category>(workflowClass.IdCategory);
                    if (category != null)
                    {
                        return _persistenceManager.Load<Application>(category.IdApplication);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes the removed lanes.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void DeleteRemovedLanes(Workflow workflow)
        {
            // Delete removed lanes positions
            List<LanePosition> dbLanePositions = GetLanePositionsByWorkflow(workflow);
            foreach (LanePosition dbLanePosition in dbLanePositions)
            {
                LanePosition dbLanePosition1 = dbLanePosition;
                // Lane positions absent from the incoming workflow are deleted, matched by Id. A
                // lane is deleted only when no other position in any workflow still uses it.
                LanePosition currentLanePosition = workflow.LanePositions.Find(lp => lp.Id == dbLanePosition1.Id);

                if (currentLanePosition == null)
                {
                    this.DeleteLanePosition(dbLanePosition);
                    List<LanePosition> remainingLanePositionsInDB = this.GetLanePositionsByLane(dbLanePosition.IdLane);

                    // Delete the lane if it is not used in another place... 
                    if (remainingLanePositionsInDB.Count == 0 && dbLanePosition.Lane != null)
                    {
                        DeleteLane(dbLanePosition.Lane);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the removed milestones.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void DeleteRemovedMilestones(Workflow workflow)
        {
            // Delete removed milestones
            List<Milestone> dbMilestones = GetMilestonesByWorkflow(workflow.Id);
            foreach (Milestone dbMilestone in dbMilestones)
            {
                Milestone dbMilestone1 = dbMilestone;
                Milestone currentMilestone = workflow.Milestones.Find(m => m.Id == dbMilestone1.Id);

                if (currentMilestone == null)
                {
                    this.DeleteMilestone(dbMilestone);
                }
            }
        }

        /// <summary>
        /// Deletes the removed tasks.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void DeleteRemovedTasks(Workflow workflow, IPublicationServices publicationServices)
        {
            // Delete removed tasks
            List<Task> dbTasks = GetTasksByWorkflow(workflow.Id);
            foreach (Task dbTasks1 in dbTasks)
            {
                Task dbTask = dbTasks1;
                Task currentTask = workflow.Tasks.Find(t => t.Id == dbTask.Id);

                if (currentTask == null)
                {
                    this.DeleteTask(dbTask, publicationServices);
                }
            }
        }

        /// <summary>
        /// Deletes the removed transitions.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void DeleteRemovedTransitions(Workflow workflow, IPublicationServices publicationServices)
        {
            // Delete the events and transition conditions asociated with the transitions
            List<Transition> dbTransitions = GetTransitionsByWorkflow(workflow.Id);
            foreach (Transition dbTransition in dbTransitions)
            {
                Transition dbTransition1 = dbTransition;
                Transition currentTransition = workflow.Transitions.Find(t => t.Id == dbTransition1.Id);

                if (currentTransition == null)
                {
                    this.DeleteTransition(dbTransition, publicationServices);
                }
            }
        }

        /// <summary>
        /// Saves the new and existing lanes.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void SaveNewOrExistingLanes(Workflow workflow)
        {
            foreach (LanePosition lanePosition in workflow.LanePositions)
            {
                CreateOrUpdateLanePosition(lanePosition);
            }
        }

        /// <summary>
        /// Saves the new and existing milestones.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void SaveNewOrExistingMilestones(Workflow workflow)
        {
            foreach (Milestone milestone in workflow.Milestones)
            {
                CreateOrUpdateMilestone(milestone);
            }
        }

        /// <summary>
        /// Saves the new and existing tasks.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void SaveNewOrExistingTasks(Workflow workflow)
        {
            foreach (Task task in workflow.Tasks)
            {
                // scope
                if (workflow.SupportsScopes)
                {
                    if (!task.IsScopeEnabled && (task.TaskType == TaskType.UserInteraction || task.TaskType == TaskType.StartProcess || task.TaskType == TaskType.BusinessRuleEntity || task.TaskType == TaskType.Automatic))
                    {
                        task.IsScopeEnabled = true;
                    }
                    // IdScopeDefinition is nullable; both 0 and null count as unassigned.
                    if ((task.IdScopeDefinition == 0 || task.IdScopeDefinition == null) && (task.IsScopeEnabled) && (task.TaskType == TaskType.UserInteraction || task.TaskType == TaskType.StartProcess || task.TaskType == TaskType.BusinessRuleEntity || task.TaskType == TaskType.Automatic))
                    {
                        task.IdScopeDefinition = _parentDataContext.Scopes.GetNewIdScopeDefinition();
                    }
                }

                if (task.Milestone != null)
                {
                    task.IdMilestone = task.Milestone.Id;
                }

                if (task.Lane != null)
                    task.IdLane = task.Lane.Id;

                // Save the multi instance property
                if (task.MultiInstanceProperty != null)
                    task.IdMultiInstanceProperty = CreateOrUpdateMultiInstanceProperty(task.MultiInstanceProperty);

                // Save the task object
                CreateOrUpdateTask(task);
            }

            // Update tasktoSync            
            foreach (Task taskTosync in workflow.Tasks)
            {
                if (taskTosync.TaskToSynchronize != null)
                {
                    // When no task in the workflow has a matching Guid, IdTaskToSynchronize keeps
                    // its current value.
                    Task task = workflow.Tasks.Find(t => t.Guid.CompareTo(taskTosync.TaskToSynchronize.Guid) == 0);
                    if (task != null)
                    {
                        taskTosync.IdTaskToSynchronize = task.Id;
                        this.CreateOrUpdateTask(taskTosync);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the new and existing transitions.
        /// </summary>
        /// <param name="workflow">Workflow to use.</param>
        private void SaveNewOrExistingTransitions(Workflow workflow, IPublicationServices publicationServices)
        {
            foreach (Transition transition in workflow.Transitions)
            {
                // The id columns are rebuilt from the object references. A null reference clears
                // the stored link.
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

                this.CreateOrUpdateTransition(transition, publicationServices);
            }
        }

        /// <summary>
        /// Deletes the current asignees.
        /// </summary>
        /// <param name="workItem">WorkItem to use.</param>
        private void DeleteCurrentAsignees(WorkItem workItem)
        {
            List<CurrentAssignee> currentAsignees = GetCurrentAsigneesByWorkItem(workItem.Id);
            foreach (CurrentAssignee currentAsignee in currentAsignees)
            {
                DeleteCurrentAsignee(currentAsignee);
            }
        }

        /// <summary>
        /// Deletes the current asignees.
        /// </summary>
        /// <param name="task">Task to use.</param>
        private void DeleteCurrentAsignees(Task task)
        {
            List<WorkItem> workItems = GetWorkItemsByTask(task.Id);
            foreach (WorkItem workItem in workItems)
            {
                DeleteCurrentAsignees(workItem);
            }
        }

        /// <summary>
        /// Deletes the work items.
        /// </summary>
        /// <param name="task">Task to use.</param>
        private void DeleteWorkItems(Task task)
        {
            List<WorkItem> workItems = GetWorkItemsByTask(task.Id);
            foreach (WorkItem workItem in workItems)
            {
                DeleteWorkItem(workItem);
            }
        }

        /// <summary>
        /// Deletes the work items.
        /// </summary>
        /// <param name="wfCase">Workflow case to use.</param>
        private void DeleteWorkItems(WorkflowCase wfCase)
        {
            List<WorkItem> workItems = GetWorkItemsByWorkflowCase(wfCase.Id);
            foreach (WorkItem workItem in workItems)
            {
                DeleteWorkItem(workItem);
            }
        }

        /// <summary>
        /// Deletes the workflow cases.
        /// </summary>
        /// <param name="task">Task to use.</param>
        private void DeleteWorkflowCases(Task task)
        {
            List<WorkflowCase> workflowCases = GetWorkflowCasesByTask(task.Id);
            foreach (WorkflowCase wfCase in workflowCases)
            {
                DeleteWorkflowCase(wfCase);
            }
        }

        /// <summary>
        /// Deletes the asynchronous workitems.
        /// </summary>
        /// <param name="task">Asynchronous workitems task to delete.</param>
        private void DeleteAsynchronousWorkItems(Task task)
        {
            List<AsynchronousWorkItem> asynchronousWorkItems = GetAsynchronousWorkItemByTask(task.Id);
            foreach (AsynchronousWorkItem asynchronousWorkItem in asynchronousWorkItems)
            {
                DeleteAsynchronousWorkItem(asynchronousWorkItem);
            }
        }

        /// <summary>
        /// Deletes the sub process mappings.
        /// </summary>
        /// <param name="task">Task to use.</param>
        private void DeleteSubProcessMappings(Task task)
        {
            List<SubProcessMapping> subProcessMapping = GetSubProcessMappingByTask(task.Id);
            foreach (SubProcessMapping sub in subProcessMapping)
            {
                DeleteSubProcessMapping(sub);
            }
        }
        #endregion

        #region CaseAccess

        /// <summary>
        /// Create or update a BACaseAccess.
        /// </summary>
        /// <param name="caseAccess">BACaseAccess object to create or update.</param>
        public void CreateOrUpdateCaseAccess(CaseAccess caseAccess)
        {
            CaseAccess item = this.GetCaseAccess(caseAccess.IdCaseAccess, caseAccess.IdUser);

            // The row is only inserted when no (idCaseAccess, idUser) pair exists yet, so calling
            // this twice does not create a duplicate. Existing rows are never updated.
            if (item == null)
            {
                using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {

                    string stQuery = "INSERT INTO BACaseAccess (idCaseAccess, idUser) " +
                                     "VALUES (@idCaseAccess, @idUser) ";

                    provider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    provider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);
                    provider.ExecuteQuery(stQuery);
                }   
            }            
        }

        /// <summary>
        /// Deletes a BACaseAccess.
        /// </summary>
        /// <param name="caseAccess">BACaseAccess object to delete.</param>
        public void DeleteCaseAccess(CaseAccess caseAccess)
        {
            CaseAccess item = this.GetCaseAccess(caseAccess.IdCaseAccess, caseAccess.IdUser);
                                    
            // The row is deleted only when it is found first. A pair that does not exist is
            // ignored silently.
            if(item != null)
            {
                using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {

                    string stQuery = "DELETE BACaseAccess WHERE idCaseAccess = @idCaseAccess AND idUser = @idUser ";

                    provider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    provider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);
                    provider.ExecuteQuery(stQuery);
                }     
            }            
        }

        /// <summary>
        /// Deletes a CaseAccess.
        /// </summary>
        /// <param name="idCaseAccess">Identifier CaseAccess.</param>
        /// <param name="idUser">Identifier User.</param>
        public void DeleteCaseAccess(int idCaseAccess, int idUser)
        {
            CaseAccess caseAccess = this.GetCaseAccess(idCaseAccess, idUser);

            if (caseAccess != null)
                this.DeleteCaseAccess(caseAccess);
        }

        /// <summary>
        /// Gets the instances of CaseAccess.
        /// </summary>
        /// <param name="idCaseAccess">Identifier CaseAccess.</param>

        public List<CaseAccess> GetCaseAccess(int idCaseAccess)
        {
            return _persistenceManager.Query<CaseAccess>(String.Format("idCaseAccess = {0}", idCaseAccess));
        }

        /// <summary>
        /// Get the instance of CaseAccess.
        /// </summary>
        /// <param name="idCaseAccess">Identifier CaseAccess.</param>
        /// <param name="idUser">Identifier User.</param>
        public CaseAccess GetCaseAccess(int idCaseAccess, int idUser)
        {
            return _persistenceManager.LoadFirst<CaseAccess>(string.Format("idCaseAccess = {0} AND idUser ={1}", 
                idCaseAccess, idUser));
        }
        #endregion

        #region CaseAccessOpen

        /// <summary>
        /// Create or update a BACaseAccessOpen.
        /// </summary>
        /// <param name="caseAccess">BACaseAccessOpen object to create or update.</param>
        public void CreateOrUpdateCaseAccessOpen(CaseAccessOpen caseAccess)
        {
            CaseAccessOpen item = this.GetCaseAccessOpen(caseAccess.IdCaseAccess, caseAccess.IdUser);

            // This is insert-if-absent, the same as CreateOrUpdateCaseAccess. An existing pair is
            // left unchanged.
            if (item == null)
            {
                using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {

                    string stQuery = "INSERT INTO BACaseAccessOpen (idCaseAccess, idUser) " +
                                     "VALUES (@idCaseAccess, @idUser) ";

                    provider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    provider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);
                    provider.ExecuteQuery(stQuery);
                }
            }
        }

        /// <summary>
        /// Deletes a BACaseAccessOpen.
        /// </summary>
        /// <param name="caseAccess">BACaseAccessOpen object to delete.</param>
        public void DeleteCaseAccessOpen(CaseAccessOpen caseAccess)
        {
            CaseAccessOpen item = this.GetCaseAccessOpen(caseAccess.IdCaseAccess, caseAccess.IdUser);

            if (item != null)
            {
                using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {

                    string stQuery = "DELETE BACaseAccessOpen WHERE idCaseAccess = @idCaseAccess AND idUser = @idUser ";

                    provider.AddParameter("idCaseAccess", EDataType.Int, 4, caseAccess.IdCaseAccess);
                    provider.AddParameter("idUser", EDataType.Int, 4, caseAccess.IdUser);
                    provider.ExecuteQuery(stQuery);
                }
            }
        }

        /// <summary>
        /// Deletes a CaseAccessOpen.
        /// </summary>
        /// <param name="idCaseAccess">Identifier CaseAccessOpen.</param>
        /// <param name="idUser">Identifier User.</param>
        public void DeleteCaseAccessOpen(int idCaseAccess, int idUser)
        {
            CaseAccessOpen caseAccess = this.GetCaseAccessOpen(idCaseAccess, idUser);

            if (caseAccess != null)
                this.DeleteCaseAccessOpen(caseAccess);
        }

        /// <summary>
        /// Gets the instances of CaseAccessOpen.
        /// </summary>
        /// <param name="idCaseAccess">Identifier CaseAccessOpen.</param>

        public List<CaseAccessOpen> GetCaseAccessOpen(int idCaseAccess)
        {
            return _persistenceManager.Query<CaseAccessOpen>(String.Format("idCaseAccess = {0}", idCaseAccess));
        }

        /// <summary>
        /// Get the instance of CaseAccessOpen.
        /// </summary>
        /// <param name="idCaseAccess">Identifier CaseAccessOpen.</param>
        /// <param name="idUser">Identifier User.</param>
        public CaseAccessOpen GetCaseAccessOpen(int idCaseAccess, int idUser)
        {
            return _persistenceManager.LoadFirst<CaseAccessOpen>(string.Format("idCaseAccess = {0} AND idUser ={1}", 
                idCaseAccess, idUser));
        }

        /// <summary>
        /// Get idCaseAccess associated with a case using IdWorkflowCase or returns -1
        /// </summary>
        /// <param name="idCase">idCase case</param>
        /// <returns>idCaseAccess if casde is found, -1 if not</returns>
        public int? GetIdCaseAccess(int idCase)
        {
            // The result is -1 when the case is in neither the open nor the closed table. It can
            // still be null when a found case has no IdCaseAccess.
            int? idCaseAccessResult = -1;

            // find in WorkflowCase records
            WorkflowCase workflowCase = _persistenceManager.Load<WorkflowCase>(idCase, false);
            if (workflowCase != null)
            {
                idCaseAccessResult = workflowCase.IdCaseAccess;
            }
            else
            {
                // find in WorkflowCaseClosed records
                WorkflowCaseClosed workflowCaseClosed = _persistenceManager.Load<WorkflowCaseClosed>(idCase, false);
                if (workflowCaseClosed != null)
                {
                    idCaseAccessResult = workflowCaseClosed.IdCaseAccess;
                }
            }

            return idCaseAccessResult;
        }

        /// <summary>
        /// Gets a list of all categories.
        /// </summary>
        /// <returns>The list of all categories.</returns>
        public List<Category> GetAllCategories()
        {            
            return _persistenceManager.Query<Category>(string.Empty);
        }

        #endregion
        
    }
}
