/*
 * Describes one metadata field of a content type: its name, description, data type, and whether it
 * is required or read-only. It runs no checks, and each value starts at its type default until its
 * setter runs.
 */
using System;
namespace PrireNor.Defs
{
    public class CECMMetadataDescription
    {
        private bool required;
        private String description;
        private String name;
        /// <summary>
        /// Starts as 0, which no ECMMetadataType member uses because they begin at 1 (STRING).
        /// </summary>
        private CECMMetadataType.ECMMetadataType metadataType;
        private bool ReadOnly;

        public bool isRequired()
        {
            return required;
        }

        public void setRequired(bool required)
        {
            this.required = required;
        }

        public String getDescription()
        {
            return description;
        }

        public void setDescription(String description)
        {
            this.description = description;
        }

        public String getName()
        {
            return name;
        }

        public void setName(String name)
        {
            this.name = name;
        }

        public CECMMetadataType.ECMMetadataType getMetadataType()
        {
            return metadataType;
        }

        public void setMetadataType(CECMMetadataType.ECMMetadataType metadataType)
        {
            this.metadataType = metadataType;
        }

        public bool isReadonly()
        {
            return ReadOnly;
        }

        public void setReadOnly(bool ReadOnly)
        {
            this.ReadOnly = ReadOnly;
        }
    }
}
