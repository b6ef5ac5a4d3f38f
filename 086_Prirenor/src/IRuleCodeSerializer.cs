using PrireNor.BusinessEntities.Rules.Policies;
using System.Text;namespace PrireNor.DataServices.Rules.Policies
{
    /// <summary>
    /// Serializer for rule code
    /// </summary>
    public interface IRuleCodeSerializer
    {
        /// <summary>
        /// Returns the XML text for a rule's code; nothing here reads it back.
        /// </summary>
        string GetXmlCode(RuleCodeVO ruleCode);
    }
}
