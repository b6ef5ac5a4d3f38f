using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using System.Text;namespace PrireNor.DataServices.Rules.Policies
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
