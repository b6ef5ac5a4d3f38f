using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.PAL.Util;

namespace PrireNor.WFES
{
	/// <summary>
	///   Class that represents a subprocess multi-instance task.
	/// </summary>
	public class CSubProcessMultiInstanceTask : CSubProcessTask
	{
		#region Fields

		/// <summary>
		/// Id of the list fact whose items drive instantiation; zero means no fact, and then the
		/// lookup of the fact name below cannot work.
		/// </summary>
		protected internal int iMultiInstanceFactId;
		protected internal System.Guid iMultiInstanceExitRule = System.Guid.Empty;
		/// <summary>
		/// Zero means one sub-case per item; otherwise one sub-case per distinct value of this
		/// attribute.
		/// </summary>
		protected internal int iMultiInstanceGroupByAttribId;
		protected internal EMutiInstanceExitMode multiInstanceExitMode;
		protected internal string multiInstanceXPath;

		#endregion

		public virtual int MultiInstanceFactId
		{
			get
			{
				return iMultiInstanceFactId;
			}
			set
			{
				iMultiInstanceFactId = value;
			}
		}

		public virtual int MultiInstanceGroupByAttribId
		{
			get
			{
				return iMultiInstanceGroupByAttribId;
			}
			set
			{
				iMultiInstanceGroupByAttribId = value;
			}
		}

		public virtual EMutiInstanceExitMode MultiInstanceExitMode
		{
			get
			{
				return multiInstanceExitMode;
			}
			set
			{
				multiInstanceExitMode = value;
			}
		}

		public virtual System.Guid MultiInstanceExitRule
		{
			get
			{
				return iMultiInstanceExitRule;
			}
			set
			{
				iMultiInstanceExitRule = value;
			}
		}

		public virtual string MultiInstanceXPath
		{
			get
			{
				return multiInstanceXPath;
			}
			set
			{
				multiInstanceXPath = value;
			}
		}

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public CSubProcessMultiInstanceTask() : base() {}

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
			if (workItem.Process.ProcessDefinition.SupportsScopes)
			{
				workItem.Scope.commit();
			}

			if (!createSubProcessInstances(workItem))
			{
				// if not subprocesses were created move to next task
				if (SubProcessTypeToCreate != ESubProcessType.MESSAGE_EVENT)
				{
					// When nothing new was started, the work item is completed directly, unless
					// the type is MESSAGE_EVENT, whose transitions already ran. A nonzero earlier
					// count asks for a new work item.
					var newWorkItem = workItem.MultiInstanceCurrentCount != 0;
					workItem.Process.doWorkItemById(workItem.Id, newWorkItem);
				}
			}
		}

