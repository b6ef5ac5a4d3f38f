/*
 * Builds the newer extended-attribute model from older per-element-type property definitions. Load
 * walks each custom property of each definition, reuses or creates one attribute per property id,
 * and reuses or creates one element-type entry per element type, or per custom artifact type id
 * for custom artifacts. It then links attribute and entry both ways, skipping links that already
 * exist.
 */
using System;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.Persistence.BackwardCompatibility.Documentation
{
	internal static class ExtendedAttributeV3Mapper
	{
		public static ExtendedAttributesHolder<ElementType> Load(ElementPropertyDefinitionCollection elementPropertyCollection)
		{
		var ret = new ExtendedAttributesHolder<ElementType>();
		foreach(ElementPropertyDefinition elemPropertyDef in elementPropertyCollection)
		{
			foreach(CustomProperty customProp in elemPropertyDef.CustomProperties)
			{
				// A null from the id lookup means the attribute is not yet defined, so an id
				// listed under several element types is created only once.
				ExtendedAttribute<ElementType> attr = ret.Definitions[customProp.Id];
				if(attr == null)
				{
					attr = customProp.CreateExtendendeAttribute();
					ret.Definitions.Add(attr);
				}
				AttributeElementTypeItem<ElementType> et = null;
				if(elemPropertyDef.ElementType == ElementType.CustomArtifact)
				{
					et = ret.ElementTypes.GetItem(customProp.CustomArtifactTypeId.Value);
				}
				else
				{
					et = ret.ElementTypes.GetItem(elemPropertyDef.ElementType);
				}
				if(et == null)
				{

					if(elemPropertyDef.ElementType == ElementType.CustomArtifact)
					{

						et = new AttributeElementTypeItem<ElementType>(customProp.CustomArtifactTypeId.Value);
					}
					else
					{
						et = new AttributeElementTypeItem<ElementType>(elemPropertyDef.ElementType);
					}
					ret.ElementTypes.Add(et);
				}
				if(!attr.ElementTypes.Contains(et)) attr.ElementTypes.Add(et);
				if(!et.AttributesOrder.ExtendedAttributes.Contains(attr)) et.AttributesOrder.ExtendedAttributes.Add(attr);
			}
		}
			return ret;
		}
	}
}
