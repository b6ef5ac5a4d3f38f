using System;
namespace PrireNor.BusinessEntities.Processes
{ 
     /// <summary>
     /// Enum containing all allocation principles defined for activities.
     /// </summary>
     /// <remarks>
     ///  - FIFO: Fist In First Out
     ///  - LIFO: Last In First Out
     ///  - SPT: Shortest Processing Time
     ///  - LPT: Longest Processing Time
     ///  - SRPT: Shortest Remaining Processing Time
     ///  - LRPT: Longest Remaining Processing Time
     ///  - EDD: Earliest Due Date
     /// </remarks>
     public enum AllocationPrinciple
     {
          /// <summary>
          /// Numbered from 1, so zero matches no allocation principle. The order follows the
          /// remarks above.
          /// </summary>
          Fifo=1,
          Lifo=2,
          Spt=3,
          Lpt=4,
          Srpt=5,
          Lrpt=6,
          Edd=7
     }
}
