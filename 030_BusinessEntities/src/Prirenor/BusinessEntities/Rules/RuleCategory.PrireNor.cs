using System;

namespace PrireNor.BusinessEntities.Rules
{    
     /// <summary>
     /// Rule category according to the expression complexity. 
     /// </summary>
     public enum RuleCategory
     {
          /// <summary>
          /// All is 7, equal to 1 | 2 | 4, but the enum has no Flags attribute.
          /// </summary>
          Scripting = 1,
          Boolean = 2,
          RadicationNumber = 3,
          UserSet = 4,
          All = 7
     }
}
