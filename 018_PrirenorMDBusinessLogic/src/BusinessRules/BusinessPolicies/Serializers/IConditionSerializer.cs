// Port of 086's IConditionSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using System.Collections;
using System.Xml;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Serializer base for conditions
    /// </summary>
    public interface IConditionSerializer
    {
        /// <summary>
        /// Accepts any condition through its interface type, so one call covers every condition
        /// kind.
        /// </summary>
        string GetXmlCode(IConditionVO condition);

        /// <summary>
        /// Recovers the condition from a node
        /// </summary>
        IConditionVO loadCondition(XmlNode conditionNode);

        /// <summary>
        /// Loads several conditions inside a conditions node (ie: AND,OR nodes)
        /// </summary>
        ArrayList loadConditions(XmlNode conditionsNode);
    }
}
