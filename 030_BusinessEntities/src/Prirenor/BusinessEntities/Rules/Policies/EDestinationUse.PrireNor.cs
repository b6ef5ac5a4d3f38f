namespace PrireNor.BusinessEntities.Rules.Policies
{
     /// <summary>
     /// To indicate if the destination in a policy is to set or get a variable.
     /// This can be done by already registered definitions in the policy definition files.
     /// </summary>
     public enum EDestinationUse
     {
          /// <summary>
          /// Get is 1 and Set is 2, so a zero value matches neither use.
          /// </summary>
          Get = 1,
          Set = 2
     }
}
