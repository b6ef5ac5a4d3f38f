/*
 * Starts a child process from a parent work item, either at once or by queuing a serialized
 * CSubProcessContext for asynchronous creation. createSubProcess picks the process definition,
 * creates the child linked to the parent, and copies data into it through mapProperties. It then
 * sets the optional target and group-by attributes. While the child starts, the parent work item
 * and its cached copy hold the child scope; the parent scope is put back afterwards. mapProperties
 * either copies every matching property or evaluates user-defined input rules.
 */
using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.PAL.Util;
using PrireNor.Rules;

namespace PrireNor.WFES
{
	/// <summary>
	/// Class that represents a subprocess task.
	/// </summary>
	public class CSubProcessTask : CModuleTask
	{
        #region Service Dependencies
        /// <summary>
        /// One static instance shared by every subprocess task; it receives the work item each time
        /// its scope is swapped and each time it is restored.
        /// </summary>
        private static readonly IWorkItemCacheService _workItemCache = WorkItemCacheFactory.GetInstance();

        #endregion

		#region Fields

		protected internal ESubProcessMappingType subProcessMappingTypeI;
		protected internal ESubProcessMappingType subProcessMappingTypeO;
		/// <summary>
		/// Null until SubProcessMappingSet is first read; it is then kept for the life of this task
		/// object.
		/// </summary>
		protected internal CSubProcessMappingSet subProcessMappingSet;

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets subprocess input mapping type.
		/// </summary>
		public virtual ESubProcessMappingType SubProcessMappingTypeI
		{
			get
			{
				return subProcessMappingTypeI;
			}

			set
			{
				subProcessMappingTypeI = value;
			}
		}

		/// <summary>
		/// Gets or sets subprocess output mapping type.
		/// </summary>
		public virtual ESubProcessMappingType SubProcessMappingTypeO
		{
			get
			{
				return subProcessMappingTypeO;
			}

			set
			{
				subProcessMappingTypeO = value;
			}
		}

