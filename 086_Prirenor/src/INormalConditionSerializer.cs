using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using System.Text;namespace PrireNor.DataServices.Rules.Policies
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
