// Port of 086's INormalConditionSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using System.Text;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Serializer base for normal conditions (Two parameters conditions)
    /// </summary>
    public interface INormalConditionSerializer : IConditionSerializer
    {
        /// <summary>
        /// Overload for two-parameter conditions; the IConditionVO version inherited from the base
        /// still applies.
        /// </summary>
        string GetXmlCode(NormalConditionVO condition);
    }
}