		/// <summary>
		/// Gets the subprocess mapping set.
		/// </summary>
		/// <value>The subprocess mapping set.</value>
		public virtual CSubProcessMappingSet SubProcessMappingSet
		{
			get
			{
                    // Loaded lazily through the virtual getSubProcessMappingSet, so a subclass can
                    // supply its own mapping set.
                    if (subProcessMappingSet == null)
                    {
                    subProcessMappingSet = getSubProcessMappingSet();
                }
				return subProcessMappingSet;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public CSubProcessTask() : base() {}

		#endregion

		#region Methods

		/// <summary>
		/// This method executes the task
		/// Depending on the task configuration, it assigns it to users and starts timers.
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that status change</param>
		/// <param name="workItem">WorkItem to change status</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Commits the parent scope before the child is created or queued.
			if (workItem.Process.ProcessDefinition.SupportsScopes)
			{
				workItem.Scope.commit();
			}

			if (!IsAsynchTask)
			{
				createSubProcess(workItem);
			}
			else
			{
				// An empty context has no target, no group-by and IsMultiInstance false, so the
				// queued creation behaves like the plain synchronous call.
				createAsynchSubProcess(workItem, new CSubProcessContext());
			}
		}

		#region Protected methods

		/// <summary>
		/// Gets the sub process mapping set.
		/// </summary>
		/// <returns></returns>
		protected virtual CSubProcessMappingSet getSubProcessMappingSet()
		{
			// The mapping set is built from this task's id.
			return new CSubProcessMappingSet(iId);
		}

		protected virtual void createSubProcess(CWorkItem workItem)
		{
			// Passing false for the multi-instance flag lets a MESSAGE_EVENT child make the parent
			// take its transitions at the end of creation.
			createSubProcess(workItem, null, null, string.Empty, null, false);
		}

		/// <summary>
		///   Creates a subprocess for the received work item asynchronously
		/// </summary>
		/// <param name="workItem">Work item</param>
		protected virtual void createAsynchSubProcess(CWorkItem workItem, CSubProcessContext context)
		{
			// bShowFeedback chooses Pending; otherwise the queued item is marked BatchProcessing.
			Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState state = bShowFeedback ? Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState.Pending : Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState.BatchProcessing;

			// The context travels as a byte array, which is why CSubProcessContext is marked
			// Serializable.
			workItem.Process.createAsynchSubProcess(workItem, Prirenor.UtilCommon.UtilCommons.Object2ByteArray(context), state);
		}

		#endregion

		#region public methods

		public virtual void createSubProcess(CWorkItem workItem, string sTargetAttribName, object oTargetAttribValue, string sGroupByAttribName, object oGroupByAttribValue, bool bisFromSubProcessMultiInstance)
		{
			// A null work item creates nothing.
			if (workItem != null)
			{
				var InitialProcess = workItem.Process;
				// A SubProcDefIdToCreate of 0 means the definition is looked up by
				// SubProcDefClassIdToCreate; any other value fetches that exact definition.
				var procDef = SubProcDefIdToCreate == 0
							 ? CProcessDefinitionManager.getProcessDefinition(InitialProcess.WorkingCredential, SubProcDefClassIdToCreate)
							 : CProcessDefinitionManager.GetExactProcessDefinition(InitialProcess.WorkingCredential, SubProcDefIdToCreate);

				PAL.IScopeable sourceScope = null;
				// Only a ScriptTask passes this test, so only a script task hands its scope to
				// createProcess; for every other type sourceScope stays null.
				if (workItem.Task.TaskType != ETaskType.SendTask && workItem.Task.TaskType == ETaskType.ScriptTask)
				{
					sourceScope = workItem.Scope;
				}

				var subProcess = CProcessManager.createProcess(procDef, InitialProcess.Priority, InitialProcess.Severity, InitialProcess.Id, workItem.Task.Id, workItem.Id, SubProcessTypeToCreate, null, InitialProcess.WorkingCredential, InitialProcess.AncestorPath, sourceScope, InitialProcess.Organization.Id);
				// A "TST" entry on the parent is copied to the child under the child's id.
				if (Cache.CCacheManager.GlobalCache.GetData("TST", InitialProcess.Id.ToString()) != null)
				{
					Cache.CCacheManager.GlobalCache.Add("TST", subProcess.Id.ToString(), subProcess.Id.ToString());
				}

				Log.Extended.ExtendedLog.Start("createProcessInstance processId=\"" + subProcess.Id + "\"", "");
				subProcess.caseScope.ExecuteWithoutPV(delegate
				{
					var appEntity = mapProperties(workItem, workItem.Scope, subProcess.caseScope, procDef, sTargetAttribName,
						oTargetAttribValue);
					if (!workItem.Process.ProcessDefinition.SupportsScopes)
					{
						subProcess.CreationAppEntity = appEntity;
					}

					// The target attribute is set only when a non-empty name and a non-null value
					// are both given.
					if (sTargetAttribName != null && sTargetAttribName != string.Empty && oTargetAttribValue != null)
					{
						var parentEntity = CEntityManager.GetEntity(subProcess.ProcessDefinition.Category.Application.Name);
						// If the child's application entity has no attribute with this name, the
						// first attribute related to the child's process entity is used instead;
						// if none matches, the name is kept.
						if (!parentEntity.Attributes.ContainsKey(sTargetAttribName))
						{
							//"Override" existing name with the related entity name
							var processEntity = CEntityManager.GetEntity(subProcess.ProcessDefinition.GetProcessEntityId());
							foreach (System.Collections.DictionaryEntry item in parentEntity.Attributes)
							{
								var attribute = (CAttribute)item.Value;
								if (attribute.RelatedEntity != null
								    && attribute.IdRelatedEntity == processEntity.Id)
								{
									sTargetAttribName = attribute.Name;
									break;
								}
							}
						}

						if (subProcess.ProcessDefinition.SupportsScopes)
						{
							// With scopes, the value is an xpath such as "Fact[id=5]". If the
							// child scope has nothing there, the parent scope's value at that
							// xpath is copied. Otherwise the first element of the found collection
							// is used.
							var o = subProcess.caseScope.getXPath(oTargetAttribValue.ToString());
							if (o == null)
							{
								subProcess.caseScope.setXPath(sTargetAttribName, workItem.Scope.getXPath(oTargetAttribValue.ToString()));
							}
							else
							{
								var entities = PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(o);
							subProcess.caseScope.setXPath(sTargetAttribName, entities[0]);
						}
					}
						else
						{
							// Without scopes, the raw value, such as a surrogate key value, is
							// written to the attribute.
							appEntity.Attributes[sTargetAttribName].Value = oTargetAttribValue;
						}
				}

					if (sGroupByAttribName != null
						&& sGroupByAttribName != string.Empty
						&& oGroupByAttribValue != null)
					{
						if (subProcess.ProcessDefinition.SupportsScopes)
						{
							subProcess.caseScope.setXPath(sGroupByAttribName, oGroupByAttribValue);
						}
						else
						{
							appEntity.Attributes[sGroupByAttribName].Value = oGroupByAttribValue;
						}
					}
				});

				//get the task_IWI for the mapped view

				var refScope = workItem.Scope;

				// While the sub-case starts, the parent work item and its cached copy point at the
				// sub-case scope; the parent scope is restored once the sub-case has started.
				workItem.Scope = subProcess.caseScope;

				//update task_iwi for the mapped view
			    _workItemCache.UpdateWorkItem(workItem);

                // The operation cache may hold a second copy of this work item under "WKI"; it
                // gets the same scope so both copies agree while the child starts.
                var cachedWorkItem = (CWorkItem)Cache.CCacheManager.OperationCache.GetData("WKI", workItem.Id.ToString());

				if (cachedWorkItem != null)
				{
					cachedWorkItem.Scope = workItem.Scope;
				}

				// Starts the child at its initial task and passes the parent work item along.
				subProcess.goToTask(0, procDef.getInitialTaskId(), 0, workItem, false, false, false);

				// The cache is read again after the start, and its MultiInstanceCurrentCount is
				// copied into workItem so the local copy matches what the start recorded.
				cachedWorkItem = (CWorkItem)Cache.CCacheManager.OperationCache.GetData("WKI", workItem.Id.ToString());

				if (cachedWorkItem != null)
				{
					workItem.MultiInstanceCurrentCount = cachedWorkItem.MultiInstanceCurrentCount;
				}

				// With scopes, the child scope is persisted and committed only after the child has
				// started.
				if (subProcess.ProcessDefinition.SupportsScopes)
				{
					subProcess.caseScope.Persist();
					subProcess.caseScope.commit();
				}

				// The parent scope is restored for every sub-case, with or without scopes.
				workItem.Scope = refScope;

				//restore original task_iwi
                _workItemCache.UpdateWorkItem(workItem);

				// The cached copy also gets the parent scope back.
				if (cachedWorkItem != null)
				{
					cachedWorkItem.Scope = workItem.Scope;
				}

				Log.Extended.ExtendedLog.End("createProcessInstance", subProcess.Id);
				Log.Extended.ExtendedLog.logSub(subProcess.Id);

				if (SubProcessTypeToCreate == ESubProcessType.MESSAGE_EVENT)
				{
					// The multi-instance caller takes the transitions itself, once after all
					// instances, so they are skipped here to avoid running them once per child.
					if (!bisFromSubProcessMultiInstance)
					{
						workItem.Process.doTransitions(workItem, workItem.Task.Transitions, false);
					}
				}
			}
		}

		/// <summary>
		/// Returns a new application entity only when the parent has no scopes; with scopes it
		/// returns null and writes to destination. A mapping type other than MapAll or
		/// UserDefinedMapping copies nothing.
		/// </summary>
		protected CEntity mapProperties(CWorkItem workItem, PAL.IScopeable source, PAL.IScopeable destination, CProcessDefinition procDef, string sTargetAttribName, object oTargetAttribValue)
		{
			var process = workItem.Process;
			CEntity appEntity = null;
			if (!workItem.Process.ProcessDefinition.SupportsScopes)
			{
				appEntity = CEntityManager.GetEntity(procDef.Category.Application.Name);
			}

			Hashtable propsSource;
			switch (SubProcessMappingTypeI)
			{
				case ESubProcessMappingType.MapAll:
					propsSource = new Hashtable();
					if (workItem.Process.ProcessDefinition.SupportsScopes)
					{
						foreach (object oItem in source.Definition.getItems())
						{
							string propName = ((ContextManager.ScopeItemDefinition)oItem).getName();
							// With scopes, idCase and fact items are never copied.
							if (propName == "idCase" || process.ApplicationEntity.Facts.Contains(propName))
							{
								continue;
							}

							propsSource[propName] = source.GetPropertyValue(propName);
						}
					}
					else
					{
						foreach (EntityManager.CAttribute item in process.ApplicationEntity.Attributes.Values)
						{
							// Without scopes, the surrogate key and the target attribute are left
							// out of the copy.
							if (item.Name != process.ApplicationEntity.SurrogateKey
								&& item.Name != sTargetAttribName)
							{
								propsSource[item.Name] = item.Value;
							}
						}
					}
					foreach (string propName in propsSource.Keys)
					{
						object value = propsSource[propName];
						if (destination != null)
						{
							// Properties the destination does not declare are dropped without
							// error.
							if (destination.containsAttribute(propName))
							{
								destination.setXPath(propName, value);
							}
						}
						else
						{
							appEntity.Attributes[propName].Value = value;
						}
					}
					break;

				case ESubProcessMappingType.UserDefinedMapping:
					CSubProcessMappingSet subprocessMapSet = SubProcessMappingSet;
					object iRowValue = null;
					foreach (CSubProcessMapping subprocessMap in subprocessMapSet.InputMappings)
					{
						// Each mapping's Source expression is wrapped in a temporary rule. It is
						// evaluated against the work item API and the process properties, and the
						// result is written to the mapping's Target.
						iRowValue = CRuleEngine.processRule(new CRule(99999, "Aux Rule", "Aux Rule", "Aux Rule", "", subprocessMap.Source),
							new object[] { workItem.APIWorkItem, process.Properties }, null);
						if (destination != null)
						{
							destination.setXPath(subprocessMap.Target, iRowValue);
						}
						else
						{
							appEntity.Attributes[subprocessMap.Target].Value = iRowValue;
						}
					}
					break;
			}
			return appEntity;
		}

		#endregion

		#endregion
	}
}
