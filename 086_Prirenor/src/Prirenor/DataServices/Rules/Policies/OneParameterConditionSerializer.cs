/*
 * Serializes a one-argument condition as a condition element holding argument 1 followed by the
 * operator. It reads the element back from child 0 and child 1 in that order.
 */
using System.Xml;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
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
			// conditionType lets ConditionSerializerFactory choose the loader on read, and no
			// second argument element is written.
			string xml = "<condition conditionType=\"2\" >";
			xml += argumentSerializer.GetXmlCode(condition.Argument1);
			xml += condition.Operator.getXML();
			xml += "</condition>";
			return xml;
		}
		public IConditionVO loadCondition(XmlNode conditionNode)
		{
			IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();
			OneParameterConditionVO oneParameterCondition = new OneParameterConditionVO();
			oneParameterCondition.Argument1 = argumentSerializer.loadArgument(conditionNode.ChildNodes[0]);
			oneParameterCondition.Operator = XmlUtil.loadOperator(conditionNode.ChildNodes[1]);
			return oneParameterCondition;
		}

		/// <summary>
		/// A condition that is not a OneParameterConditionVO becomes null through the as cast, and
		/// reading its Argument1 then throws NullReferenceException.
		/// </summary>
		string IConditionSerializer.GetXmlCode(IConditionVO condition)
		{
			return GetXmlCode(condition as OneParameterConditionVO);
		}

		System.Collections.ArrayList IConditionSerializer.loadConditions(XmlNode conditionsNode)
		{
			return null;
		}
	}
}
