using System;


namespace PrireNor.BusinessEntities.Processes
{
     //Type of milestone
     public enum MilestoneType
     {
          //Milestone at the beggining of the case
          CaseCreation = 1,

          //Milestone in the process
          Process = 2
     }
}
