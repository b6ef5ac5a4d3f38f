namespace PrireNor.BusinessEntities.Entities
{
     /// <summary>
     ///Represents the cardinality of the relation between entities
     /// </summary>
     public enum FactRelationType
     {  
          /// <summary>
          /// Numbered from 1, so a zero value matches no cardinality.
          /// </summary>
          Single_Multiple=1,
          Multiple_Multiple=2,
          Single_Single=3
     }
}
