using System;

namespace PrireNor.BusinessEntities.Rules.Policies
{
     /// <summary>
     /// Type of changes that can be change in the system.
     /// </summary>
     public enum EPolicyChangeType
     {
          /// <summary>
          /// Values run from 1 to 9 with no gaps, and each entity has a creation value followed by
          /// its update value.
          /// </summary>
          DefinitionConstantUpdate = 1,
          PolicyRuleCreation = 2,
          PolicyRuleUpdate = 3,
          DecisionTableCreation = 4,
          DecisionTableUpdate = 5,
          PreconditionCreation = 6,
          PreconditionUpdate = 7,
          PolicyRuleTableCreation = 8,
          PolicyRuleTableUpdate = 9
     }
}
