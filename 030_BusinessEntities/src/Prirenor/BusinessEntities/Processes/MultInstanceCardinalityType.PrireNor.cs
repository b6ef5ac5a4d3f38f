namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// How is the cardinality a the multiple instance determine
     /// 
     /// CollectionDriven: Collection Driven
     /// Integer: Mandatory integer value
     /// XPath: A value pattern to calculate the cardinality of the attributes that are XPath type.
     /// </summary>
     public enum MultInstanceCardinalityType
     {           
          /// <summary>
          /// Numbered from 1, so zero matches no cardinality type.
          /// </summary>
          CollectionDriven = 1,
          Integer = 2,
          XPath = 3
     }
}
