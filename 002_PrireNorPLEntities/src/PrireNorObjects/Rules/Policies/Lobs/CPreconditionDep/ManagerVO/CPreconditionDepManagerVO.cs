/*
 * Converts a precondition's stored byte array to a CPreconditionDepVO and back again. Deserialize
 * decodes the bytes as UTF-8 XML text and passes it to PreconditionCodeParser, which returns the
 * root element name, the conditions operator and one condition item per child node. Any advise in
 * the shared error list is given an Information inner advise that names the precondition, and the
 * loaded object is then discarded. Serialize rebuilds the XML by wrapping each item's fragment,
 * written by its type-specific parser, in the root and conditions elements, then encodes the text
 * as UTF-8.
 */
using System.Xml;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.VOs;

using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.ManagerVO
{
	/// <summary>
	/// CPreconditionDepManagerVO
	/// </summary>
	public class CPreconditionDepManagerVO : IValueObjectManager<Precondition, CPreconditionDepVO, byte[]>
	{
		#region Methods

		/// <summary>
		/// Deserialize
		/// </summary>
		/// <param name="businessEntity"></param>
		/// <param name="valueLob"></param>
		/// <param name="persistenceManager"></param>
		/// <param name="errorList"></param>
		public CPreconditionDepVO Deserialize(Precondition businessEntity, byte[] valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			string valueLobString = string.Empty;
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

			// A null LOB returns null before any parsing, so no Information advise is prepared.
			if (valueLob == null)
			{
				return null;
			}

			valueLobString = encoding.GetString(valueLob);

			//Prepare inner advise for errors that are generated 
			//because of an internal error in the metadata
			Information preconditionDepInformation = new Information();
			// The Information is built before parsing so it can be attached to whatever errors
			// loading adds. Its name is formatted from the precondition's idBAPrecondition.
			preconditionDepInformation.Name = string.Format(PrirenorObjectsErrorMessages.PreconditionDep_Information, businessEntity.idBAPrecondition);

			CPreconditionDepVO preconditionDepVO = LoadPrecondition(valueLobString, persistenceManager, errorList);

			// errorList is shared with the parser, so this count includes advises that were
			// already present when Deserialize was called, and those also receive the inner
			// advise.
			if (errorList.Count > 0)
			{
				SetInformation(errorList, preconditionDepInformation);
			}

			// Any advise in the list, whether added by loading or already there, makes the method
			// return null instead of the loaded object.
			if (errorList.Count > 0)
			{
				return null;
			}

			return preconditionDepVO;
		}

		/// <summary>
		/// Serialize a ValueObject
		/// </summary>
		/// <param name="valueObject">Value object to serialize</param>
		/// <returns>Binary array with the serialized object</returns>
		public byte[] Serialize(CPreconditionDepVO valueObject)
		{
			// Null in gives null out, so BuildXmlCode never sees a null value object.
			if (valueObject == null)
			{
				return null;
			}

			string xmlString = this.BuildXmlCode(valueObject);

			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			return encoding.GetBytes(xmlString);
		}

		/// <summary>
		/// Load CPreconditionDepVO
		/// </summary>
		/// <param name="ruleCode"></param>
		/// <param name="persistenceManager"></param>
		/// <param name="errorList"></param>
		private CPreconditionDepVO LoadPrecondition(string ruleCode, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			PreconditionCodeParser preconditionCodeParser = new PreconditionCodeParser(persistenceManager, errorList);
			int conditionsOperator;
			string rootElement;
			// LoadRule fills rootElement and conditionsOperator through out parameters. All three
			// results go unchanged into the value object, together with the raw XML text.
			System.Collections.Generic.List<IConditionItem> conditionsCollection = preconditionCodeParser.LoadRule(ruleCode, out rootElement, out conditionsOperator);
			CPreconditionDepVO preconditionVO = new CPreconditionDepVO(ruleCode, rootElement, conditionsOperator, conditionsCollection);
			return preconditionVO;
		}

		/// <summary>
		/// Build Xml Code
		/// </summary>
		/// <param name="precondition"></param>
		private string BuildXmlCode(CPreconditionDepVO precondition)
		{
			// The output follows the layout LoadRule reads: the root element, then a conditions
			// element as its first child, then one condition element per item. For root
			// "precondition", operator 1 and no items, the result is <precondition><conditions
			// operator="1" ></conditions></precondition>.
			string strCode = "<" + precondition.RootElement + ">";
			strCode += "<conditions operator=\"" + precondition.ConditionsOperator + "\" >";

			foreach (IConditionItem conditionVO in precondition.Conditions)
			{
				// The item's own ConditionTypeValue selects the parser, so the condition element
				// that is written matches the item's concrete class.
				IConditionParser conditionParser = ConditionParserFactory.CreateParser(conditionVO.ConditionTypeValue);
				strCode += conditionParser.getXML(conditionVO);
			}

			strCode += "</conditions>";
			strCode = strCode + "</" + precondition.RootElement + ">";
			return strCode;
		}

		/// <summary>
		/// Set Information
		/// </summary>
		/// <param name="errorList"></param>
		/// <param name="information"></param>
		private void SetInformation(AdviseDictionary errorList, Information information)
		{
			// Every advise in the dictionary is assigned the same Information instance as its
			// InnerAdvise.
			foreach (IAdvise advise in errorList.Values)
			{
				advise.InnerAdvise = information;
			}
		}

		#endregion
	}
}
