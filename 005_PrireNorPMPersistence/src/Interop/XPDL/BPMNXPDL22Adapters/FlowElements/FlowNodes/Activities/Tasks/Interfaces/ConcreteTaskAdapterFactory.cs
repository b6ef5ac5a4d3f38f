/*
 * Maps BPMN task kinds and XPDL task classes to task adapters, giving one adapter instance per
 * task kind. The constructor builds a table of eight rows and checks that each adapter type
 * implements IConcreteTaskAdapter. It then indexes the same row objects twice: once by BPMN
 * TaskType and once by XPDL class. GetAdapterFromBpmn and GetAdapterFromXpdl look up a row and
 * resolve its adapter from the injection container on first use. They cache the adapter on the
 * row, so both lookups share it.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using Task = PrireNor.PM.BusinessEntities.XPDL22.Task;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces
{
    internal class ConcreteTaskAdapterFactory
    {
        /// <summary>
        /// One mapping row, holding a BPMN task kind, its XPDL class and its adapter type.
        /// ConcreteTaskAdapter starts null and is set on the first lookup of the row.
        /// </summary>
        private class ConcreteType
        {
            public TaskType TaskType { get; set; }
            public Type XpdlTaskType { get; set; }
            public Type ConcreteTaskAdapterType { get; set; }
            public IConcreteTaskAdapter ConcreteTaskAdapter { get; set; }
        }

        readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Both dictionaries hold the same ConcreteType objects, so an adapter cached through one
        /// lookup is returned by the other as well.
        /// </summary>
        Dictionary<TaskType, ConcreteType> _concreteBpmnTypes;
        Dictionary<Type, ConcreteType> _concreteXpdlTypes;
        
        public ConcreteTaskAdapterFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // The lookup dictionaries are filled only here, so they are ready before any Get
            // method can run.
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            List<ConcreteType> types = new List<ConcreteType>{
                new ConcreteType{TaskType = TaskType.Abstract, ConcreteTaskAdapterType = typeof(AbstractTaskAdapter), XpdlTaskType = typeof(Task)},
                new ConcreteType{TaskType = TaskType.BusinessRule, ConcreteTaskAdapterType = typeof(BusinessRuleTaskAdapter), XpdlTaskType = typeof(BusinessEntities.XPDL22.TaskBusinessRule)},
                new ConcreteType{TaskType = TaskType.Manual, ConcreteTaskAdapterType = typeof(ManualTaskAdapter), XpdlTaskType = typeof(BusinessEntities.XPDL22.TaskManual)},
                new ConcreteType{TaskType = TaskType.Receive, ConcreteTaskAdapterType = typeof(ReceiveTaskAdapter), XpdlTaskType = typeof(BusinessEntities.XPDL22.TaskReceive)},
                new ConcreteType{TaskType = TaskType.Script, ConcreteTaskAdapterType = typeof(ScriptTaskAdapter), XpdlTaskType = typeof(PrireNor.PM.BusinessEntities.XPDL.TaskScript)},
                new ConcreteType{TaskType = TaskType.Send, ConcreteTaskAdapterType = typeof(SendTaskAdapter), XpdlTaskType = typeof(BusinessEntities.XPDL22.TaskSend)},
                new ConcreteType{TaskType = TaskType.Service, ConcreteTaskAdapterType = typeof(ServiceTaskAdapter), XpdlTaskType = typeof(BusinessEntities.XPDL22.TaskService)},
                new ConcreteType{TaskType = TaskType.User, ConcreteTaskAdapterType = typeof(UserTaskAdapter), XpdlTaskType = typeof(BusinessEntities.XPDL22.TaskUser)},
            };

            //Validate all types are Task Adapters
            if (!types.TrueForAll(concreteType => typeof(IConcreteTaskAdapter).IsAssignableFrom(concreteType.ConcreteTaskAdapterType)))
            {
                // This check runs in the constructor, so a wrong adapter type in the table stops
                // the factory from being built at all. It does not wait for a lookup to fail.
                throw new InvalidCastException("All types must implement TaskAdapter");
            }

            // Keyed by BPMN task kind; for example, TaskType.User leads to the row whose adapter
            // type is UserTaskAdapter.
            _concreteBpmnTypes = UtilCommon.EnumerableToDictionary<ConcreteType, TaskType>(types, type => type.TaskType);
            // Keyed by the exact XPDL class. The Abstract row uses the XPDL22 Task class, which is
            // also the fallback that GetAdapterFromXpdl uses for a null item.
            _concreteXpdlTypes = UtilCommon.EnumerableToDictionary<ConcreteType, Type>(types, type => type.XpdlTaskType);
        }

        public IConcreteTaskAdapter GetAdapterFromBpmn(TaskType taskType)
        {
            ConcreteType concreteType;
            // Any task kind without a row throws here rather than returning null.
            if (!_concreteBpmnTypes.TryGetValue(taskType, out concreteType)) throw new ArgumentNullException(string.Format("Bpmn TaskType {0} not supported.", taskType));
            // The container is asked only once per row. After that, every caller gets the same
            // adapter instance.
            if (concreteType.ConcreteTaskAdapter == null)
            {
                concreteType.ConcreteTaskAdapter = (IConcreteTaskAdapter)_injectionContainer.Container.Resolve(concreteType.ConcreteTaskAdapterType);
            }
            return concreteType.ConcreteTaskAdapter;
        }

        public IConcreteTaskAdapter GetAdapterFromXpdl(object xpdlTaskItem)
        {
            // A null item is treated as a plain Task, so it gets the TaskType.Abstract adapter. Lookup
            // is by exact runtime type, so a subclass of a mapped XPDL class is not found.
            Type concreteXpdlType = xpdlTaskItem != null ? xpdlTaskItem.GetType() : typeof (Task);
            ConcreteType concreteType;
            // Any runtime type that is not a mapped XPDL class throws here.
            if (!_concreteXpdlTypes.TryGetValue(concreteXpdlType, out concreteType)) throw new ArgumentNullException(string.Format("Xpdl task Type {0} not supported.", concreteXpdlType));
            // This is the same cache check as in GetAdapterFromBpmn. Asking for TaskManual after
            // TaskType.Manual returns the adapter that is already resolved.
            if (concreteType.ConcreteTaskAdapter == null)
            {
                concreteType.ConcreteTaskAdapter =
                    (IConcreteTaskAdapter)_injectionContainer.Container.Resolve(concreteType.ConcreteTaskAdapterType);
            }
            return concreteType.ConcreteTaskAdapter;
        }
    }
}
