/*
 * Pairs a metadata identifier with an optional description. The constructor sets only the
 * identifier, so getMetadataDescription returns null until setMetadataDescription is called.
 * CECMMetadataValue holds one of these next to a raw value.
 */
using System;
namespace PrireNor.Defs
{
    public class CECMMetadataDefinition
    {
        private String metadataId;
        private CECMMetadataDescription metadataDescription;

        public CECMMetadataDefinition(String metadataId)
        {
            this.metadataId = metadataId;
        }

        public String getMetadataId()
        {
            return metadataId;
        }

        public void setMetadataId(String metadataId)
        {
            this.metadataId = metadataId;
        }

        public CECMMetadataDescription getMetadataDescription()
        {
            return metadataDescription;
        }

        public void setMetadataDescription(CECMMetadataDescription metadataDescription)
        {
            this.metadataDescription = metadataDescription;
        }

    }

}
