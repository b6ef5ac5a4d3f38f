using System;

namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// Types of multi-instance run mode.
     /// </summary>
     public enum MultiInstanceRunMode
     {          
          /// <summary>
          /// Numbered from 1, so an unset field is neither Parallel nor Sequential.
          /// </summary>
          Parallel = 1,          
          Sequential = 2
     } // End of Enum MultiInstanceRunMode

} // End of namespace PrireNor.BusinessEntities.Processes
