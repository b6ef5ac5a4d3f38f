using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies.Interfaces
{
     /// <summary>
     /// Diferent type of execution statements, it can be assignment or actions.
     /// </summary>
     public interface IExecutionStatementVO
     {
          /// <summary>
          /// Read-only, so the kind of statement is fixed by the implementing class.
          /// </summary>
          EExecutionStatementType StatementType { get;}

          /// <summary>
          /// This returns the untyped Hashtable from System.Collections, so callers must cast each
          /// value they read.
          /// </summary>
          Hashtable getVocabularyData();
          /// <summary>
          /// Statement of the object in a string format.
          /// </summary>
          /// <returns>String</returns>
          string getStringValue();
     }
}
