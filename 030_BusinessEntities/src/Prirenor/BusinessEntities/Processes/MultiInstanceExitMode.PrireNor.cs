namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// types of multi-instance exit rule
     /// </summary>
     public enum MultiInstanceExitMode
     {          
          /// <summary>
          /// Values start at 1, so zero matches no exit mode.
          /// </summary>
          AllTokens = 1,
          EachToken = 2,
          Variable = 3,
          One = 4
     }
}
