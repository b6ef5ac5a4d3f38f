/*
 * Routes conditions to the normal or one-parameter serializer in both directions, creating a fresh
 * serializer with the shared factory on each call. Writing dispatches on the condition's
 * ConditionType, and reading dispatches on the node's conditionType attribute. Any type other than
 * OneParameter, including a node without the attribute, is handled as Normal.
 */
using System.Xml;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
	public class ConditionSerializerFactory : IConditionSerializer
	{
		private ISerializerFactory _factory;
		public ConditionSerializerFactory(ISerializerFactory factory)
		{
			_factory = factory;
		}

		public string GetXmlCode(IConditionVO condition)
		{
			switch(condition.ConditionType)
			{
				case EConditionType.OneParameter:
					IOneParameterConditionSerializer oneParameterConditionSerializer = new OneParameterConditionSerializer(_factory);
					return oneParameterConditionSerializer.GetXmlCode(condition as OneParameterConditionVO);
				case EConditionType.Normal:
				default:
					INormalConditionSerializer normalConditionSerializer = new NormalConditionSerializer(_factory);
					return normalConditionSerializer.GetXmlCode(condition as NormalConditionVO);
			}
		}

		public IConditionVO loadCondition(XmlNode conditionNode)
		{
			switch(getConditionType(conditionNode))
			{
				case EConditionType.OneParameter:
					return new OneParameterConditionSerializer(_factory).loadCondition(conditionNode);
				case EConditionType.Normal:
				default:
					return new NormalConditionSerializer(_factory).loadCondition(conditionNode);
			}
		}

		/// <summary>
		/// The returned list keeps the order of the child nodes.
		/// </summary>
		public ArrayList loadConditions(XmlNode conditionsNode)
		{
			ArrayList conditions = new ArrayList();
			// Every child node is loaded. Any failure, such as a missing library function
			// (BusinessPolicyCantLoadException), reaches the caller, so no condition is dropped.
			foreach(XmlNode node in conditionsNode.ChildNodes)
			{
				IConditionVO condition = loadCondition(node);
				conditions.Add(condition);
			}
			return conditions;
		}

		/// <summary>
		/// A missing attribute means Normal, and a non-numeric value makes Convert.ToInt32 throw
		/// FormatException. For example, conditionType="2" is cast to the enum value 2, and any
		/// value that is not OneParameter falls to the default branch of the switch.
		/// </summary>
		private static EConditionType getConditionType(XmlNode conditionNode)
		{
			XmlAttribute xat = conditionNode.Attributes["conditionType"];
			if(xat==null)
				return EConditionType.Normal;
			else
				return(EConditionType) System.Convert.ToInt32(xat.Value);
		}
	}
}
