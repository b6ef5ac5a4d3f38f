using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Defs;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.EntityManager.Persistence;
using PrireNor.Cache;
using PrireNor.Log.Extended;
using PrireNor.WFES.DA;
using Prirenor.UtilCommon;
using PrireNor.Log;
using PrireNor.Log;

namespace PrireNor.WFES
{
	/// <summary>
	/// Task that creates one sub-process instance for each element of a collection.
	/// </summary>
	public class MultiInstanceTask : CSubProcessTask, IMultiInstance
	{
		private static readonly IWorkItemCacheService _workItemCache = WorkItemCacheFactory.GetInstance();

		protected int iMultiInstanceFactId;
		protected List<string> _groupBy;
			
		protected EMutiInstanceExitMode multiInstanceExitMode;
		
		protected Guid iMultiInstanceExitRule = Guid.Empty;
		
		protected string multiInstanceXPath;
		private int _idMultiInstanceProperty;
		private bool _sequential;
		private string _targetXPath ;
		private string _loopCardinalityXPath ;
		private int? _loopCardinalityInteger ;
		private MultInstanceCardinalityType _loopCardinalityType ;
		private int _orderByAttrib ;
		private int _orderDirection;

		private bool _canClearPrevious = false;



		#region Implementation of IMultiInstance

			public virtual int MultiInstanceFactId
			{
				get{	return iMultiInstanceFactId;}
				set{	iMultiInstanceFactId = value;}
			}
			public virtual List<string> GroupBy
			{
				get
				{
					return _groupBy;
				}
				set
				{
					_groupBy = value;
				}
			}
			public virtual EMutiInstanceExitMode MultiInstanceExitMode
			{
				get{	return multiInstanceExitMode;}
				set{ multiInstanceExitMode = value;}
			}
			public virtual Guid MultiInstanceExitRule
			{
				get{	return iMultiInstanceExitRule;}
				set{	iMultiInstanceExitRule = value;}
			}
			public virtual string MultiInstanceXPath
			{
				get{	return multiInstanceXPath;}
				set{ multiInstanceXPath = value;}
			}
			
			/// <summary>
			/// Gets or sets the id multi instance property.
			/// </summary>
			/// <value>The id multi instance property.</value>
			public int IdMultiInstanceProperty
			{
				get{	return _idMultiInstanceProperty;}
				set{ _idMultiInstanceProperty = value;}
			}

			/// <summary>
			/// Gets or sets a value indicating whether this instance is sequential.
			/// </summary>
			/// <value><c>true</c> if this instance is sequential; otherwise, <c>false</c>.</value>
			public bool IsSequential
			{
				get{	return _sequential;}
				set{ _sequential = value;}
			}

			/// <summary>
			/// Gets or sets the target X path.
			/// </summary>
			/// <value>The target X path.</value>
			public string TargetXPath
			{
				get{	return _targetXPath;}
				set{ _targetXPath = value;}
			}

			/// <summary>
			/// Gets or sets the loop cardinality X path.
			/// </summary>
			/// <value>The loop cardinality X path.</value>
			public string LoopCardinalityXPath
			{
				get{	return _loopCardinalityXPath;}
				set{ _loopCardinalityXPath = value;}
			}

			/// <summary>
			/// Gets or sets the loop cardinality integer.
			/// </summary>
			/// <value>The loop cardinality integer.</value>
			public int? LoopCardinalityInteger
			{
				get{	return _loopCardinalityInteger;}
				set{ _loopCardinalityInteger = value;}
			}

			/// <summary>
			/// Gets or sets the type of the loop cardinality.
			/// </summary>
			/// <value>The type of the loop cardinality.</value>
			public MultInstanceCardinalityType LoopCardinalityType
			{
				get{	return _loopCardinalityType;}
				
				set{ _loopCardinalityType = value;}
			}

