/*
 * Defines a closed set of task kinds as shared instances of a class rather than as an enum. Each
 * instance holds an integer id, a display name and the matching TaskTypeDefinition value. The
 * attributes map the id and the name onto columns of the constant table TaskType, while Type has
 * no column attribute. Constants turns a stored id back into its shared instance through a map
 * that is filled on its first read and reused after that. Adding a kind means declaring a field
 * and also adding it to that map, with an id not used before.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.Data.Common;

using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant {
    /// <summary>
    /// Binds the class to the TaskType table with content kind TableContentType.Constant; the two
    /// properties with ColumnAttribute below name the columns that carry each instance's id and
    /// name.
    /// </summary>
    [TableAttribute("TaskType", TableContentType.Constant)]
    public class TaskType {
        /// <summary>
        /// Ids run from 1 to 41 in declaration order with no gaps, and each name string equals both
        /// its field name and its TaskTypeDefinition member name; a new entry needs an unused id,
        /// since Constants keys its map by Id.
        /// </summary>
        public static readonly TaskType StartState = new TaskType(1, "StartState", TaskTypeDefinition.StartState);
        public static readonly TaskType ManualState = new TaskType(2, "ManualState", TaskTypeDefinition.ManualState);
        public static readonly TaskType AutoState = new TaskType(3, "AutoState", TaskTypeDefinition.AutoState);
        public static readonly TaskType Checkpoint = new TaskType(4, "Checkpoint", TaskTypeDefinition.Checkpoint);
        public static readonly TaskType Decision = new TaskType(5, "Decision", TaskTypeDefinition.Decision);
        public static readonly TaskType TerminateState = new TaskType(6, "TerminateState", TaskTypeDefinition.TerminateState);
        public static readonly TaskType SubProcess = new TaskType(7, "SubProcess", TaskTypeDefinition.SubProcess);
        public static readonly TaskType Split = new TaskType(8, "Split", TaskTypeDefinition.Split);
        public static readonly TaskType XOrJoin = new TaskType(9, "XOrJoin", TaskTypeDefinition.XOrJoin);
        public static readonly TaskType Module = new TaskType(10, "Module", TaskTypeDefinition.Module);
        public static readonly TaskType Wait = new TaskType(11, "Wait", TaskTypeDefinition.Wait);
        public static readonly TaskType Event = new TaskType(12, "Event", TaskTypeDefinition.Event);
        public static readonly TaskType ConditionalJoin = new TaskType(13, "ConditionalJoin", TaskTypeDefinition.ConditionalJoin);
        public static readonly TaskType SubProcessMultiInstance = new TaskType(14, "SubProcessMultiInstance", TaskTypeDefinition.SubProcessMultiInstance);
        public static readonly TaskType AndSplit = new TaskType(15, "AndSplit", TaskTypeDefinition.AndSplit);
        public static readonly TaskType XOrSplit = new TaskType(16, "XOrSplit", TaskTypeDefinition.XOrSplit);
        public static readonly TaskType TokenCollector = new TaskType(17, "TokenCollector", TaskTypeDefinition.TokenCollector);
        public static readonly TaskType Synchronizator = new TaskType(18, "Synchronizator", TaskTypeDefinition.Synchronizator);
        public static readonly TaskType Option = new TaskType(19, "Option", TaskTypeDefinition.Option);
        public static readonly TaskType ActivityMultiInstance = new TaskType(20, "ActivityMultiInstance", TaskTypeDefinition.ActivityMultiInstance);
        public static readonly TaskType Singleton = new TaskType(21, "Singleton", TaskTypeDefinition.Singleton);
        public static readonly TaskType Annotation = new TaskType(22, "Annotation", TaskTypeDefinition.Annotation);
        public static readonly TaskType ComplexGateway = new TaskType(23, "ComplexGateway", TaskTypeDefinition.ComplexGateway);
        public static readonly TaskType CancellationException = new TaskType(24, "CancellationException", TaskTypeDefinition.CancellationException);
        public static readonly TaskType ErrorEndEvent = new TaskType(25, "ErrorEndEvent", TaskTypeDefinition.ErrorEndEvent);
        public static readonly TaskType CompensationEndEvent = new TaskType(26, "CompensationEndEvent", TaskTypeDefinition.CompensationEndEvent);
        public static readonly TaskType CompensationIntEvent = new TaskType(27, "CompensationIntEvent", TaskTypeDefinition.CompensationIntEvent);
        public static readonly TaskType Group = new TaskType(28, "Group", TaskTypeDefinition.Group);
        public static readonly TaskType StartTimer = new TaskType(29, "StartTimer", TaskTypeDefinition.StartTimer);
        public static readonly TaskType LinkEvent = new TaskType(30, "LinkEvent", TaskTypeDefinition.LinkEvent);
        public static readonly TaskType MessageStartEvent = new TaskType(31, "MessageStartEvent", TaskTypeDefinition.MessageStartEvent);
        public static readonly TaskType MessageIntEvent = new TaskType(32, "MessageIntEvent", TaskTypeDefinition.MessageIntEvent);
        public static readonly TaskType MessageEndEvent = new TaskType(33, "MessageEndEvent", TaskTypeDefinition.MessageEndEvent);
        public static readonly TaskType SignalStartEvent = new TaskType(34, "SignalStartEvent", TaskTypeDefinition.SignalStartEvent);
        public static readonly TaskType SignalIntEvent = new TaskType(35, "SignalIntEvent", TaskTypeDefinition.SignalIntEvent);
        public static readonly TaskType SignalEndEvent = new TaskType(36, "SignalEndEvent", TaskTypeDefinition.SignalEndEvent);
        public static readonly TaskType SendTask = new TaskType(37, "SendTask", TaskTypeDefinition.SendTask);
        public static readonly TaskType ReceiveTask = new TaskType(38, "ReceiveTask", TaskTypeDefinition.ReceiveTask);
        public static readonly TaskType ManualTask = new TaskType(39, "ManualTask", TaskTypeDefinition.ManualTask);
        public static readonly TaskType ScriptTask = new TaskType(40, "ScriptTask", TaskTypeDefinition.ScriptTask);
        public static readonly TaskType DataObject = new TaskType(41, "DataObject", TaskTypeDefinition.DataObject);

        /// <summary>
        /// Backing store for Constants; it stays null until the first read of that property, and
        /// nothing in this class resets it afterwards.
        /// </summary>
        private static CDictionary<int, TaskType> _constants;

		/// <summary>
		/// Returns the map from id to instance, building it on the first call; a later call finds
		/// the field non-null and returns the same map object.
		/// </summary>
		public static CDictionary<int, TaskType> Constants {
			get {
				// The static readonly fields above are already set when this runs, because C# runs
				// a type's static field initializers before its static fields are first accessed,
				// so none of the values added here is null.
				if (_constants == null) {
					_constants = new CDictionary<int, TaskType>();
                    // Each Add must match a field declared above. A field left out here still
                    // exists but cannot be found by id. There are 41 Adds, one per field, keyed 1
                    // to 41.
                    _constants.Add(TaskType.StartState.Id, TaskType.StartState);
                    _constants.Add(TaskType.ManualState.Id, TaskType.ManualState);
                    _constants.Add(TaskType.AutoState.Id, TaskType.AutoState);
                    _constants.Add(TaskType.Checkpoint.Id, TaskType.Checkpoint);
                    _constants.Add(TaskType.Decision.Id, TaskType.Decision);
                    _constants.Add(TaskType.TerminateState.Id, TaskType.TerminateState);
                    _constants.Add(TaskType.SubProcess.Id, TaskType.SubProcess);
                    _constants.Add(TaskType.Split.Id, TaskType.Split);
                    _constants.Add(TaskType.XOrJoin.Id, TaskType.XOrJoin);
                    _constants.Add(TaskType.Module.Id, TaskType.Module);
                    _constants.Add(TaskType.Wait.Id, TaskType.Wait);
                    _constants.Add(TaskType.Event.Id, TaskType.Event);
                    _constants.Add(TaskType.ConditionalJoin.Id, TaskType.ConditionalJoin);
                    _constants.Add(TaskType.SubProcessMultiInstance.Id, TaskType.SubProcessMultiInstance);
                    _constants.Add(TaskType.AndSplit.Id, TaskType.AndSplit);
                    _constants.Add(TaskType.XOrSplit.Id, TaskType.XOrSplit);
                    _constants.Add(TaskType.TokenCollector.Id, TaskType.TokenCollector);
                    _constants.Add(TaskType.Synchronizator.Id, TaskType.Synchronizator);
                    _constants.Add(TaskType.Option.Id, TaskType.Option);
                    _constants.Add(TaskType.ActivityMultiInstance.Id, TaskType.ActivityMultiInstance);
                    _constants.Add(TaskType.Singleton.Id, TaskType.Singleton);
                    _constants.Add(TaskType.Annotation.Id, TaskType.Annotation);
                    _constants.Add(TaskType.ComplexGateway.Id, TaskType.ComplexGateway);
                    _constants.Add(TaskType.CancellationException.Id, TaskType.CancellationException);
                    _constants.Add(TaskType.ErrorEndEvent.Id, TaskType.ErrorEndEvent);
                    _constants.Add(TaskType.CompensationEndEvent.Id, TaskType.CompensationEndEvent);
                    _constants.Add(TaskType.CompensationIntEvent.Id, TaskType.CompensationIntEvent);
                    _constants.Add(TaskType.Group.Id, TaskType.Group);
                    _constants.Add(TaskType.StartTimer.Id, TaskType.StartTimer);
                    _constants.Add(TaskType.LinkEvent.Id, TaskType.LinkEvent);
                    _constants.Add(TaskType.MessageStartEvent.Id, TaskType.MessageStartEvent);
                    _constants.Add(TaskType.MessageIntEvent.Id, TaskType.MessageIntEvent);
                    _constants.Add(TaskType.MessageEndEvent.Id, TaskType.MessageEndEvent);
                    _constants.Add(TaskType.SignalStartEvent.Id, TaskType.SignalStartEvent);
                    _constants.Add(TaskType.SignalIntEvent.Id, TaskType.SignalIntEvent);
                    _constants.Add(TaskType.SignalEndEvent.Id, TaskType.SignalEndEvent);
                    _constants.Add(TaskType.SendTask.Id, TaskType.SendTask);
                    _constants.Add(TaskType.ReceiveTask.Id, TaskType.ReceiveTask);
                    _constants.Add(TaskType.ManualTask.Id, TaskType.ManualTask);
                    _constants.Add(TaskType.ScriptTask.Id, TaskType.ScriptTask);
                    _constants.Add(TaskType.DataObject.Id, TaskType.DataObject);
				}
				// Example: looking up key 5 in the returned map yields the Decision instance,
				// whose Type is TaskTypeDefinition.Decision.
				return _constants;
			}
		}
		/// <summary>
		/// These are set once in the constructor and only exposed through getters, so nothing in
		/// this class writes them after an instance is created.
		/// </summary>
		private int _id;
		private string _tskTpName;
		private TaskTypeDefinition _type;

		/// <summary>
		/// Private, so the forty-one fields above are the only instances code outside this class
		/// can get, which lets callers compare task types by reference as well as by Id.
		/// </summary>
		private TaskType(int idTaskType, string tskTpName, TaskTypeDefinition type) {
			_id = idTaskType;
            _tskTpName = tskTpName;
			_type = type;
		}

        #region Properties

        /// <summary>
        /// Maps to the idTaskType column, declared with CanBeNull = false; this value is also the
        /// key that Constants uses.
        /// </summary>
        [ColumnAttribute("idTaskType", CanBeNull=false)]
        public int Id { get { return _id; } }

        /// <summary>
        /// Maps to the tskTpName column, declared with CanBeNull = false; it holds the same text as
        /// the field name, for example "XOrJoin" for id 9.
        /// </summary>
        [ColumnAttribute("tskTpName", CanBeNull = false)]
        public string TskTpName { get { return _tskTpName; } }

		/// <summary>
		/// Carries no ColumnAttribute, unlike Id and TskTpName; it ties the instance to the
		/// TaskTypeDefinition member of the same name.
		/// </summary>
		public TaskTypeDefinition Type { get { return _type; } }

		#endregion

	}
}
