using System;

namespace PrireNor.BusinessEntities.Rules
{    
     /// <summary>
     /// Datatypes of rules conditions
     /// </summary>
     public enum RuleDataType
     {
          /// <summary>
          /// Numbered from 1, so zero matches no data type.
          /// </summary>
          Object = 1,
          Int = 2,
          String = 3,
          Double = 4,
          DateTime = 5,
          Boolean = 6
     }
}
