/*
 * Writes precondition code as XML and reads it back. A root element named by RootElement holds one
 * conditions element. That element's operator attribute is the conditions operator, and its
 * children are each condition's XML from the factory's condition serializer.
 * AssemblePreconditionCode parses that shape into a new PreconditionCodeVO and then calls
 * BuildPreconditionCodeContent on it.
 */
using System.Xml;
using System.IO;

using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
namespace PrireNor.DataServices.Rules.Policies
{
	public class PreconditionCodeSerializer : IPreconditionCodeSerializer
	{
		#region Attributes

		private ISerializerFactory _factory;

		#endregion

		#region Constructors

		public PreconditionCodeSerializer(ISerializerFactory factory)
		{
			_factory = factory;
		}

		#endregion

		#region IPreconditionCodeSerializer Members

		public string GetXmlCode(PreconditionCodeVO preconditionCode)
		{
			IConditionSerializer conditionSerializer = _factory.GetConditionSerializer();

			string result;
			result = "<" + preconditionCode.RootElement + ">";
			result += "<conditions operator=\"" + preconditionCode.ConditionsOperator + "\" >";
			foreach (IConditionVO condition in preconditionCode.Conditions)
			{
				result += conditionSerializer.GetXmlCode(condition);
			}
			result += "</conditions>";
			result += "</" + preconditionCode.RootElement + ">";

			return result;
		}

		public PreconditionCodeVO AssemblePreconditionCode(string code)
		{
			PreconditionCodeVO preconditionCode = new PreconditionCodeVO();
			loadPreconditionCode(preconditionCode,code);
			// This runs after loading, so it works on the parsed root name, operator and
			// conditions.
			preconditionCode.BuildPreconditionCodeContent();

			return preconditionCode;
		}

		#endregion

		#region Private Methods

		private void loadPreconditionCode(PreconditionCodeVO preconditionCode, string code)
		{
			IConditionSerializer conditionSerializer = _factory.GetConditionSerializer();

			XmlDocument preconditionCodeXml = new XmlDocument();
			preconditionCodeXml.XmlResolver = null;
			StringReader reader = new StringReader(code);
			preconditionCodeXml.Load(reader);

			// The document's first node is taken as the root and the root's first child as the
			// conditions element, so nothing may come before either of them.
			XmlNode rootNode = preconditionCodeXml.ChildNodes[0];
			preconditionCode.RootElement = rootNode.Name;

			XmlNode conditionsNode = rootNode.ChildNodes[0];

			preconditionCode.ConditionsOperator = XmlUtil.loadConditionsOperator(conditionsNode);
			preconditionCode.Conditions = conditionSerializer.loadConditions(conditionsNode);
		}

		#endregion
	}
}
