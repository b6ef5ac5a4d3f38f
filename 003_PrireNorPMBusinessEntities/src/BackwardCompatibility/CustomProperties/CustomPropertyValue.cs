/*
 * Holds one legacy custom property value (a Guid id, text content and table rows of further
 * values) and converts it to and from the ExtendedAttributeValue form. Both conversions create the
 * attachment subtype when the source is one and copy its display name. They then walk every row
 * and rebuild each cell by calling themselves, so nested tables of any depth are converted.
 * Loading from the newer form also turns XHTML content into decoded plain text. CopyFrom and Clone
 * copy only the id and the content.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    [Serializable]
    public class CustomPropertyValue : ICopiable, ICloneable
    {
        #region Properties
        private Guid customPropertyId;
        [XmlAttribute(AttributeName = "CustomPropertyId")]
        public Guid CustomPropertyId
        {
            get { return customPropertyId; }
            set { customPropertyId = value; }
        }
        
        private string content;
        [XmlElement(ElementName = "Content")]
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        #region TableType
        /// <summary>
        /// Left null until TableValues is first read; the property has no setter, so the converters
        /// fill the list that the getter returns.
        /// </summary>
        protected List<TableRowValues> _tableValues;

        [XmlArray(ElementName = "TableValues")]
        [XmlArrayItem(ElementName = "RowValues")]
        public List<TableRowValues> TableValues
        {
            get
            {
                if (_tableValues == null)
                {
                    _tableValues = new List<TableRowValues>();
                }
                return _tableValues;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        public CustomPropertyValue() { }

        /// <summary>
        /// Builds the newer form: an AttachmentAttributeValue keeping DisplayName when this is an
        /// AttachmentPropertyValue, otherwise a plain ExtendedAttributeValue. Content is copied
        /// unchanged, with no XHTML handling here. Each cell of a row is cast to
        /// CustomPropertyValue by the foreach, so a row holding any other type throws
        /// InvalidCastException.
        /// </summary>
        public ExtendedAttributeValue CreateExtendedAttributeValue()
        {
            ExtendedAttributeValue extendedAttributeValue = null;
            var attachment = this as AttachmentPropertyValue;
            if(attachment != null)
            {
                extendedAttributeValue = new AttachmentAttributeValue 
                {
                    DisplayName = attachment.DisplayName,
                };
            }
            else
            {
                extendedAttributeValue = new ExtendedAttributeValue();
            }
            extendedAttributeValue.Content = this.Content;
            extendedAttributeValue.ExtendedAttributeId = this.CustomPropertyId;
            foreach(var tableRow in TableValues)
            {
                var otherTableRow = new Documentation.TableRowValues();
                extendedAttributeValue.TableValues.Add(otherTableRow);
                foreach(CustomPropertyValue customProperty in tableRow)
                {
                    otherTableRow.Add(customProperty.CreateExtendedAttributeValue());
                }
            }
            return extendedAttributeValue;
        }

        #region ICopiable Members

        /// <summary>
        /// Copies only content and id; TableValues and any fields added by subclasses keep their
        /// current values on this instance.
        /// </summary>
        public virtual void CopyFrom(object obj)
        {
            var customProperty = obj as CustomPropertyValue;
            if (customProperty != null)
            {
                this.content = customProperty.content;
                this.customPropertyId = customProperty.customPropertyId;
            }
        }

        #endregion
        #region ICloneable Members

        public virtual object Clone()
        {
            var customPropertyCloned = new CustomPropertyValue();
            customPropertyCloned.CopyFrom(this);
            return customPropertyCloned;
        }

        #endregion

        /// <summary>
        /// attributeValue must not be null: the as-check only chooses the subtype, and reading
        /// Content on null throws. Example: Content "&lt;p&gt;a &amp;amp; b&lt;/p&gt;" matches
        /// IsXHTML, GetPlainText strips the tags to "a &amp;amp; b", and decoding gives "a &amp;
        /// b". Plain text and null content are copied unchanged.
        /// </summary>
        public static CustomPropertyValue CreateFromExtendedAttributeValue(ExtendedAttributeValue attributeValue)
        {
            CustomPropertyValue customPropertyValue = null;
            var attachmentAttributeValue = attributeValue as AttachmentAttributeValue;
            if (attachmentAttributeValue!= null)
            {
                customPropertyValue = new AttachmentPropertyValue
                {
                    DisplayName = attachmentAttributeValue.DisplayName
                };
            }
            else
            {
                customPropertyValue = new CustomPropertyValue();
            }

            if (XHTMLUtil.IsXHTML(attributeValue.Content))
            {
                customPropertyValue.content = XHTMLUtil.GetDecodedPlainText(attributeValue.Content);
            }
            else
            {
                customPropertyValue.Content = attributeValue.Content;
            }
            customPropertyValue.CustomPropertyId = attributeValue.ExtendedAttributeId;
            foreach (var tableRow in attributeValue.TableValues)
            {
                var otherTableRow = new TableRowValues();
                customPropertyValue.TableValues.Add(otherTableRow);
                foreach (var customProperty in tableRow)
                {
                    otherTableRow.Add(CreateFromExtendedAttributeValue(customProperty));
                }
            }
            return customPropertyValue;
        }
    }
}
