/*
 * Builds and updates the content manager's CECMMetadataDefinition objects from CMIS 1.0 property
 * data. A full property definition is mapped with its display name, local name and required flag,
 * and a type chosen from the five supported CMIS types. A bare property value only yields a
 * required string definition keyed by its definition id. An existing definition can later be
 * refined in place by looking up its id in a list of CMIS definitions, and a required property
 * with an unsupported type stops either mapping with an InvalidConfigurationException.
 */
using PrireNor.Defs;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.ContentManager.CMIS.CMIS10.RepositoryService;
using PrireNor.ContentManager.CMIS.CMIS10.ObjectService;
using enumPropertyType = PrireNor.ContentManager.CMIS.CMIS10.RepositoryService.enumPropertyType;

namespace PrireNor.ContentManager {
	/// <summary>
	/// Class that gives methods to create all the object needed by ECM system. 
	/// Usualy the ECM doesn't understand an object coming from the legacy system
	/// </summary>
	internal class CECMAssembler {
		/// <summary>
		/// Retrieves a CECMMetadataDefinitionType
		/// </summary>
		/// <param name="property"></param>
		/// <returns>CECMMetadataDefinition</returns>
		public static CECMMetadataDefinition GetMetadataDefinition(cmisPropertyDefinitionType property) {
			CECMMetadataDescription description = new CECMMetadataDescription();
			// The definition is keyed by the CMIS id, while the local name becomes the
			// description's name further down.
			CECMMetadataDefinition metadataDefinition = new CECMMetadataDefinition(property.id);
			description.setDescription(property.displayName);
			switch (property.propertyType) {
				case enumPropertyType.@string:
					description.setMetadataType(CECMMetadataType.ECMMetadataType.STRING);
					break;
				case enumPropertyType.datetime:
					description.setMetadataType(CECMMetadataType.ECMMetadataType.DATETIME);
					break;
				case enumPropertyType.integer:
					description.setMetadataType(CECMMetadataType.ECMMetadataType.INTEGER);
					break;
				case enumPropertyType.@decimal:
					description.setMetadataType(CECMMetadataType.ECMMetadataType.DECIMAL);
					break;
				case enumPropertyType.boolean:
					description.setMetadataType(CECMMetadataType.ECMMetadataType.BOOL);
					break;
				// Types outside the five handled ones, such as id, uri or html in CMIS, are
				// tolerated only for optional properties, which are kept without any metadata type
				// being set.
				default:
					if (property.@required) {
						throw new InvalidConfigurationException(BaseApplicationException.ENumberError.ERROR_ECM_DATA_TYPE_NOT_SUPPORTED, "ECM Data Type Not Suported");
					}
					break;
			}
			description.setRequired(property.@required);
			description.setName(property.localName);
			metadataDefinition.setMetadataDescription(description);
			return metadataDefinition;
		}

		/// <summary>
		/// Retrieves a CECMMetadataDefinitionType
		/// </summary>
		/// <param name="property"></param>
		/// <returns>CECMMetadataDefinition</returns>
		public static CECMMetadataDefinition GetMetadataDefinition(cmisProperty property) {
			CECMMetadataDescription description = new CECMMetadataDescription();
			CECMMetadataDefinition metadataDefinition = new CECMMetadataDefinition(property.propertyDefinitionId);
			// Only the definition id is known here, so it serves as both key and description, the
			// type falls back to STRING, required is forced to true, and no name is set.
			description.setDescription(property.propertyDefinitionId);
			description.setMetadataType(CECMMetadataType.ECMMetadataType.STRING);
			description.setRequired(true);

			metadataDefinition.setMetadataDescription(description);
			return metadataDefinition;
		}

		/// <summary>
		/// update metadata
		/// </summary>
		/// <param name="definition"></param>
		/// <param name="IdPropertyName"></param>
		/// <param name="definitionType"></param>
		public static void UpdateObjectParameters(ref CECMMetadataDefinition definition, string IdPropertyName, System.Collections.Generic.List<cmisPropertyDefinitionType> definitionType) {
			// Every entry whose id matches is applied in turn, so with duplicate ids the last one
			// wins, and with no match the definition stays unchanged; the existing object is
			// changed through its description, not replaced.
			foreach (cmisPropertyDefinitionType property in definitionType) {
				if (property.id == IdPropertyName) {
					definition.getMetadataDescription().setRequired(property.@required);
					definition.getMetadataDescription().setDescription(property.displayName);
					// Same type mapping as GetMetadataDefinition, but the throw for an unsupported
					// required type comes after required and description have already been
					// overwritten.
					switch (property.propertyType) {
						case enumPropertyType.@string:
							definition.getMetadataDescription().setMetadataType(CECMMetadataType.ECMMetadataType.STRING);
							break;
						case enumPropertyType.datetime:
							definition.getMetadataDescription().setMetadataType(CECMMetadataType.ECMMetadataType.DATETIME);
							break;
						case enumPropertyType.integer:
							definition.getMetadataDescription().setMetadataType(CECMMetadataType.ECMMetadataType.INTEGER);
							break;
						case enumPropertyType.@decimal:
							definition.getMetadataDescription().setMetadataType(CECMMetadataType.ECMMetadataType.DECIMAL);
							break;
						case enumPropertyType.boolean:
							definition.getMetadataDescription().setMetadataType(CECMMetadataType.ECMMetadataType.BOOL);
							break;
						default:
							if (property.@required) {
								throw new InvalidConfigurationException(BaseApplicationException.ENumberError.ERROR_ECM_DATA_TYPE_NOT_SUPPORTED, "ECM Data Type Not Suported");
							}
							break;
					}
				}
			}
		}
	}
}
