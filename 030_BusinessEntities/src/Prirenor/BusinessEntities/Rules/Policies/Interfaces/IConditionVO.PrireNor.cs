using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies.Interfaces
{   
     /// <summary>
     /// Static configuration for a product expression. 
     /// This interface will be implemented by classes not classified as correct. 
     /// </summary>
     public interface IConditionVO
     {
          /// <summary>
          /// Operator can be set, but ConditionType is read-only and fixed by the implementing
          /// class.
          /// </summary>
          OperatorVO Operator { get; set; }
          /// <summary>
          /// When this is OneParameter, the condition holds only the definition and has no second
          /// member.
          /// </summary>
          EConditionType ConditionType {get;}

          /// <summary>
          /// All arguments that have an output or input compatible type.
          /// </summary>
          /// <returns>ArrayList of ArgumentVO</returns>
          ArrayList getArguments();
          /// <summary>
          /// All arguments included by its argument type.
          /// </summary>
          /// <returns>Hashtable</returns>
          Hashtable getVocabularyData();

          /// <summary>
          /// Statement of the object in a string format.
          /// </summary>
          /// <returns>String</returns>
          string getStringValue();
     }
}
