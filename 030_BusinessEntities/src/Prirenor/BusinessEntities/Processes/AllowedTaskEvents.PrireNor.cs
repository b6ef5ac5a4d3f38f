using System;

namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// These are the allowed events on each kind of task
     /// </summary>
     /// <remarks>
     /// None: In this kind of tasks the user can't define any type of event
     /// OnEntry: The user can only define the onEntry event
     /// OnExit: The user can only define the onExit event
     /// Automatic: The tasks can manage the automatic events: OnEntry and OnExit
     /// All: This kind of task can manage all type of events
     /// OnTimer: The kind of tasks that can handle the on timer events
     /// </remarks>
     [Flags()]
     public enum AllowedTaskEvents
     {
          /// <summary>
          /// Flags values must stay distinct powers of two so they can be combined. For example,
          /// OnEnter | OnExit = 1 | 4 = 5 = AutomaticEvents.
          /// </summary>
          None = 0,
          OnEnter = 1,
          OnSave = 2,
          OnExit = 4,
          /// <summary>
          /// Automatic events of a case: OnEnter, OnExit
          /// </summary>
          AutomaticEvents = OnEnter | OnExit,
          /// <summary>
          /// OnTimer is 8, placed after the composite AutomaticEvents. The next free single bit
          /// after OnRollBack is 512.
          /// </summary>
          OnTimer = 8,
          /// <summary>
          /// Enter, save, exit and timer events of a case
          /// </summary>
          ManualEvents = OnEnter | OnSave | OnExit | OnTimer,        
          /// <summary>
          /// ManualEvents is 1 + 2 + 4 + 8 = 15, and the events from here on lie outside it.
          /// </summary>
          OnBackExit = 16,
          OnBackEnter = 32,
          OnTerminate = 64,
          OnCommit = 128,
          OnRollBack = 256,
          /// <summary>
          /// Allowed events in an automatic tasks
          /// </summary>
          AutomaticTaskEvents = OnEnter | OnExit | OnCommit | OnRollBack
     }
}
