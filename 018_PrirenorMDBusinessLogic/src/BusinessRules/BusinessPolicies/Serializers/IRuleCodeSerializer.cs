// Port of 086's IRuleCodeSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using System.Text;namespace Prirenor.Metadata.BusinessRules.Policies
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
