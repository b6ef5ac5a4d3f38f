namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// Actually this enum isn't supported for PrireNor because there isn't
     /// standalone subprocess.
     /// </summary>
     public enum SubProcessType
     {
          /// <summary>
          /// None is 3, not 0, so a zero value matches no subprocess type.
          /// </summary>
          Integrated = 1,
          StandAlone = 2,
          None = 3
     }
}
