namespace PrireNor.BusinessEntities.Processes
{  
     /// <summary>
     /// Types of workflow (Process, Module and Subprocess)
     /// </summary>
     /// <remarks>
     /// - Process: General Process
     /// - Module: Saved process to be used as subprocess in different parts of the processes when is included. 
     /// - Subprocess: Process already included, just in the main process.
     /// </remarks>
     public enum WorkflowAccessType
     {          
          /// <summary>
          /// Numbered from 1. OnlySubProcess is the member the remarks call Subprocess.
          /// </summary>
          Process = 1,
          Module = 2,
          OnlySubProcess = 3
     }
}
