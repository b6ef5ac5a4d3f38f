/*
 * Serializes a two-argument condition as a condition element holding argument 1, the operator and
 * argument 2. It reads the element back by child position in that same order.
 */
using System.Xml;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
	public class NormalConditionSerializer : INormalConditionSerializer, IConditionSerializer
	{
		private ISerializerFactory _factory;
		public NormalConditionSerializer(ISerializerFactory factory)
		{
			_factory = factory;
		}

		public string GetXmlCode (NormalConditionVO condition)
		{
			IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();
			// conditionType is written so that ConditionSerializerFactory can pick the loader when
			// the XML is read.
			string xml = "<condition conditionType=\"1\">";
			xml += argumentSerializer.GetXmlCode(condition.Argument1);
			xml += condition.Operator.getXML();
			xml += argumentSerializer.GetXmlCode(condition.Argument2);
			xml += "</condition>";
			return xml;
		}
		public IConditionVO loadCondition(XmlNode conditionNode)
		{
			IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();
			NormalConditionVO normalCondition = new NormalConditionVO();
			normalCondition.Argument1 = argumentSerializer.loadArgument(conditionNode.ChildNodes[0]);
			normalCondition.Operator = XmlUtil.loadOperator(conditionNode.ChildNodes[1]);
			normalCondition.Argument2 = argumentSerializer.loadArgument(conditionNode.ChildNodes[2]);
			return normalCondition;
		}

		/// <summary>
		/// A condition that is not a NormalConditionVO becomes null through the as cast, and
		/// reading its Argument1 then throws NullReferenceException.
		/// </summary>
		string IConditionSerializer.GetXmlCode(IConditionVO condition)
		{
			return GetXmlCode(condition as NormalConditionVO);
		}

		System.Collections.ArrayList IConditionSerializer.loadConditions(XmlNode conditionsNode)
		{
			return null;
		}
	}
}
