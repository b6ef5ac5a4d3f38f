/*
 * Lists element templates and offers two indexers. One finds a single template by its source
 * string, and the other gathers every template whose target matches a given element type.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Visio
{
    [Serializable]
    public class ElementTemplateCollection:List<ElementTemplate>
    {
        public ElementTemplate this[string source]
        {
            get
            {                               
                // Returns the first template whose Source equals the key under ordinal string
                // comparison, or null if none matches.
                foreach (ElementTemplate element in this)
                {
                    if (element.Source == source)
                    {                     
                        return element;
                    }
                }
                return null;
            }
           
        }

        public ElementTemplateCollection this[PrireNor.PM.BusinessEntities.BPMN20.ElementType target]
        {
            get
            {
                ElementTemplateCollection result = new ElementTemplateCollection();
                foreach (ElementTemplate element in this)
                {
                    // Target is compared with the enum's ToString name, so it must hold the exact
                    // member name. The result is a new collection, which is empty when nothing
                    // matches.
                    if (element.Target == target.ToString())
                    {
                        result.Add(element);
                    }
                }
                return result;
            }

        }

        
    }
}
