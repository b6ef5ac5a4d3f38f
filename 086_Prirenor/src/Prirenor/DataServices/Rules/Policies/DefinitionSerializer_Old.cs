/*
 * Writes and reads a definition element whose attributes carry the id, name, display name, numeric
 * data type, numeric use and related entity id.
 */
using System;
using System.Xml;
using PrireNor.BusinessEntities.Rules.Policies;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
	/// <summary>
	/// The factory is not used. The name and display name are HTML-encoded for their attributes.
	/// </summary>
	public class DefinitionSerializer_Old : IDefinitionSerializer
	{
		public DefinitionSerializer_Old(ISerializerFactory factory)
		{
		}

		public string GetXmlCode(DefinitionVO definition)
		{
			string xml = "<definition id=\"" + definition.Id + 
				"\" name=\"" + System.Web.HttpUtility.HtmlEncode(definition.Name) + 
				"\" displayName=\"" + System.Web.HttpUtility.HtmlEncode(definition.DisplayName) + 
				"\" dataType=\"" + ((int)definition.DataType) + 
				"\" use=\"" + ((int)definition.Use) + 
				"\" idRelatedEntity=\"" + definition.IdRelatedEntity + 
				"\" ></definition>";
			return xml;
		}
		
		/// <summary>
		/// Only idRelatedEntity, displayName and description are optional, and they default to 0,
		/// empty and empty. A missing id, name, dataType or use attribute throws
		/// NullReferenceException when its Value is read. The enum fields are cast from integers,
		/// so dataType="2" becomes (EDataType)2.
		/// </summary>
		public DefinitionVO loadDefinition(XmlNode definitionNode)
		{
			
			int ireTyId = (definitionNode.Attributes["idRelatedEntity"] != null) ? Convert.ToInt32 (definitionNode.Attributes["idRelatedEntity"].Value) : 0;
			string displayName = (definitionNode.Attributes["displayName"] != null) ? definitionNode.Attributes["displayName"].Value : "";
			string description = (definitionNode.Attributes["description"] != null) ? definitionNode.Attributes["description"].Value : "";
			DefinitionVO definition = new DefinitionVO( Convert.ToInt32 (definitionNode.Attributes["id"].Value),
				definitionNode.Attributes["name"].Value,
				displayName,
				description,
				(EDataType)Convert.ToInt32 (definitionNode.Attributes["dataType"].Value),
				(EDestinationUse) Convert.ToInt32 (definitionNode.Attributes["use"].Value),
				ireTyId);
			return definition;
		}
	}
}
