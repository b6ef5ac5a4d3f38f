/*
 * Names seven task sub-types numbered 1 to 7; 0 matches none of them.
 */
namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// Task Sub Types
     /// </summary>
     public enum TaskSubType
     {
          User = 1,
          Service = 2,
          Send = 3,
          Receive = 4,
          Script = 5,
          Reference = 6,
          Manual = 7
     }
}
