/*
 * Models process activities (tasks and subprocesses) as objects that Newtonsoft.Json serializes
 * under fixed camel-case names, and provides a factory that picks the activity model class for
 * each TaskType. Each activity model exposes its discriminator strings (activityType, taskType,
 * elementType, flowNodeType and sometimes subProcessType) as getter-only constants, which
 * Newtonsoft still writes out. A few models instead compute one of these strings from the task.
 * The rest of the fields stay at their defaults until SetTaskValues copies them from a Prirenor
 * Task, so that call has to come before serialization for the JSON to carry task data. Some models
 * fetch extra data through a metadata helper or the data context while they are being filled.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using TaskType = Prirenor.BusinessEntities.Processes.TaskType;

namespace PrireNor.Analysis.ClientFacade.Reports
{	
	#region models
	internal class EventDefinition
	{
		/// <summary>
		/// Ignored when null, so a missing timer type drops the "timerDefinitionType" key entirely,
		/// while a null EventDefinitionType is still written as an explicit null.
		/// </summary>
		[JsonProperty(PropertyName = "timerDefinitionType", NullValueHandling = NullValueHandling.Ignore)]
		public string TimerDefinitionType { get; set; }
		[JsonProperty(PropertyName = "eventDefinitionType")]
		public string EventDefinitionType { get; set; }
	}

	/// <summary>
	/// Wraps one string so that it serializes as an object with a single "content" key rather than
	/// as a bare string.
	/// </summary>
	internal class Text
	{
		[JsonProperty(PropertyName = "content")]
		public string Content { get; set; }
	}

	/// <summary>
	/// Carries only a display name, serialized under "displayName".
	/// </summary>
	internal class DataStateItem
	{
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
	}

	#region ManualTask/ReceiveTask/SendTask/ScriptTask/ReferenceTask
	/// <summary>
	/// The factory maps three task types to this one class, so TaskType and ElementType are
	/// settable and are chosen in SetTaskValues rather than fixed in getters.
	/// </summary>
	internal class ManualTask : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get { return "Task"; }
		}
		[JsonProperty(PropertyName = "taskType")]
		public string TaskType { get; set; }
		[JsonProperty(PropertyName = "elementType")]
		public string ElementType { get; set; }
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Copies the shared flow fields from the task, then derives the two type strings from
		/// IsSingleton. For example, a singleton task yields taskType "Singleton" and elementType
		/// "SingletonTask", and any other task yields "Manual" and "ManualTask". Because the
		/// factory binds both singleton task types to this class, a singleton task whose
		/// IsSingleton is false is still written as a manual task.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			IsForCompensation = task.IsCompensation;
			// Start and completion quantities are fixed at 1 for every task, whatever the task
			// itself holds.
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			// Name and Id both come from the task Guid, so the two JSON fields always carry the
			// same string. The default Guid format is 32 hex digits in hyphenated groups.
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
			// Until this runs, TaskType and ElementType are null and would be serialized as null
			// values.
			TaskType = task.IsSingleton ? "Singleton" : "Manual";
			ElementType = task.IsSingleton ? "SingletonTask" : "ManualTask";
		}
		#endregion
	}

	/// <summary>
	/// All of the type strings are constants here, so SetTaskValues only needs to fill the identity
	/// and flow fields.
	/// </summary>
	internal class ReceiveTask : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get { return "Task"; }
		}

		[JsonProperty(PropertyName = "taskType")]
		public string TaskType
		{
			get { return "Receive"; }
		}

		[JsonProperty(PropertyName = "elementType")]
		public string ElementType
		{
			get { return "ReceiveTask"; }
		}
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Fills the same fields as ManualTask does, apart from the type strings, which are fixed
		/// for this class.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
		}
		#endregion
	}

	/// <summary>
	/// Identical in shape to ReceiveTask and differs only in its "Send" and "SendTask" constants.
	/// </summary>
	internal class SendTask : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get { return "Task"; }
		}

		[JsonProperty(PropertyName = "taskType")]
		public string TaskType
		{
			get { return "Send"; }
		}

		[JsonProperty(PropertyName = "elementType")]
		public string ElementType
		{
			get { return "SendTask"; }
		}
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Fills the identity and flow fields from the task, with both quantities fixed at 1 and
		/// the Guid used as both name and id.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
		}	
		#endregion
	}

	/// <summary>
	/// Same layout as the other fixed-type tasks, with "Script" and "ScriptTask" as its constants.
	/// </summary>
	internal class ScriptTask : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get { return "Task"; }
		}

		[JsonProperty(PropertyName = "taskType")]
		public string TaskType
		{
			get { return "Script"; }
		}

		[JsonProperty(PropertyName = "elementType")]
		public string ElementType
		{
			get { return "ScriptTask"; }
		}
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Fills the identity and flow fields from the task, with both quantities fixed at 1 and
		/// the Guid used as both name and id.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
		}	
		#endregion
	}
	
	/// <summary>
	/// Same layout as the other fixed-type tasks, with "Reference" and "ReferenceTask" as its
	/// constants.
	/// </summary>
	internal class ReferenceTask : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get { return "Task"; }
		}

		[JsonProperty(PropertyName = "taskType")]
		public string TaskType
		{
			get { return "Reference"; }
		}

		[JsonProperty(PropertyName = "elementType")]
		public string ElementType
		{
			get { return "ReferenceTask"; }
		}
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Fills the identity and flow fields from the task, with both quantities fixed at 1 and
		/// the Guid used as both name and id.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
		}	
		#endregion
	}

	/// <summary>
	/// The taskType is always "Service", but ElementType is settable because SetTaskValues decides
	/// it from task metadata.
	/// </summary>
	internal class ServiceTask : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get { return "Task"; }
		}
		[JsonProperty(PropertyName = "taskType")]
		public string TaskType
		{
			get { return "Service"; }
		}
		[JsonProperty(PropertyName = "elementType")]
		public string ElementType { get; set; }
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Unlike the other task models, filling this one reaches outside the task object, through
		/// a metadata lookup keyed by the task Guid.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
			// Reads the boolean "isBot" metadata property for this task's Guid. A true result
			// gives "BotTask" and anything else gives "ServiceTask", while taskType stays
			// "Service" in both cases.
			ElementType = PrireNor.WFES.WFE.CTaskMetadataHelper.GetBooleanPropertyValueFromTask(task.Guid, "isBot") ? "BotTask" : "ServiceTask";
		}
		#endregion
	}
	#endregion

	#region SubProcess Tasks
	/// <summary>
	/// A general subprocess model whose subProcessType starts from the task's own value and is
	/// replaced for embedded subprocesses.
	/// </summary>
	internal class SubProcessActivity : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "triggeredByEvent")]
		public bool TriggeredByEvent { get; set; }

		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType
		{
			get {return "SubProcess";}
		}

		[JsonProperty(PropertyName = "subProcessType")]
		public string SubProcessType { get; set; }

		[JsonProperty(PropertyName = "elementType")]
		public string ElementType
		{
			get { return "SubProcess"; }
		}
		#endregion

		#region IEventElement Members
		/// <summary>
		/// Holds the text form of task.AllowedEvents, and isParallelTriggerEvent mirrors the task's
		/// asynchronous flag.
		/// </summary>
		[JsonProperty(PropertyName = "triggerEventType")]
		public string TriggerEventType { get; set; }
		[JsonProperty(PropertyName = "isParallelTriggerEvent")]
		public bool IsParallelTriggerEvent { get; set; }
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		/// <summary>
		/// Only the member names reach the JSON, because SetTaskValues calls ToString on these
		/// values. For example, SubProcessXaEmb is written as "SubProcessXaEmb", not as its number.
		/// </summary>
		internal enum SubProcessGraphicalType
		{
			SubProcessXaEmb = 4,
			SubProcessEmb = 5
		}

		#region ITaskElement Members
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			// Whether the subprocess counts as triggered by an event is taken from whether the
			// task has transition conditions.
			TriggeredByEvent = task.HasTransitionConditions;
			TriggerEventType = task.AllowedEvents.ToString();
			// A null IsAsynchronousTask is treated as false, so only an explicit true marks the
			// trigger as parallel.
			IsParallelTriggerEvent = task.IsAsynchronousTask.HasValue &&  task.IsAsynchronousTask.Value;
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
			// Assigned first so that any task type other than Embebedsubprocess keeps the text
			// form of its own SubProcessType.
			SubProcessType = task.SubProcessType.ToString();
			// For an embedded subprocess the value is replaced. If IsTransactional and IsEmbedded
			// are both true the result is "SubProcessXaEmb", and if either one is false it is
			// "SubProcessEmb".
			if (task.TaskType == TaskType.Embebedsubprocess)
			{
				if (task.IsTransactional && task.IsEmbedded)
				{
					SubProcessType = SubProcessGraphicalType.SubProcessXaEmb.ToString();
				}
				else
				{
					SubProcessType = SubProcessGraphicalType.SubProcessEmb.ToString();
				}
			}
		}	
		#endregion
	}

	/// <summary>
	/// The factory binds TaskType.MultiinstanceSubprocess to this class. Its subProcessType is
	/// fixed at "SubProcessMulti", and its loop data is loaded by id when the task has a
	/// multi-instance property.
	/// </summary>
	internal class MultiInstanceParallelSubProcessActivity : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "triggeredByEvent")]
		public bool TriggeredByEvent { get; set; }

		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType 
		{
			get { return "SubProcess"; }
		}

		[JsonProperty(PropertyName = "subProcessType")]
		public string subProcessType 
		{
			get { return "SubProcessMulti"; }
		}

		[JsonProperty(PropertyName = "elementType")]
		public string  ElementType 
		{
			get { return "SubProcess"; }
		}
		#endregion

		#region IEventElement Members
		[JsonProperty(PropertyName = "triggerEventType")]
		public string TriggerEventType { get; set; }
		[JsonProperty(PropertyName = "isParallelTriggerEvent")]
		public bool IsParallelTriggerEvent { get; set; }
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType 
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		/// <summary>
		/// Ignored when null, so a task without multi-instance settings produces JSON with no
		/// "loopCharacteristics" key.
		/// </summary>
		[JsonProperty(PropertyName = "loopCharacteristics", NullValueHandling = NullValueHandling.Ignore)]
		public LoopCharacteristics LoopCharacteristic { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// The common fields are set before the multi-instance check, so they are filled even when
		/// the method returns early.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			TriggeredByEvent = task.HasTransitionConditions;
			TriggerEventType = task.AllowedEvents.ToString();
			IsParallelTriggerEvent = task.IsAsynchronousTask.HasValue && task.IsAsynchronousTask.Value;
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();

			// When the task has no multi-instance property id, the method stops with no loop data.
			if (!task.IdMultiInstanceProperty.HasValue)
			{
				// Assigning null explicitly also clears any loop data left on this instance by an
				// earlier call.
				LoopCharacteristic = null;
				return;
			}

			LoopCharacteristic = new LoopCharacteristics();

			// Loads the multi-instance settings from the data context using the id stored on the
			// task, rather than reading a navigation property on the task.
			var multiInstanceProperties = Prirenor.DataServices.DataContext.Processes.GetMultiInstanceProperty(task.IdMultiInstanceProperty.Value);
			// The complex behavior list is always created empty here.
			LoopCharacteristic.ComplexBehaviorDefinition = new List<string>();
			// Behavior holds the text form of the cardinality type.
			LoopCharacteristic.Behavior = multiInstanceProperties.LoopCardinalityType.ToString();
			LoopCharacteristic.Id = multiInstanceProperties.Guid.ToString();
			// A null IsSequential becomes false and a null LoopCardinalityInt becomes 0. For
			// example, settings with no cardinality give loopCounter 0.
			LoopCharacteristic.IsSequential = multiInstanceProperties.IsSequential.GetValueOrDefault();
			LoopCharacteristic.LoopCounter = multiInstanceProperties.LoopCardinalityInt.GetValueOrDefault();
		}
		#endregion
	}
	
	/// <summary>
	/// Its subProcessType is the constant "SubProcess". Loop data comes straight from
	/// task.MultiInstanceProperty, and because that key has no null handling it is always written.
	/// </summary>
	internal class MultiInstanceSequentialSubProcessActivity : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "triggeredByEvent")]
		public bool TriggeredByEvent { get; set; }

		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType 
		{
			get {return "SubProcess";}
		}

		[JsonProperty(PropertyName = "subProcessType")]
		public string subProcessType 
		{
			get {return "SubProcess";}
		}

		[JsonProperty(PropertyName = "elementType")]
		public string  ElementType 
		{
			get {return "SubProcess";}
		}
		#endregion

		#region IEventElement Members
		[JsonProperty(PropertyName = "triggerEventType")]
		public string TriggerEventType { get; set; }
		[JsonProperty(PropertyName = "isParallelTriggerEvent")]
		public bool IsParallelTriggerEvent { get; set; }
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		[JsonProperty(PropertyName = "loopCharacteristics")]
		public LoopCharacteristics LoopCharacteristic { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Sets the same event and flow fields as the parallel variant, then builds the loop data
		/// without any presence check.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			TriggeredByEvent = task.HasTransitionConditions;
			TriggerEventType = task.AllowedEvents.ToString();
			IsParallelTriggerEvent = task.IsAsynchronousTask.HasValue && task.IsAsynchronousTask.Value;
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();

			// task.MultiInstanceProperty must be non-null when this runs, otherwise reading
			// LoopCardinalityType throws a NullReferenceException. Null IsSequential and
			// LoopCardinalityInt become false and 0.
			LoopCharacteristic = new LoopCharacteristics
			{
				ComplexBehaviorDefinition = new List<string>(),
				Behavior = task.MultiInstanceProperty.LoopCardinalityType.ToString(),
				Id = task.MultiInstanceProperty.Guid.ToString(),
				IsSequential = task.MultiInstanceProperty.IsSequential.GetValueOrDefault(),
				LoopCounter = task.MultiInstanceProperty.LoopCardinalityInt.GetValueOrDefault()
			};
		}
		#endregion
	}

	/// <summary>
	/// Its subProcessType is the constant "Transaction", and it carries no loop data, so
	/// SetTaskValues fills only the event and flow fields.
	/// </summary>
	internal class TransactionSubProcessActivity : IActivityElement, IFlowElement
	{
		#region IActivityElement Members
		[JsonProperty(PropertyName = "triggeredByEvent")]
		public bool TriggeredByEvent { get; set; }

		[JsonProperty(PropertyName = "activityType")]
		public string ActivityType 
		{
			get {return "SubProcess";}
		}

		[JsonProperty(PropertyName = "subProcessType")]
		public string subProcessType 
		{
			get {return "Transaction";}
		}

		[JsonProperty(PropertyName = "elementType")]
		public string  ElementType 
		{
			get {return "SubProcess";}
		}
		#endregion

		#region IEventElement Members
		[JsonProperty(PropertyName = "triggerEventType")]
		public string TriggerEventType { get; set; }
		[JsonProperty(PropertyName = "isParallelTriggerEvent")]
		public bool IsParallelTriggerEvent { get; set; }
		#endregion

		#region IFlowElement Members
		[JsonProperty(PropertyName = "isForCompensation")]
		public bool IsForCompensation { get; set; }
		[JsonProperty(PropertyName = "startQuantity")]
		public int StartQuantity { get; set; }
		[JsonProperty(PropertyName = "completionQuantity")]
		public int CompletionQuantity { get; set; }
		[JsonProperty(PropertyName = "flowNodeType")]
		public string FlowNodeType
		{
			get { return "Activity"; }
		}
		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
		#endregion

		#region ITaskElement Members
		/// <summary>
		/// Sets the event fields, treating a null asynchronous flag as false, and then the usual
		/// identity and flow fields.
		/// </summary>
		public void SetTaskValues(Prirenor.BusinessEntities.Processes.Task task)
		{
			TriggeredByEvent = task.HasTransitionConditions;
			TriggerEventType = task.AllowedEvents.ToString();
			IsParallelTriggerEvent = task.IsAsynchronousTask.HasValue && task.IsAsynchronousTask.Value;
			IsForCompensation = task.IsCompensation;
			StartQuantity = 1;
			CompletionQuantity = 1;
			DisplayName = task.DisplayName;
			Name = task.Guid.ToString();
			Id = task.Guid.ToString();
		}
		#endregion
	}
	#endregion

	#region activity solver
	/// <summary>
	/// Gives FactoryBase the table that maps each TaskType to the IActivityElement implementation
	/// it should produce, with the dependency injector passed in through the constructor.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
	internal class ActivitySolverFactory : Prirenor.Injection.Factories.FactoryBase<TaskType, IActivityElement>, IActivitySolverFactory
	{
		#region Constructors
		public ActivitySolverFactory(IDependencyInjector injector) : base(injector) {}
		#endregion 

		#region FactoryBase
		/// <summary>
		/// Builds a new dictionary on every read, so each access returns a separate table and
		/// changes made to one copy do not persist.
		/// </summary>
		protected override System.Collections.Generic.Dictionary<TaskType, Prirenor.Injection.Factories.Bind.TypeBinding<IActivityElement>> Types
		{
			get
			{
				// The collection initializer adds entries one by one, so listing a TaskType twice
				// would throw ArgumentException when Types is read. Several keys may share one
				// class: ManualTask, Singletontask and Parallelsingletontask all resolve to
				// ManualTask, which tells them apart through IsSingleton.
				return new Dictionary<TaskType, Prirenor.Injection.Factories.Bind.TypeBinding<IActivityElement>>
					{
						{TaskType.NoneTask, Prirenor.Injection.Factories.Bind.To<NoneTask>()},
						{TaskType.ServiceTask, Prirenor.Injection.Factories.Bind.To<ServiceTask>()},
						{TaskType.SendTask, Prirenor.Injection.Factories.Bind.To<SendTask>()},
						{TaskType.ReceiveTask, Prirenor.Injection.Factories.Bind.To<ReceiveTask>()},
						{TaskType.ScriptTask, Prirenor.Injection.Factories.Bind.To<ScriptTask>()},
						{TaskType.ManualTask, Prirenor.Injection.Factories.Bind.To<ManualTask>()},
						{TaskType.Singletontask, Prirenor.Injection.Factories.Bind.To<ManualTask>()},
						{TaskType.Parallelsingletontask, Prirenor.Injection.Factories.Bind.To<ManualTask>()},
						{TaskType.ReusableSubprocess, Prirenor.Injection.Factories.Bind.To<ReusableSubProcess>()},
						{TaskType.Embebedsubprocess, Prirenor.Injection.Factories.Bind.To<SubProcessActivity>()},
						{TaskType.MultiinstanceSubprocess, Prirenor.Injection.Factories.Bind.To<MultiInstanceParallelSubProcessActivity>()},
						{TaskType.ConditionalTask, Prirenor.Injection.Factories.Bind.To<ConditionalTask>()},
					};
			}
		}
		#endregion
	}		
	#endregion
	#endregion
}