			/// <summary>
			/// Gets or sets the attribute number used to order the multi instance collection.
			/// </summary>
			/// <value>The respective attribute number, 0 if none is set.</value>
			public int OrderByAttrib
			{
				get{ return _orderByAttrib; }
				set{ _orderByAttrib = value; }
			}

			/// <summary>
			/// Gets or sets the order direction.
			/// </summary>
			/// <value>The order direction.</value>
			public int OrderDirection
			{
				get{ return _orderDirection; }
				set{ _orderDirection = value; }
			}
			   

		#endregion
		/// <summary>
		/// Can sub-process messages from a previous process execution be cleared.
		/// </summary>
		public bool CanClearPrevious
		{
			get { return _canClearPrevious; }
			set { _canClearPrevious = value; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="MultiInstanceTask"/> class.
		/// </summary>
		public MultiInstanceTask()
		{
		}

		#region Task status notifications
 
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{			
			// The parent scope is committed first so the collection read by getEntityList, and any
			// relations it adds, see the values current at this point.
			if (workItem.Process.ProcessDefinition.SupportsScopes)
				workItem.Scope.commit();

			// When no sub-case was started (empty collection or every entry already registered),
			// the work item is advanced at once so it does not hang; Wait tasks are left alone
			// because their transitions are taken inside createSubProcessInstances.
			if (!createSubProcessInstances(workItem) && SubProcessTypeToCreate != ESubProcessType.Wait)
			{
				// A nonzero count means sub-cases are still outstanding from this or an earlier
				// entry, so the item is advanced with evaluation instead of as a plain completion.
				bool evaluate =workItem.MultiInstanceCurrentCount != 0;
				workItem.Process.doWorkItemById(workItem.Id,evaluate);
			}
		}

		/// <summary>
		/// Gets the entity list.
		/// </summary>
		/// <param name="workItem">The work item.</param>
		/// <returns></returns>
		private List<BaseEntity> getEntityList(CWorkItem workItem)
		{
			string sPropertyName = MultiInstanceXPath;

			ArrayList oEntityList =  BAPropertyUtils.getValueAsCollection(workItem.Scope.getXPath(sPropertyName));

			String xpath = sPropertyName;

			// With NoLoopCardinality this stays 0 and is never compared, so the collection is used
			// exactly as found.
			int? loopCardinalityInt = 0;

			if (LoopCardinalityType == MultInstanceCardinalityType.Integer)
			{
					loopCardinalityInt = this.LoopCardinalityInteger;
			}
			else if (LoopCardinalityType == MultInstanceCardinalityType.XPath)
			{
				// A null XPath value converts to 0, which leaves a non-empty collection smaller
				// than the cardinality check expects and throws below.
				loopCardinalityInt = Convert.ToInt32(workItem.Scope.getXPath(this.LoopCardinalityXPath));
				if (UtilCommons.IsNull(loopCardinalityInt))
					loopCardinalityInt = 0;
				else
					loopCardinalityInt = Convert.ToInt32(loopCardinalityInt);
			}


			if (  LoopCardinalityType != MultInstanceCardinalityType.CollectionDriven)
			{
				// When the cardinality exceeds the collection, the missing items are created as
				// new relations; for example a cardinality of 5 over 3 items adds 2 relations and
				// re-reads the collection to get 5 entities.
				if (loopCardinalityInt > oEntityList.Count)
				{
					loopCardinalityInt = loopCardinalityInt - oEntityList.Count;

					// An XPath ending in "]" is filtered, and relations cannot be added through a
					// filter, so this combination is rejected before anything is added.
					if (xpath.EndsWith("]"))
					{
						throw new WorkflowException(
							BaseApplicationException.ENumberError.eMultipleFirstEntityInScopeIsLock, 
							CResources.GetResourceString("CMultiInstance_InvalidLoopCardinality", "The combination of a Filtered ArrayList with the Cardinality Type: \"Integer\" or \"XPath to Integer value\" is not valid."));
					}

					for (int i = 0; i < loopCardinalityInt; i++)
					{
						workItem.Scope.addRelation(xpath);
					}

					// The collection is re-read so the entities just added by addRelation are
					// included in the list.
					oEntityList = BAPropertyUtils.getValueAsCollection(workItem.Scope.getXPath(sPropertyName));
					
				}
				else if (loopCardinalityInt < oEntityList.Count)
				{
					throw new WorkflowException(
							BaseApplicationException.ENumberError.eMultiInstanceLoopCardinalityCountDifference, 
							CResources.GetResourceString("CMultiInstance_InvalidLoopCardinalityCount", String.Format("The number of the current elements is greater than the value calculated based on the Loop Cardinality Type XPath. xpath: {0} &lt; current elements: {1}", loopCardinalityInt,oEntityList.Count)));
				}
			}

			if (oEntityList.Count == 0)
				return new List<BaseEntity>();
			

			List<BaseEntity> list = new List<BaseEntity>();

			foreach(BaseEntity oRecord in oEntityList)
			{
				list.Add(oRecord) ;
			}


			// Uses the default sorting attribute if defined
			if (_orderByAttrib > 0)
			{
				string attrib = CEntityManager.GetEntity(((BaseEntity)oEntityList[0]).getIdEnt()).AttributesID[_orderByAttrib].Name;
				// Direction 1 sorts ascending; any other value sorts descending.
				list.Sort(new EntityComparator<BaseEntity>(attrib, _orderDirection));
			}

			return list;
		}

		/// <summary>
		/// Does the group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="entities">The entities.</param>
		/// <returns></returns>
		private ArrayList doGroup(string group, ArrayList entities)
		{

			Object lastKey = null;
			ArrayList returnArray = new ArrayList();
			ArrayList subArray = null;
			List<BaseEntity> orderedList  = new List<BaseEntity>();
			foreach (BaseEntity entity in entities)
			{
				orderedList.Add(entity);							
			}
			// Sorting by the grouping attribute first makes equal keys adjacent, so one pass can
			// split the list wherever the key changes.
			orderedList.Sort(new EntityComparator<BaseEntity>(group, 0));
			
			foreach (BaseEntity entity in orderedList)
			{
				Object actualKey = entity.getXPath(group);

				// A null key on the first element is indistinguishable from "no key yet", so each
				// following element opens a new group until a non-null key is seen; null-keyed
				// elements are not merged into one group.
				if (lastKey == null)
				{
					subArray = new ArrayList();
					lastKey = actualKey;
					returnArray.Add(subArray);
				}
				else if ((actualKey != null  && !actualKey.Equals(lastKey)) || (actualKey == null && actualKey == lastKey))
				{
					subArray = new ArrayList();
					lastKey = actualKey;
					returnArray.Add(subArray);
				}
				subArray.Add(entity);
				
			}
			return returnArray;
		}

		/// <summary>
		/// Processes the group by.
		/// </summary>
		/// <param name="baseEntityList">The base entity list.</param>
		private ArrayList processGroupBy(List<BaseEntity> baseEntityList)
		{
			
			ArrayList returnList = new ArrayList();
			// Each GroupBy attribute splits every existing group further; with two attributes,
			// groups are formed by the first and each is then split by the second. The result is a
			// list of ArrayLists, one per sub-case, whereas without GroupBy it is a flat list of
			// entities, one per sub-case.
			if (GroupBy != null && GroupBy.Count > 0)
			{
				ArrayList initialArray = new ArrayList();
				initialArray.AddRange(baseEntityList);
				returnList.Add(initialArray);
				foreach(string group in GroupBy)
				{


					ArrayList tempReturnList = new ArrayList();
					foreach(object subArray in returnList)
					{
						tempReturnList.AddRange(doGroup(group, (ArrayList) subArray));
					}
					returnList = tempReturnList;
				}
			}
			else
			{
				returnList.AddRange(baseEntityList);
			}

			return returnList;
		}

		/// <summary>
		/// Creates the sub process instances.
		/// </summary>
		/// <param name="workItem">The work item.</param>
		private bool createSubProcessInstances(CWorkItem workItem)
		{
			bool returnValue = false;
			ArrayList oTargetAttribValues = new ArrayList();
			int currentTokenCount = workItem.MultiInstanceCurrentCount;
			List<BaseEntity> baseEntityList = new List<BaseEntity>();
			CFact iMultiInstanceFact = null;
			List<BaseEntity> oEntList = null;
			// The fact is only looked up here; the value is not used further in this method.
			if (iMultiInstanceFactId != 0)
			{
				iMultiInstanceFact = ((CEntity)workItem .Process.ApplicationEntity).FactsID[iMultiInstanceFactId];
			}

			if (workItem.Process.ProcessDefinition.SupportsScopes)
			{
				oEntList = getEntityList(workItem);
			}
			else
				throw new WorkflowException(BaseApplicationException.ENumberError.eMultiInstancesOnlyValid, CResources.GetResourceString("CMultiInstance_OnlyScopes","MultiInstanceProperties are not supported in Entity Managed environment, the process should be scopeable."));

			if (CanClearPrevious)
			{
				clearSubProcessEntries(workItem.Process.Id,this.Id);
			}

			// The order passed to registerSubProcessEntry is the 1-based position after sorting,
			// which sets the order in which sequential sub-cases are started.
			int i = 1;
			foreach(BaseEntity oEntity in oEntList)
			{
				// Entities for which registration returns false are skipped, so they neither start
				// a sub-case nor add to the token count.
				bool shouldAdd = registerSubProcessEntry(workItem, oEntity.getId(), i);
				if (shouldAdd)
				{

					baseEntityList.Add(oEntity);
					currentTokenCount ++;
				}
				i++;
			}

		
				

			ArrayList groupedList = processGroupBy(baseEntityList);

			IEnumerator iter = groupedList.GetEnumerator();

			if (!IsSequential)
			{
				// In parallel mode the in-memory count becomes the number of groups to start;
				// after clearing earlier entries it is replaced, otherwise it is added to what is
				// still outstanding.
				if (CanClearPrevious)
				{
					workItem.MultiInstanceCurrentCount =   groupedList.Count;
				}
				else
					workItem.MultiInstanceCurrentCount +=  groupedList.Count;
			}
			else 
			{
				// Sequential mode resets the count and raises it by one for each sub-case actually
				// started; later items are started by createNextSequentialSubProcess.
				workItem.MultiInstanceCurrentCount = 0;
			}

			// The count is persisted before any sub-case starts, since a sub-case may finish and
			// read the parent count during createSubProcess.
			workItem.persistWorkItem(false);

			while (iter.MoveNext())
			{
				returnValue = true;
				object oTargetAttribValue = iter.Current;
				if (IsSequential)
				{
					increaseMemMultiInstanceCurrentCount(workItem);
				}
				createSubProcess(workItem, oTargetAttribValue);
				

				// Only the first group is started in sequential mode; the remaining ones stay
				// registered in the entry table.
				if (IsSequential)
					break;
			}
			
			//Para el caso donde el tipo de subproceso es wait no se debe completar toda la actividad sólo se debe continuar en caso de recibir la finalización de los subprocesos
            if (SubProcessTypeToCreate == ESubProcessType.Wait) 
            {
                // Process the node transitions;
				workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
            }
			workItem.persistWorkItem(false);
			return returnValue;
		}

		/// <summary>
        /// Create the subprocess
		/// </summary>
        /// <param name="workItem">Parent work item</param>
		/// <param name="oTargetAttribValue">Entity from fact related to subprocess</param>
		protected void createSubProcess(CWorkItem workItem, object oTargetAttribValue)
        {
            // Synchronous creation starts the sub-case within this call; the asynchronous path
            // passes only ids, which SetBaseEntities later turns back into entities.
            if (!IsAsynchTask)
            {
                createSubProcessInstance(workItem, oTargetAttribValue);
                return;
            }

            var asyncTasksContext = new CSubProcessContext();

            var baseEntity = oTargetAttribValue as BaseEntity;
            if (baseEntity != null)
            {
                CreateAsynchSubProcess(workItem, oTargetAttribValue, asyncTasksContext, baseEntity.getId());
                return;
            }

            var baseEntityList = oTargetAttribValue as ArrayList;
            if (baseEntityList != null)
            {
                var baseEntityIds = new ArrayList();
                foreach (BaseEntity entity in baseEntityList)
                {
                    baseEntityIds.Add(entity.getId());
                }
                
                CreateAsynchSubProcess(workItem, oTargetAttribValue, asyncTasksContext, baseEntityIds);
                return;
            }

            // Anything other than an entity or a list is treated as an entity id, as when the next
            // sequential sub-case is started from the stored record.
            CreateAsynchSubProcess(workItem, oTargetAttribValue, asyncTasksContext, Convert.ToInt64(oTargetAttribValue));
        }

        /// <summary>
        /// Asynch creation of subprocess
        /// </summary>
        /// <param name="workItem">Parent work item</param>
        /// <param name="oTargetAttribValue">Entity from fact related to subprocess</param>
        /// <param name="context">Context for asynch executing</param>
        /// <param name="surrogateKeyValue">Id of relate entity (or list of ids) with subprocess</param>
        private void CreateAsynchSubProcess(CWorkItem workItem, object oTargetAttribValue, CSubProcessContext context, object surrogateKeyValue)
        {
            context.TargetAttributeValue = surrogateKeyValue;
            context.GroupByAttributeName = null;
            context.GroubByAttributeValue = null;
            context.IsMultiInstance = true;

            createAsynchSubProcess(workItem, context);
        }

        /// <summary>
        /// Registers the sub process entry.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        /// <param name="oKey">The o key.</param>
        /// <returns></returns>
        protected bool registerSubProcessEntry(CWorkItem workItem, long oKey, int order)
		{
			/*
			* se agrega el item orden por el cual se debe de ejecutar el multi instance
			*/
            return this._taskDA.RegisterSubProcessEntry(workItem.Process.Id, workItem.Task.Id, oKey, false, order);
		}


		/// <summary>
		/// Updates the sub process entry.
		/// </summary>
		/// <param name="workItem">The work item.</param>
		/// <param name="oKey">The o key.</param>
		protected void updateSubProcessEntry(CWorkItem wiParent, object ent, bool created)
		{
			var baseEntity = ent as BaseEntity;
		    // A value that is not an entity must be convertible to a long id, otherwise Convert
		    // throws.
		    var entityId = baseEntity != null ? baseEntity.getId() : Convert.ToInt64(ent);

			CTaskDA.UpdateSubProcessEntry(wiParent.Process.Id, wiParent.Task.Id, entityId, created);
		}


		/// <summary>
		/// Creates the sub process instance.
		/// </summary>
		/// <param name="workItem">Parent work item</param>
		/// <param name="oTargetAttribValue">Entity from fact related to subprocess</param>
		public void createSubProcessInstance(CWorkItem workItem, object oTargetAttribValue)
		{
			if (workItem != null)
			{
				// Creates a process instance
				CProcess oParentProcess = workItem.Process;

				CProcessDefinition oSubProcessDefinition = null;
				if (SubProcDefIdToCreate == 0)
					oSubProcessDefinition = CProcessDefinitionManager.getProcessDefinition(oParentProcess.WorkingCredential, SubProcDefClassIdToCreate);
				else
					oSubProcessDefinition = CProcessDefinitionManager.GetExactProcessDefinition(oParentProcess.WorkingCredential, SubProcDefIdToCreate);
				
				// In order to determine if this is an embedded sub-process, the events 
				// of this subprocess must be received in this very workItem that is an instance inside the 
				// parent process, the context of this instance (the parent) is sent to createProcess
				IScopeable iScopeable = null; 
				// The parent scope is passed only for plain sub-process tasks; multi-instance
				// sub-cases get their own scope, with their item set through SetAttribute.
				if (workItem.Task.TaskType != ETaskType.ActivityMultiInstance)
				{
					if (workItem.Task.TaskType == ETaskType.SubProcess)
					{
						iScopeable = workItem.Scope;
					}
				}


				CProcess oSubProcess = CProcessManager.createProcess(
					oSubProcessDefinition, 
					oParentProcess.Priority, 
					oParentProcess.Severity,
					oParentProcess.Id,
					workItem.Task.Id,
					workItem.Id,
					SubProcessTypeToCreate,
					null,
					oParentProcess.WorkingCredential,
					oParentProcess.AncestorPath,
					iScopeable,
					oParentProcess.Organization.Id);

				// A grouped value marks every member entity as created, one entry per entity.
				if (oTargetAttribValue is ArrayList)
				{
					foreach(object oEntity in (ArrayList) oTargetAttribValue)
						updateSubProcessEntry(workItem, oEntity , true);
				}
				else
					updateSubProcessEntry(workItem, oTargetAttribValue , true);


				// Pass the new process Id to the TST cache
				if (CCacheManager.GlobalCache.GetData("TST", oParentProcess.Id.ToString()) != null)
				{
					// Add the new subprocess id to the parent TST
					CCacheManager.GlobalCache.Add("TST", oSubProcess.Id.ToString(), oSubProcess.Id.ToString());

				}

				// Create the subprocess start log
				ExtendedLog.Start("createProcessInstance processId=\"" + oSubProcess.Id + "\"");

				// The target value is set without PV, before the sub-case starts, so its first
				// task already sees it.
				oSubProcess.caseScope.ExecuteWithoutPV(
					() => SetAttribute(oTargetAttribValue, oSubProcess)
				);

				// The parent work item temporarily carries the sub-case scope and is cached that
				// way while goToTask runs, then the old scope is restored and cached again;
				// skipping the restore would leave the parent bound to the child scope.
				IScopeable oldScope = workItem.Scope;
				workItem.Scope = oSubProcess.caseScope;
				_workItemCache.UpdateWorkItem(workItem);
				CCacheManager.OperationCache.Add("WKI", workItem.Id.ToString(), workItem);

				// Start the subprocess
				oSubProcess.goToTask(0, oSubProcessDefinition.getInitialTaskId(), 0, workItem, false, false, false);

				// The count is reloaded after starting, because a sub-case that completes
				// synchronously may already have changed it.
				workItem.MultiInstanceCurrentCount = workItem.getMultiInstanceCurrentCount();
				oSubProcess.caseScope.Persist();
				oSubProcess.caseScope.commit();
				workItem.Scope = oldScope;
				_workItemCache.UpdateWorkItem(workItem);
				CCacheManager.OperationCache.Add("WKI", workItem.Id.ToString(), workItem);
				ExtendedLog.End("createProcessInstance", oSubProcess.Id);
				ExtendedLog.logSub(oSubProcess.Id);
			}
		}

		/// <summary>
		/// This method search and/or retrieve entity object instance from base database if 
		/// the array of related sub process entities has surrogate keys
		/// </summary>
		/// <param name="oTargetAttribValue">related entity object instance or array of related sub process entities with surrogate keys</param>
		/// <param name="scope">process case scope</param>
		/// <param name="subProcess">subprocess</param>
		/// <returns></returns>
		private object SetBaseEntities(object oTargetAttribValue, IScopeable scope, CProcess subProcess)
		{
			ArrayList oTargetAttribArray = oTargetAttribValue as ArrayList;

			if (oTargetAttribArray != null)
			{

				var subProcessCollection = BACEntityManagerUtil.GetEMFactXPath(CEntityManager.GetEntity(subProcess.ApplicationEntity.Name), _targetXPath);
				
				PersistenceManager persistenceManager = null;

				ArrayList newTargetAttribArray = new ArrayList();
				for (int i = 0; i < oTargetAttribArray.Count; i++)
				{

					BaseEntity baseEntity = oTargetAttribArray[i] as BaseEntity;
					if (baseEntity != null)
					{
						newTargetAttribArray.Add(baseEntity);
					}                    
					else
					{
                        // The persistence manager is created only once and only when an element is
                        // an id rather than a loaded entity.
                        if (persistenceManager == null)
                            persistenceManager = PersistenceManagerFactory.getPersistenceManager(scope);
                        
                        AddBaseEntityFromSurrogateKeyValueSavedInDataBaseForAsyncExecution(newTargetAttribArray, subProcessCollection, persistenceManager, oTargetAttribArray[i]);
					}
				}

				return newTargetAttribArray;

			}

			return oTargetAttribValue;
		}

		private static void AddBaseEntityFromSurrogateKeyValueSavedInDataBaseForAsyncExecution(ArrayList baseEntities, CFact subProcessCollection, PersistenceManager persistenceManager, object baseEntityId)
		{
			// The entity type name is built from the right-hand entity of the target collection
			// fact, so ids must belong to that entity.
			baseEntities.Add(persistenceManager.find("PrireNor.EntityManager.Entities." + subProcessCollection.RightEntity.Name, Convert.ToInt64(baseEntityId)));
            
		}
		
		/// <summary>
		/// Sets the attribute.
		/// </summary>
		/// <param name="oTargetAttribValue">The o target attrib value.</param>
		/// <param name="subProcess">The sub process.</param>
		private void SetAttribute(object oTargetAttribValue, CProcess subProcess)
		{
			IScopeable scope = subProcess.caseScope;

			// Converts the set of attrib values to base entity
			oTargetAttribValue = SetBaseEntities( oTargetAttribValue, scope, subProcess);

			// With no target XPath or a null value nothing is written to the sub-case scope.
			if (!UtilCommons.IsEmpty(_targetXPath) && oTargetAttribValue != null)
			{
				scope.setXPath(_targetXPath, oTargetAttribValue);
			
				SetParentEntityInSubprocessScope(oTargetAttribValue, subProcess);
			}

		}



		/// <summary>
		/// Create a subprocess from the manual enumerable collection stored into this.Scope
		/// </summary>
		/// <param name="parentWorkitem">Parent work item</param>
		/// <returns>True if the creation was a success, false in other case.</returns>
		public bool createNextSequentialSubProcess(CWorkItem parentWorkitem)
		{
			CTaskDA taskDA = new CTaskDA( );

            long oRecord = taskDA.GetNextSequentialSubProcessEntity(parentWorkitem.Process.Id, parentWorkitem.Task.Id);
			// A record id of 0 or less means no registered item remains, so the sequential run has
			// ended.
			if (oRecord > 0)
			{
				increaseMemMultiInstanceCurrentCount(parentWorkitem);

				createSubProcess(parentWorkitem, oRecord);
				updateSubProcessEntry(parentWorkitem, oRecord, true);
				return true;
			}

			return false;
		}

		private static void increaseMemMultiInstanceCurrentCount(CWorkItem parentWorkItem)
		{
			// The operation-cache copy of the work item is kept in step with the new count, since
			// the cache may return that copy instead of this one.
			parentWorkItem.MultiInstanceCurrentCount = parentWorkItem.increaseMultiInstanceCurrentCount();

			var wrkItem = (CWorkItem) CCacheManager.OperationCache.GetData("WKI", parentWorkItem.Id.ToString());
			if (wrkItem != null)
			{
				wrkItem.MultiInstanceCurrentCount = parentWorkItem.MultiInstanceCurrentCount;
			}
		}
		/// <summary>
		/// Configures the derivation information for subprocess context by obtaining the related entity that exists in the supprocess having a relation with the parent entity.
		/// The target xpath will be derived into the subprocess.
		/// </summary>
		/// <param name="oTargetAttribValue">The o target attrib value.</param>
		/// <param name="subProcess">process.</param>
		private void SetParentEntityInSubprocessScope(object oTargetAttribValue, CProcess subProcess)
		{
			// The parent link is only copied for cardinality modes; in those modes items may have
			// been created by addRelation and carry the parent entity.
			if (LoopCardinalityType == MultInstanceCardinalityType.Integer || LoopCardinalityType == MultInstanceCardinalityType.XPath)
			{
				// The path is walked as "Entity.attribute...fact": the first segment names the
				// root entity, related attributes move the current entity, and a fact names the
				// sub-case entity.
				string[] arXPath = this.multiInstanceXPath.Split('.');

				CEntity current = null;

				CEntity selectedSubProcessEntity = null;

				foreach(string xpath in arXPath)
				{
					if (current == null)
					{
						current = CEntityManager.GetEntity(xpath);
					}
					else if (current.Attributes.ContainsKey(xpath))
					{
						if (current.Attributes[xpath].IdRelatedEntity > 0)
						{
							current = current.Attributes[xpath].RelatedEntity;

						}
					}
					else if (current.Facts.ContainsKey(xpath))
					{
						selectedSubProcessEntity = current.Facts[xpath].RightEntity;
					}
				}

				NonGeneratedEntity baseEntity = oTargetAttribValue as NonGeneratedEntity;
				if (baseEntity != null)
				{
					foreach (CAttribute attrib in selectedSubProcessEntity.Attributes.Values)
					{
	
						// Only the first attribute that points back at the current entity is
						// copied to the sub-case scope, under the target XPath.
						if (attrib.IdRelatedEntity == current.Id)
						{
							object relatedObject = baseEntity.GetPropertyValue(attrib.Name);
							if (relatedObject != null)
								subProcess.caseScope.setXPath( this._targetXPath + "." + attrib.Name, relatedObject);
							break;
						}
					}
				}
			}
		}
		#endregion


		#region IComparator

		private class EntityComparator<T> : IComparer<T> where T : BaseEntity
		{
			private string _attrib = null;
			private int _orderDirection;
		
			/// <summary>
			/// Initializes a new instance of the <see cref="EntityComparator&lt;T&gt;"/> class.
			/// </summary>
			/// <param name="attrib">The attrib.</param>
			/// <param name="orderDirection">The order direction.</param>
			public EntityComparator(string attrib, int orderDirection)
			{
				_attrib = attrib;
				_orderDirection = orderDirection;
			}

			#region IComparer<T> Members

			/// <summary>
			/// Compares the specified x.
			/// </summary>
			/// <param name="x">The x.</param>
			/// <param name="y">The y.</param>
			/// <returns></returns>
			public int Compare(T x, T y)
			{				
				BaseEntity xb = (BaseEntity)x ; 
				BaseEntity yb = (BaseEntity)y ; 
				// Equal ids compare as equal whatever the attribute values.
				if (xb.getId() == yb.getId()) { 
					return 0; 
				} else {
					var vX = xb.getXPath(_attrib) ; 
					var vY = yb.getXPath(_attrib) ; 

					// A null value sorts first in both directions, since this check comes before
					// direction is applied.
					if (vX == null) { 
						return vY == null ? 0 : -1 ; 
					} else if (vY == null) { 
						return 1 ; 
					} else {
						// Entity-valued attributes are compared by id.
						if (vX is BaseEntity) {vX=((BaseEntity)vX).getId();}
						if (vY is BaseEntity) {vY=((BaseEntity)vY).getId();}

						if ( ! (vX is IComparable || vY is IComparable) ) {
							throw new 
								ArgumentException("Unable to compare xpath objects " + _attrib) ; 
						} else {
							if (_orderDirection == 1)
							{
								return ((IComparable)vX).CompareTo(vY) ;	
							} else {
								return ((IComparable)vY).CompareTo(vX) ;	
							} 
						} 
					}
				} 
				
			}

			#endregion
		}
		#endregion


	}
}
