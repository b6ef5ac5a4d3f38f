namespace PrireNor.BusinessEntities.Rules.Policies
{
     /// <summary>
     /// Type of possible conditions.
     /// </summary>
     public enum EConditionType
     {
          /// <summary>
          /// Normal condition, definition, operator and second member.
          /// </summary>
          Normal = 1,
          /// <summary>
          /// One parameter condition: only the definition remains.
          /// </summary>
          OneParameter = 2
     }
}
