/*
 * Defines the value stored for an extended attribute: a Guid id, text content, and table rows of
 * nested values. An attachment variant adds a display name. XML serialization writes the id as an
 * attribute named Id, the content as an element and the rows as TableValues with RowValues items.
 * CustomPropertyValue converts to and from these types, including the nested rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Extended attribute value
    /// </summary>
    [DebuggerDisplay("ExtendedAttributeValue, Content = {Content}")]
    public class ExtendedAttributeValue : CloneableObject<ExtendedAttributeValue>
    {
        #region Members
        private Guid _extendedAttributeId;
        private string _content;
        /// <summary>
        /// Stays null until TableValues is first read.
        /// </summary>
        private List<TableRowValues> _tableValues;
        #endregion
        #region Properties

        /// <summary>
        /// Id of the Attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "Id")]
        public Guid ExtendedAttributeId
        {
            get { return _extendedAttributeId; }
            set { _extendedAttributeId = value; }
        }

        /// <summary>
        /// Content of the Attribute.
        /// </summary>
        [XmlElement(ElementName = "Content")]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Values of the table
        /// </summary>
        [Cloneable(CloneType = CloneType.CollectionCloneItems)]
        [XmlArray(ElementName = "TableValues", IsNullable = true)]
        [XmlArrayItem(ElementName = "RowValues")]
        public List<TableRowValues> TableValues {
            // Creates the list on first read, so the getter never returns null; setting it to null
            // just leads to a new empty list on the next read.
            get
            {
                if (_tableValues == null)
                {
                    _tableValues = new List<TableRowValues>();
                }
                return _tableValues;
            }
            set
            {
                _tableValues = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Extended attribute value for the attachment
    /// </summary>
    public class AttachmentAttributeValue : ExtendedAttributeValue
    {
        #region Members
        /// <summary>
        /// Carried across by CustomPropertyValue's converters to and from
        /// AttachmentPropertyValue.DisplayName.
        /// </summary>
        protected string _displayName;
        #endregion

        #region Properties

        /// <summary>
        /// Display name of the attachment
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        #endregion
    }
}
