/*
 * Collects custom artifact types in a list that serializes under the root element
 * CustomArtifactTypesDefinitions, and adds lookup by Guid.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using PrireNor.PM.BusinessEntities.Visio;
using System.Xml.Schema;

namespace PrireNor.PM.BusinessEntities.Common
{
    [XmlRoot(ElementName = "CustomArtifactTypesDefinitions")]
    public class CustomArtifactTypeCollection:System.Collections.Generic.List<CustomArtifactType>
    {
        public CustomArtifactType this[Guid id]
        {
            get
            {                               
                // Scans the list in order. If Ids repeat, the first matching entry wins, and an Id
                // that is not found returns null instead of throwing.
                foreach (CustomArtifactType artifactType in this)
                {
                    if (artifactType.Id == id)
                    {                     
                        return artifactType;
                    }
                }
                return null;
            }          
        }
    }
}
