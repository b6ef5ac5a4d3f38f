// Port of 086's IOneParameterConditionSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using System.Text;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Serializer base for one parameter conditions (One parameter Conditions)
    /// </summary>
    public interface IOneParameterConditionSerializer : IConditionSerializer
    {
        /// <summary>
        /// Overload for one-parameter conditions, beside the IConditionVO version inherited from
        /// IConditionSerializer.
        /// </summary>
        string GetXmlCode(OneParameterConditionVO condition);
    }
}
