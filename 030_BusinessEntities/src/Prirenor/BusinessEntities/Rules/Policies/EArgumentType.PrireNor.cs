namespace PrireNor.BusinessEntities.Rules.Policies
{
     /// <summary>
     /// Types of arguments used in third members: definition, function and constant.
     /// </summary>
     public enum EArgumentType
     {
          /// <summary>
          /// Definition is 0 and so is the default of an unset argument type.
          /// </summary>
          Definition = 0,
          Function = 1,
          Constant = 2,
          XPath = 3
     }
}
