/*
 * Runs a user activity once per entity of a collection in the work item's scope. When a work item
 * enters without a multi-instance parent, it becomes the parent: getEntityList reads the
 * collection at MultiInstanceXPath and grows it to the loop cardinality, then createSubWorkitems
 * makes one child work item per entity, places that entity at TargetXPath in the child's scope and
 * enters it with the parent's id. A child entering the task takes the ordinary user-interaction
 * path of the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.WFE;

using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Processes;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using Prirenor.Archiving;

using Prirenor.DA;

using PrireNor.Log;
using Prirenor.DA.Defs;

namespace PrireNor.WFES
{
    using Prirenor.MD.BusinessEntities;
    using Prirenor.UtilCommon;

	public class UserActivityMultiInstance : CUserInteractionTask, IMultiInstance
	{
		private string _multiInstanceXPath;
		private int _idMultiInstanceProperty;
		private bool _sequential;
		private string _loopCardinalityXPath;
		private int? _loopCardinalityInteger;
        private MultInstanceCardinalityType _loopCardinalityType;        
		private int _orderByAttrib;
		private int _orderDirection;
		private bool _canClearPrevious;
		private string _targetXPath;
		private EMutiInstanceExitMode _exitMode;

        #region IMultiInstance Members

		/// <summary>
		/// Collection-driven cardinality is the default: the number of children equals the
		/// collection size unless another type is set.
		/// </summary>
		public UserActivityMultiInstance()
		{
			LoopCardinalityType = MultInstanceCardinalityType.CollectionDriven;
		}

		public string MultiInstanceXPath
		{
			get
			{
				return _multiInstanceXPath;
			}
			set
			{
				_multiInstanceXPath = value;
			}
		}
		public int IdMultiInstanceProperty
		{
			get
			{
				return _idMultiInstanceProperty;
			}
			set
			{
				_idMultiInstanceProperty = value;
			}
		}
		public bool IsSequential
		{
			get
			{
				return _sequential;
			}
			set
			{
				_sequential = value;
			}
		}

		public string LoopCardinalityXPath
		{
			get
			{
				return _loopCardinalityXPath;
			}
			set
			{
				_loopCardinalityXPath = value;
			}
		}


		public int? LoopCardinalityInteger
		{
			get
			{
				return _loopCardinalityInteger;
			}
			set
			{
				_loopCardinalityInteger = value;
			}
		}

		public MultInstanceCardinalityType LoopCardinalityType
		{
			get
			{
				return _loopCardinalityType;
			}
			set
			{
				_loopCardinalityType = value;
			}
		}

		public int OrderByAttrib
		{
			get
			{
				return _orderByAttrib;
			}
			set
			{
				_orderByAttrib = value;
			}
		}
		public int OrderDirection
		{
			get
			{
				return _orderDirection;
			}
			set
			{
				_orderDirection = value;
			}
		}
		public bool CanClearPrevious
		{
			get
			{
				return _canClearPrevious;
			}
			set
			{
				_canClearPrevious = value;
			}
		}
		public string TargetXPath
		{
			get
			{
				return _targetXPath;
			}
			set
			{
				_targetXPath = value;
			}
		}

		public EMutiInstanceExitMode ExitMode
		{
			get
			{
				return _exitMode;
			}
			set
			{
				_exitMode = value;
			}
		}

        #endregion

        /// <summary>
        /// Returns the entities that each get a child work item. Integer uses
        /// LoopCardinalityInteger, XPath reads an integer from the scope, and CollectionDriven
        /// leaves the collection as found. A null LoopCardinalityInteger makes both lifted
        /// comparisons below false, so the collection is kept as is.
        /// </summary>
        private List<BaseEntity> getEntityList(CWorkItem workItem)
		{

			//Obtiene el xpath de la colección de workitems que se van a crear
			string rootMultiInstanceXPath = MultiInstanceXPath;

			ArrayList lstCollection = BAPropertyUtils.getValueAsCollection(workItem.Scope.getXPath(rootMultiInstanceXPath));
			int? cantWorkItemsToCreate = 0;
			if (LoopCardinalityType == MultInstanceCardinalityType.Integer)
				cantWorkItemsToCreate = this.LoopCardinalityInteger;
			else if (LoopCardinalityType == MultInstanceCardinalityType.XPath)
			{
				int lResult = Convert.ToInt32(workItem.Scope.getXPath(LoopCardinalityXPath));
				if (lResult.IsNull())
					cantWorkItemsToCreate = 0;
				else
					cantWorkItemsToCreate = Convert.ToInt32(lResult);
			}

			if (LoopCardinalityType != MultInstanceCardinalityType.CollectionDriven)
			{
				// Too few items are filled up by adding relations: a cardinality of 5 over 3 items
				// adds 2, and then the collection is read again. A filtered XPath, one ending in
				// "]", cannot grow and throws instead.
				if (cantWorkItemsToCreate > lstCollection.Count)
				{
					//Si  la colección es de tipo ArrayList, por ejemplo una colección filtrada de una referencia o de una entidad, no se puede adicionar un
					//nuevo elemento.
					if (rootMultiInstanceXPath.EndsWith("]"))
					{
                        throw new WorkflowException((BaseApplicationException.ENumberError.INVALID_LOOP_CARDINALITY_FOR_FILTERED_XPATH), Prirenor.UtilCommon.CResources.GetResourceString("CMultiInstance_InvalidLoopCardinality", "The combination of a Filtered ArrayList with the Cardinality Type: \"Integer\" or \"XPath to Integer value\" is not valid."));
					}

					//Crear nuevos registros en la entidad o lista del scope y volver a obtenerlos

					int itemsNewsToAdd = cantWorkItemsToCreate.Value - lstCollection.Count;
					for (int i = 0; i < itemsNewsToAdd; i++)
					{
						workItem.Scope.addRelation(rootMultiInstanceXPath);
					}
					lstCollection = BAPropertyUtils.getValueAsCollection(workItem.Scope.getXPath(rootMultiInstanceXPath));
				}
				else if (cantWorkItemsToCreate < lstCollection.Count)
				{
                    // More items than the cardinality is an error rather than a truncation: a
                    // cardinality of 2 over 3 items throws.
                    throw new WorkflowException((BaseApplicationException.ENumberError.INVALID_LOOP_CARDINALITY_FOR_COUNT_XPATH), Prirenor.UtilCommon.CResources.GetResourceString("CMultiInstance_InvalidLoopCardinalityCount", String.Format("The number of the current elements is greater than the value calculated based on the Loop Cardinality Type XPath. xpath: {0} &lt; current elements: {1}", cantWorkItemsToCreate, lstCollection.Count)));
				}
			}

			if (lstCollection.Count == 0)
				return new List<BaseEntity>();

			var lstReturn = new List<BaseEntity>();
			// Each element is cast to BaseEntity; an element of another type throws
			// InvalidCastException.
			foreach (BaseEntity _e in lstCollection)
			{
				lstReturn.Add(_e);
			}

			return lstReturn;
		}


		/// <summary>
		/// The scope is committed after getEntityList so that relations it added are saved before
		/// any child is created. Each child gets the parent's own ParentWorkItemId and the parent
		/// work item, is persisted, checkpoints its scope, receives its entity at TargetXPath,
		/// enters the task with the parent id as multi-instance parent, and finally commits its
		/// scope data.
		/// </summary>
		private void createSubWorkitems(CWorkItem workItem)
		{
			List<BaseEntity> lstSubWorkitems = getEntityList(workItem);

			//Commit the relations count 
			workItem.Scope.commit();
			CProcess process = workItem.Process;
			// The task is looked up by this task's Id in the process definition, so the children
			// run the same task definition as the parent.
			CTask task = workItem.Process.ProcessDefinition.getTask(this.Id);


			string theXPath = MultiInstanceXPath;

			if (theXPath.EndsWith("]"))
				theXPath = theXPath.Substring(0, theXPath.LastIndexOf("["));

			foreach (BaseEntity _item in lstSubWorkitems)
			{
				CWorkItem newWorkItem = process.createWorkItem(task, DateTime.Now, workItem.ParentWorkItemId, workItem, workItem.Id);

                //Attach the new workitem on the database, 
				newWorkItem.persistWorkItem(false);

				//Save the current scope 
				newWorkItem.Scope.checkPoint();

				//Set the xpath of the item in the new scope
				newWorkItem.Scope.setXPath(TargetXPath, _item);

				//1. el parentWorkItemId del nuevo WorkItem debe ser el mismo que el del workitem padre
				//2. el MultiInstanceParentWorkItemId debe ser el ID del workitem padre

                newWorkItem.processEnter(false, Id, 0, workItem.Id);

				//Commit the scope with all changes
				newWorkItem.Scope.commitData();
            }
		}


		/// <summary>
		/// A ParentMultiInstanceWorkItemId of 0 identifies the parent, which only spawns children
		/// and skips assignees, alarms and timers; children, whose parent id is nonzero, take the
		/// base enter path.
		/// </summary>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			if (workItem.ParentMultiInstanceWorkItemId == 0)
			{
				createSubWorkitems(workItem);
			}
			else
			{
				base.onEnter(tskEvtType, workItem);
			}
		}
	}
}
