namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// Types of tasks
     /// </summary>
     public enum TaskType
     {
          /// <summary>
          /// Values run from 1 to 41 with no gaps. Append new task types at the end so stored
          /// numbers keep their meaning.
          /// </summary>
          Start = 1,
          UserInteraction = 2,
          Automatic = 3,
          AndJoin = 4,
          Decision = 5,
          Terminate = 6,
          SubProcess = 7,
          Split = 8,
          XOrJoin = 9,
          Module = 10,
          Wait = 11,
          Event = 12,
          ConditionalJoin = 13,
          SubProcessMultiInstance = 14,
          AndSplit = 15,
          XOrSplit = 16,
          TokenCollector = 17,
          Synchronizator = 18,
          Option = 19,
          ActivityMultiInstance = 20,
          Singleton = 21,
          Annotation = 22,
          ComplexGateway = 23,

          //New node-diagrams tasks
          CancellationException = 24,
          /// <summary>
          /// Values from 24 onward are the node-diagram event types, and their order fixes their
          /// stored numbers.
          /// </summary>
          ErrorEndEvent = 25,
          CompensationEndEvent = 26,
          CompensationIntEvent = 27,

          //Los nuevos nodos de grupo y de temporizador
          Group = 28,
          StartTimer = 29,

          /// <summary>
          /// Numbering continues without gaps after StartTimer.
          /// </summary>
          LinkEvent = 30,

          MessageStartEvent = 31,
          MessageIntEvent = 32,
          MessageEndEvent = 33,
          SignalStartEvent = 34,
          SignalIntEvent = 35,
          SignalEndEvent = 36,

          /// <summary>
          /// Send, Receive, Manual and Script also appear in TaskSubType with other numbers, so
          /// compare these values only within this enum.
          /// </summary>
          SendTask = 37,
          ReceiveTask = 38,
          ManualTask = 39,
          ScriptTask = 40,
          DataObject = 41,

          // Task kinds the data services query by number. 42, 43 (newer enum) and 50 (PlanActivity) are taken.
          BusinessRule = 44,
          UserFormExecution = 45,
          WebService = 46,
          BusinessRuleEntity = 47,
          StartProcess = 48,

          // BPMN task kinds Prirenor.MD.Services (ApplicationServices) accepts as valid tasks; their numbers
          // are unknown, so they take new values after the newer enum's 57.
          InBoundEvent = 58,
          CatchEvent = 59,
          ThrowEvent = 60,
          InvokeProcess = 61,
          ExpandedSubprocess = 62,
          EventSubprocess = 63
     }
}
