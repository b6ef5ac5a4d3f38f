namespace PrireNor.BusinessEntities.Rules.Policies
{
     /// <summary>
     /// Defines the types of definitions: constant or xpath.
     /// </summary>
     public enum EDefinitionType
     {
          /// <summary>
          /// Numbered from 1, so zero matches no definition type.
          /// </summary>
          Constant = 1,
          XPath = 2
     }
}
