// Port of PrireNor.DataServices.Rules.Policies.OneParameterConditionSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System.Xml;
using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DA.Defs;

using XmlUtil = PrireNor.DataServices.Rules.Policies.XmlUtil;
namespace Prirenor.Metadata.BusinessRules.Policies
{
	/// <summary>
	/// Serializes a condition with one argument and an operator. Its child order is argument 1,
	/// then operator, read back by position.
	/// </summary>
	public class OneParameterConditionSerializer : IOneParameterConditionSerializer, IConditionSerializer
	{
		private ISerializerFactory _factory;
		public OneParameterConditionSerializer(ISerializerFactory factory)
		{
			_factory = factory;
		}

		public string GetXmlCode (OneParameterConditionVO condition)
		{
			IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();
			// Type 2 is the value ConditionSerializerFactory reads back to choose this serializer.
			string xml = "<condition conditionType=\"2\" >";
			xml += argumentSerializer.GetXmlCode(condition.Argument1);
			xml += condition.Operator.getXML();
			xml += "</condition>";
			return xml;
		}
		public IConditionVO loadCondition(XmlNode conditionNode)
		{
			// Reading goes through 086's serializers (PrireNor.DataServices.Rules.Policies) on the
			// PrireNor.BusinessEntities value objects; this port only writes XML.
			throw new System.NotSupportedException("Policy XML is read by PrireNor.DataServices.Rules.Policies.");
		}

		string IConditionSerializer.GetXmlCode(IConditionVO condition)
		{
			return GetXmlCode(condition as OneParameterConditionVO);
		}

		/// <summary>
		/// Returns null. Condition lists are loaded through ConditionSerializerFactory.
		/// </summary>
		System.Collections.ArrayList IConditionSerializer.loadConditions(XmlNode conditionsNode)
		{
			return null;
		}
	}
}
