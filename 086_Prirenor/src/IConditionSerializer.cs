using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using System.Collections;
using System.Xml;namespace PrireNor.DataServices.Rules.Policies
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
