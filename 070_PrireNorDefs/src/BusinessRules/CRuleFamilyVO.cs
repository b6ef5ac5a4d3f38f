namespace PrireNor.Defs.BusinessRules
{
    /// <summary>
    /// A data class representing that rule family.
    /// </summary>
    public class CRuleFamilyVO
    {
        /// <summary>
        /// Family name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// family guid
        /// </summary>
        public System.Guid Id { get; set; }
    }
}
