// Port of PrireNor.DataServices.Rules.Policies.PreconditionCodeSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System.Xml;
using System.IO;

using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using XmlUtil = PrireNor.DataServices.Rules.Policies.XmlUtil;
namespace Prirenor.Metadata.BusinessRules.Policies
{
	/// <summary>
	/// Writes a precondition's conditions as XML; reading XML back into a PreconditionCodeVO throws
	/// NotSupportedException.
	/// </summary>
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
			// In SerializerFactory_Old this is a ConditionSerializerFactory, fetched once and used
			// for every condition in the loop.
			IConditionSerializer conditionSerializer = _factory.GetConditionSerializer();

			string result;
			// RootElement names both the opening and the closing tag, so the two always match; its
			// text is inserted as is.
			result = "<" + preconditionCode.RootElement + ">";
			// ConditionsOperator becomes the operator attribute text; an empty Conditions list
			// still writes an empty conditions element.
			result += "<conditions operator=\"" + preconditionCode.ConditionsOperator + "\" >";
			foreach (IConditionVO condition in preconditionCode.Conditions)
			{
				result += conditionSerializer.GetXmlCode(condition);
			}
			result += "</conditions>";
			result += "</" + preconditionCode.RootElement + ">";

			return result;
		}

		/// <summary>
		/// Because loadPreconditionCode throws NotSupportedException, this method throws as well
		/// and BuildPreconditionCodeContent is not reached.
		/// </summary>
		public PreconditionCodeVO AssemblePreconditionCode(string code)
		{
			PreconditionCodeVO preconditionCode = new PreconditionCodeVO();
			loadPreconditionCode(preconditionCode,code);
			preconditionCode.BuildPreconditionCodeContent();

			return preconditionCode;
		}

		#endregion

		#region Private Methods

		private void loadPreconditionCode(PreconditionCodeVO preconditionCode, string code)
		{
			// Reading goes through 086's serializers (PrireNor.DataServices.Rules.Policies) on the
			// PrireNor.BusinessEntities value objects; this port only writes XML.
			throw new System.NotSupportedException("Policy XML is read by PrireNor.DataServices.Rules.Policies.");
		}

		#endregion
	}
}
