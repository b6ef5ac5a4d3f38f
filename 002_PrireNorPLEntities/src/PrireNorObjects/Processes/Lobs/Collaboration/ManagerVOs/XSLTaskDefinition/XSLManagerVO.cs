using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSLTaskDefinition;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSLTaskDefinition
{
	/// <summary>
	/// Descripción breve de XSLManagerVO.
	/// </summary>
	public class XSLManagerVO : IValueObjectManager<MessageTaskDef, XSLDefinitionVO, string>
	{
        public XSLManagerVO() { }

		#region IValueObjectManager<MessageTaskDef,XSLDefinitionVO,string> Members

		/// <summary>
		/// Combines the XSD definition, mapping and task definition value objects already attached
		/// to the message task into one XSLDefinitionVO.
		/// </summary>
		public XSLDefinitionVO Deserialize(MessageTaskDef businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			//get the xsd task definition and evaluate his value object	
			XSDTaskDefinitionVO xsdTaskDefinitionVO = businessEntity.XsdDefinition.ValueObject;
			//get the xsd definition and evaluate his value object
			VOs.XSDDefinition.MessageXSDDefinitionVO xsdDefinitionVO = businessEntity.MessageDef.XsdDataDefinition.ValueObject;
			VOs.XMLMapping.MessageXMLMappingVO mappingVO = businessEntity.XmlMappingData.ValueObject;

			return new XSLDefinitionVO(xsdDefinitionVO, mappingVO, xsdTaskDefinitionVO);
		}

		/// <summary>
		/// Always returns an empty string. The built MapData is discarded, so only exceptions
		/// thrown while building it surface.
		/// </summary>
		public string Serialize(XSLDefinitionVO valueObject)
		{
			// Actually just validate
			MapDataBuilder.GetMapData(valueObject);
			return string.Empty;
		}

		#endregion


	}
}
