using System;

namespace PrireNor.BusinessEntities.ECM
{
     /// <summary>
     /// Different ECM Job status that indicates is the Job is running
     /// </summary>
     public enum AsyncECMJobStatus
     {
          /// <summary>
          /// Numbered from 1, so zero means no status at all, not NOT_RUNNED.
          /// </summary>
          NOT_RUNNED = 1,
          RUNNING = 2,
          RUN_FINNISHED_OK = 3,
          RUN_FINNISHED_WITH_ERROR = 4,          
     } // End of Enum AsyncECMJobStatus
} // End of namespace PrireNor.BusinessEntities.ECM
