namespace PrireNor.BusinessEntities.Processes
{     
     /// <summary>
     /// Tipos de condiciones para la definición de la condición de flujo
     /// </summary>
     public enum FlowCondition
     {          
          /// <summary>
          /// Numbered from 1. None is 2 and is not the default of an unset field.
          /// </summary>
          All = 1,
          None = 2,
          One = 3,
          Variable = 4
     }
}