		/// <summary>
		///   Creates all the subprocess.
		///   One per process element.
		/// </summary>
		/// <param name="workItem">
		///   Workitem for which the subprocesses are to be created.
		/// </param>
		/// <returns></returns>
		protected bool createSubProcessInstances(CWorkItem workItem)
		{
			bool retVal = false;
			ArrayList groupByList = new ArrayList();

			// Numbering continues from the stored count, so entering again only adds items; from 3
			// with two new items, indexes 3 and 4 are created and the count becomes 5.
			int from = workItem.MultiInstanceCurrentCount, to = from;

			var subprocessList = new Hashtable();

			ArrayList listFromScope = null;
			PrireNor.EntityManager.CEntitiesList listFromLegacy = null;

			PrireNor.EntityManager.CFact fact = null;
			if (iMultiInstanceFactId != 0)
			{
				fact = workItem.Process.ApplicationEntity.FactsID[iMultiInstanceFactId];
			}
			if (workItem.Process.ProcessDefinition.SupportsScopes)
			{
				if (string.IsNullOrEmpty(multiInstanceXPath))
				{
					listFromScope = PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(workItem.Scope.getXPath(fact.Name));
				}
				else
				{
					listFromScope =
						PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(
							workItem.Scope.getXPath(multiInstanceXPath));
				}
			}
			else
			{
				listFromLegacy = fact.ChildEntities;
			}

			//no grouping, just simple instantiation
			if (iMultiInstanceGroupByAttribId == 0)
			{
				// Register entry for loop
				if (workItem.Process.ProcessDefinition.SupportsScopes)
				{
					foreach (EntityManager.Entities.BaseEntity entity in listFromScope)
					{
						// Registration returns false for an item that is already registered, so
						// the same list entry never starts a second sub-case.
						if (registerSubProcessEntry(workItem, (long)entity.getId()))
						{
							subprocessList.Add(to, entity);
							to++;
						}
					}
				}
				else
				{
					foreach (EntityManager.CEntity entity in listFromLegacy)
					{
						if (registerSubProcessEntry(workItem, Convert.ToInt64(entity.SurrogateKeyValue)))
						{
							subprocessList.Add(to, entity);
							to++;
						}
					}
				}

				// The count and ended counter are saved before any sub-case starts, so the
				// sub-cases see the new total.
				workItem.MultiInstanceCurrentCount = to;
				workItem.MultiInstanceEnded = 0;
				workItem.persistWorkItem(false);

				for (int icnt = from; icnt < to; icnt++)
				{
					retVal = true;

					if (workItem.Process.ProcessDefinition.SupportsScopes)
					{
						var entity = (EntityManager.Entities.BaseEntity)subprocessList[icnt];
						if (string.IsNullOrEmpty(multiInstanceXPath))
						{
							createSubProcess(workItem,
								entity.getSurrogateKey(),
								fact.Name + "[id=" + entity.id + "]");
						}
						else
						{
							string xpath;
							// The last bracketed filter is cut from the XPath and replaced by an
							// id filter, so "items[x]" becomes "items[id=7]".
							if (multiInstanceXPath.LastIndexOf("[") >= 0)
							{
								var index = multiInstanceXPath.LastIndexOf("[");
								var length = multiInstanceXPath.LastIndexOf("]") - index + 1;
								xpath = multiInstanceXPath.Remove(multiInstanceXPath.LastIndexOf("["), length);
							}
							else
							{
								xpath = multiInstanceXPath;
							}
							createSubProcess(workItem,
								entity.getSurrogateKey(),
								xpath + "[id=" + entity.id + "]");
						}
					}
					else
					{
						var entity = (EntityManager.CEntity)subprocessList[icnt];
						createSubProcess(workItem,
							entity.SurrogateKey,
							entity.SurrogateKeyValue);
					}
				}
			}
			else
			{
				// Register entry for loop
				string receiveId = string.Empty;
				if (workItem.Process.ProcessDefinition.SupportsScopes)
				{
					if (string.IsNullOrEmpty(multiInstanceXPath))
					{
						receiveId = workItem.Process.ApplicationEntity.FactsID[iMultiInstanceFactId]
						.RightEntity.AttributesID[iMultiInstanceGroupByAttribId].Name;
					}
					else
					{
						receiveId =
							BACEntityManagerUtil.GetEMEntityXPath(workItem.Process.ApplicationEntity,
								BACEntityManagerUtil.convertXPathToMetadata(multiInstanceXPath)).AttributesID[iMultiInstanceGroupByAttribId].Name;
					}

					foreach (EntityManager.Entities.BaseEntity entity in listFromScope)
					{
						// Relation values are compared by their id, because separate entity
						// objects would never be equal in groupByList.
						var value = entity.getXPath(receiveId);
						if (value is EntityManager.Entities.BaseEntity)
						{
							value = entity.getXPath(receiveId + ".id");
						}
						// Only the first item of each group value is registered and creates a
						// sub-case; later items with the same value are skipped.
						if (!groupByList.Contains(value))
						{
							groupByList.Add(value);
							if (registerSubProcessEntry(workItem, (long)entity.getId()))
							{
								subprocessList.Add(to, entity);
								to++;
							}
						}
					}
				}
				else
				{
					foreach (EntityManager.CEntity entity in listFromLegacy)
					{
						var value = entity.AttributesID[iMultiInstanceGroupByAttribId].Value;
						if (!groupByList.Contains(value))
						{
							groupByList.Add(value);
							if (registerSubProcessEntry(workItem, Convert.ToInt64(entity.SurrogateKeyValue)))
							{
								subprocessList.Add(to, entity);
								to++;
							}
						}
					}
				}
				// Unlike the ungrouped path, MultiInstanceEnded is not reset here.
				workItem.MultiInstanceCurrentCount = to;
				workItem.persistWorkItem(false);

				for (int icnt = from; icnt < to; icnt++)
				{
					retVal = true;
					if (workItem.Process.ProcessDefinition.SupportsScopes)
					{
						var entity = (EntityManager.Entities.BaseEntity)subprocessList[icnt];
						if (string.IsNullOrEmpty(multiInstanceXPath))
						{
							createSubProcess(workItem,
								entity.getSurrogateKey(),
								fact.Name + "[id=" + entity.id + "]",
								receiveId,
								entity.getXPath(receiveId));
						}
						else
						{
							string xpath;
							if (multiInstanceXPath.LastIndexOf("[") >= 0)
							{
								var index = multiInstanceXPath.LastIndexOf("[");
								var length = multiInstanceXPath.LastIndexOf("]") - index + 1;
								xpath = multiInstanceXPath.Remove(multiInstanceXPath.LastIndexOf("["), length);
							}
							else
							{
								xpath = multiInstanceXPath;
							}
							createSubProcess(workItem,
								entity.getSurrogateKey(),
								xpath + "[id=" + entity.id + "]",
								receiveId,
								entity.getXPath(receiveId));
						}
					}
					else
					{
						var entity = (EntityManager.CEntity)subprocessList[icnt];
						createSubProcess(workItem,
							entity.SurrogateKey,
							entity.SurrogateKeyValue,
							entity.AttributesID[iMultiInstanceGroupByAttribId].Name,
							entity.AttributesID[iMultiInstanceGroupByAttribId].Value);
					}
				}
			}

			// For message-event sub-cases the parent goes on at once, a single time for the whole
			// batch, because createSubProcess skips this step for multi-instance calls.
			if (SubProcessTypeToCreate == ESubProcessType.MESSAGE_EVENT)
			{
				workItem.Process.doTransitions(workItem, workItem.Task.Transitions, false);
			}

			workItem.persistWorkItem(false);

			return retVal;
		}

