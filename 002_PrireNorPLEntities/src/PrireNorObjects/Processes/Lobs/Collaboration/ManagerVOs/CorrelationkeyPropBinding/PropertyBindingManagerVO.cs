/*
 * Handles one correlation property binding: Deserialize ignores the stored text and builds the
 * value object from the task's already parsed correlation-key mapping, task id and property name,
 * while Serialize regenerates the function expressions for the whole mapping and returns the one
 * under this binding's name.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.CorrelationkeyPropBinding;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.ExpressionGenerator;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.CorrelationkeyPropBinding
{
    public class PropertyBindingManagerVO : IValueObjectManager<CorrelationPropertyBinding, PropertyBindingVO, String>
    {
        
        public PropertyBindingManagerVO()
        {

        }
	
        public PropertyBindingVO Deserialize(CorrelationPropertyBinding businessEntity, String valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Reads the mapping through the task's XmlMappingCK value object instead of parsing
            // valueLob.
            MessageXMLMappingVO mapping = businessEntity.MessageTaskDef.XmlMappingCK.ValueObject;
            return new PropertyBindingVO(mapping, businessEntity.MessageTaskDef.Id, businessEntity.CorrelationProperty.Name);
        }

        public String Serialize(PropertyBindingVO valueObject)
        {
            ExpressionGenerator expColation = new ExpressionGenerator();
            Dictionary<string, string> dcColations = expColation.GenerateFunctionExpresion(valueObject.XMLMapping, valueObject.IdTaskMessage);
            // The dictionary indexer throws KeyNotFoundException if no expression was generated
            // under this name.
            return dcColations[valueObject.Name];
        }

    }
}
