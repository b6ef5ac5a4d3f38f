/*
 * Binds a CECMMetadataDefinition to a value held as object, so any type fits, and nothing compares
 * it with the definition's ECMMetadataType. The constructor sets both parts, and the setters can
 * replace either.
 */
using System;
namespace PrireNor.Defs
{
    public class CECMMetadataValue
    {
        private CECMMetadataDefinition definition;
        private Object value;

        public CECMMetadataValue(CECMMetadataDefinition definition, Object value)
        {
            this.definition = definition;
            this.value = value;
        }

        public CECMMetadataDefinition getDefinition()
        {
            return definition;
        }

        public void setDefinition(CECMMetadataDefinition definition)
        {
            this.definition = definition;
        }

        public Object getValue()
        {
            return value;
        }

        public void setValue(Object value)
        {
            this.value = value;
        }

    }
}
