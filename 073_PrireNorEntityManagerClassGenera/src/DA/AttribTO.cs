/*
 * Holds one attribute of an entity as EntityDA builds it, which leaves out Action attributes. It
 * combines the ATTRIB row, the column metadata from AttribMDTO and a localizable flag from the
 * attributes cache. Setters store values with no checks, so each field is exactly what EntityDA
 * put in.
 */
using System;

using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    public class AttribTO
    {
        private String idAttrib;
        /// <summary>
        /// Null when the attrib row has no content type.
        /// </summary>
        private Guid? idContentType;
        private String attribSrc;
        /// <summary>
        /// May be null, unlike attribSrc, which EntityDA casts directly from its column.
        /// </summary>
        private String attribExtSrc;
        /// <summary>
        /// Numeric data type code kept as text.
        /// </summary>
        private String attribType;
        /// <summary>
        /// Text such as "EDataType." followed by a member name, built from attribType, or null when
        /// attribType is not numeric.
        /// </summary>
        private String attribTypeSourceCode;
        private EAttributeType _attribAttributeType;
        private String attribName;
        /// <summary>
        /// Column size as text, "0" when the size was empty.
        /// </summary>
        private String attribMaxLength;
        /// <summary>
        /// Copied from the column metadata; defaultValue is "" whenever this is false.
        /// </summary>
        private Boolean hasDefault;
        /// <summary>
        /// Default text with outer parentheses, surrounding quotes and backslash doubling already
        /// processed by getDefaultString, or "" when there is no usable default.
        /// </summary>
        private String defaultValue;
        /// <summary>
        /// defines if an attribute is related to an entity
        /// </summary>
        private EntityTO entRelated;
        /// <summary>
        /// Set true by EntityDA when a relation type "3" fact names this attribute, otherwise left
        /// false.
        /// </summary>
        private Boolean attribInSSFact;
        /// <summary>
        /// Filled from the attributes cache using the attribute's guid text.
        /// </summary>
        private Boolean islocalizable; 

        public AttribTO()
        {
        }
        public String getIdAttrib()
        {
            return this.idAttrib;
        }

        public void setIdAttrib(String idAttrib)
        {
            this.idAttrib = idAttrib;
        }

        public Guid? getIdContentType()
        {
            return this.idContentType;
        }

        public void setIdContentType(Guid? idContentType)
        {
            this.idContentType = idContentType;
        }

        public String getAttribSrc()
        {
            return attribSrc;
        }
        public void setAttribSrc(String attribSrc)
        {
            this.attribSrc = attribSrc;
        }
        public String getAttribExtSrc()
        {
            return attribExtSrc;
        }
        public void setAttribExtSrc(String attribExtSrc)
        {
            this.attribExtSrc = attribExtSrc;
        }

        public String getAttribType()
        {
            return attribType;
        }
        public void setAttribType(String attribType)
        {
            this.attribType = attribType;
        }
        public String getAttribTypeSourceCode()
        {
            return attribTypeSourceCode;
        }
        public void setAttribTypeSourceCode(String attribTypeSourceCode)
        {
            this.attribTypeSourceCode = attribTypeSourceCode;
        }

        public EAttributeType getAttribAttributeType()
        {
            return this._attribAttributeType;
        }

        public void setAttribAttributeType(EAttributeType attribAttributeType)
        {
            this._attribAttributeType = attribAttributeType;
        }

        public String getAttribName()
        {
            return attribName;
        }
        public void setAttribName(String attribName)
        {
            this.attribName = attribName;
        }
        public String getAttribMaxLength()
        {
            return attribMaxLength;
        }
        public void setAttribMaxLength(String attribMaxLength)
        {
            this.attribMaxLength = attribMaxLength;
        }

        public Boolean getHasDefault()
        {
            return hasDefault;
        }
        public void setHasDefault(Boolean hasDefault)
        {
            this.hasDefault = hasDefault;
        }
        public String getDefaultValue()
        {
            return defaultValue;
        }
        public void setDefaultValue(String defaultValue)
        {
            this.defaultValue = defaultValue;
        }
        public EntityTO getEntRelated()
        {
            return entRelated;
        }
        public void setEntRelated(EntityTO entRelated)
        {
            this.entRelated = entRelated;
        }
        public Boolean getAttribInSSFact()
        {
            return attribInSSFact;
        }
        public void setAttribInSSFact(Boolean attribInSSFact)
        {
            this.attribInSSFact = attribInSSFact;
        }

        public void setLocalizable(Boolean isLocalizable)
        {
            this.islocalizable = isLocalizable;
        }
        public Boolean isLocalizable()
        {
            return this.islocalizable;
        }                
    }
}