		/// <summary>
		///   Creates a subprocess instance.
		/// </summary>	
		/// <param name="workItem">Parent process work item</param>
		/// <param name="sTargetAttribName">Targetattribute name on parent process to insert subprocess instance</param>
		/// <param name="oTargetAttribValue">Target attribute value on parent process to insert subprocess instance. Usually it's the idCase</param>
		protected void createSubProcess(CWorkItem workItem, string sTargetAttribName, object oTargetAttribValue)
		{
			createSubProcess(workItem, sTargetAttribName, oTargetAttribValue, string.Empty, null);
		}

		/// <summary>
		///   Creates a subprocess instance.
		/// </summary>	
		/// <param name="workItem">Parent process work item</param>
		/// <param name="sTargetAttribName">Target attribute name on parent process to insert subprocess instance</param>
		/// <param name="oTargetAttribValue">Target attribute value on parent process to insert subprocess instance. Usually it's the idCase</param>
		/// <param name="sGroupByAttribName">Group by attribute name</param>
		/// <param name="oGroupByAttribValue">Subprocess are grouped by those instance wich have the same 'Group by attrib value'</param>
		protected void createSubProcess(CWorkItem workItem, string sTargetAttribName, object oTargetAttribValue, string sGroupByAttribName, object oGroupByAttribValue)
		{
			if (!IsAsynchTask)
			{
				createSubProcess(workItem, sTargetAttribName, oTargetAttribValue, sGroupByAttribName, oGroupByAttribValue, true);
			}
			else
			{
				CSubProcessContext context = new CSubProcessContext();
				context.TargetAttributeName = sTargetAttribName;
				context.TargetAttributeValue = oTargetAttribValue;
				context.GroupByAttributeName = sGroupByAttribName;
				context.GroubByAttributeValue = oGroupByAttribValue;
				// The asynchronous path marks the context as multi-instance so the deferred
				// creation treats it the same way.
				context.IsMultiInstance = true;
				createAsynchSubProcess(workItem, context);
			}
		}

		/// <summary>
		///   Registers this subprocess multi instance entry into DB
		/// </summary>
		/// <param name="workItem"></param>
		/// <param name="oKey"></param>
		/// <returns>
		///   <c>true</c>
		///   if entry has been registered, otherwise <c>false</c>
		/// </returns>
		protected bool registerSubProcessEntry(CWorkItem workItem, long oKey)
		{
			// The key is unique per case and task; a false return means this entry was already
			// registered.
			return _taskDA.RegisterSubProcessEntry(workItem.Process.Id, workItem.Task.Id, oKey, false, 0);
		}

		#endregion
	}
}
