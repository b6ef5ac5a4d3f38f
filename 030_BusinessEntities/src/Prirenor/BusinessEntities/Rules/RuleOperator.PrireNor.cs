using System;

namespace PrireNor.BusinessEntities.Rules
{   
     /// <summary>
     /// Enumeration which contains all the type of operations that can be done between variables. 
     /// </summary>
     public enum RuleOperator
     {
          #region Value Comparison              
          
          /// <summary>
          /// Symbol '=', enumeration type: RuleOperator.Equals
          /// </summary>
          Equals = 1,

          /// <summary>
          /// Symbol '&lt;', enumeration type: RuleOperator.Less
          /// </summary>
          Less = 2,

          /// <summary>
          /// Symbol '&gt;', enumeration type: RuleOperator.Greater
          /// </summary>
          Greater = 3,

          /// <summary>
          /// Symbol '&lt;=', enumeration type: RuleOperator.LessOrEquals
          /// </summary>
          LessOrEquals = 4,

          /// <summary>
          /// Symbol '&gt;=', enumeration type: RuleOperator.GreaterOrEquals
          /// </summary>
          GreaterOrEquals = 5,

          /// <summary>
          /// Symbol '!=', enumeration type: RuleOperator.NotEquals
          /// </summary>
          NotEquals = 6,

          /// <summary>
          /// Symbol 'LIKE', enumeration type: RuleOperator.Like
          /// </summary>
          Like = 7,    
     
          /// <summary>
          /// Symbol 'Is', enumeration type: RuleOperator.Is
          /// </summary>
          Is = 8,     
     
          /// <summary>
          /// Symbol 'IsNull', enumeration type: RuleOperator.IsNull
          /// </summary>
          IsNull = 9
     } // End of enum RuleOperator
     #endregion
}     // End of namespace     
