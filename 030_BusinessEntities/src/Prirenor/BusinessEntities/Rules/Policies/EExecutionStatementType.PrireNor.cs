namespace PrireNor.BusinessEntities.Rules.Policies
{
     /// <summary>
     /// Defines the type of execution statements: simple (Set) or actions.
     /// </summary>
     public enum EExecutionStatementType
     {
          /// <summary>
          /// Numbered from 1, so zero matches no statement type.
          /// </summary>
          Set = 1,
          Action = 2
     }
}
