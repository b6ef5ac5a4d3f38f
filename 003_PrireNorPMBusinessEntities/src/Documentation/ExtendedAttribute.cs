using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using System.ComponentModel;
using System.Xml;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// A documentation attribute defined by the user. It can be restricted to certain element
    /// types, and when it is a table it holds its own column attributes.
    /// </summary>
    [XmlType(TypeName = "ExtendedAttribute")]
    [XmlRoot("ExtendedAttribute")]
    public class ExtendedAttribute<TElementType> : ICopiable where TElementType : IComparable
    {
        private List<string> _options;
        private ExtendedAttributeCollection<TElementType> _tableColumns;
        private AttributeElementCollection<TElementType> _elementTypes;

        #region Properties
        /// <summary>
        /// This element's unique identifier.
        /// </summary>
        [XmlAttribute(AttributeName = "Id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Attribute type
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public ExtendedAttributeType AttributeType { get; set; }

        /// <summary>
        /// Exports this attribute as a table in documentation.
        /// </summary>
        [XmlAttribute(AttributeName = "ExportAsTable")]
        public bool ExportAsTable { get; set; }

        /// <summary>
        /// Last modified by property.
        /// </summary>
        [XmlAttribute(AttributeName = "ModifiedBy")]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Date on which the attribute was last modified.
        /// </summary>
        [XmlIgnore]
        public DateTime ModificationDate { get; set; }

        /// <summary>
        /// Serializable version of the ModificationDate property.
        /// </summary>
        [XmlAttribute(AttributeName = "ModificationDate")]
        public string SerializableModificationDate
        {
            // Written in local time, so a value read back on a machine in a different time zone is
            // converted to that machine's local time.
            get
            {
                return XmlConvert.ToString(ModificationDate, XmlDateTimeSerializationMode.Local);
            }
            set
            {
                // A malformed string makes XmlConvert throw, which aborts deserialization of the
                // whole attribute.
                ModificationDate = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Local);
            }
        }

        /// <summary>
        /// Attribute abbreviated name used for identification
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Attribute description used for maintenace purposes
        /// </summary>
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Attribute options in case of a combo this is the value of the options.
        /// </summary>
        [XmlArray(ElementName = "Options")]
        public List<string> Options
        {
            // Created lazily so callers and CopyFrom can add items without null checks, even after
            // the setter has been given null.
            get
            {
                if (_options == null)
                    _options = new List<string>();
                return _options;
            }
            set
            {
                _options = value;
            }
        }

        /// <summary>
        /// This element is only valid when the type is a table, contains the correspondent columns of the table.
        /// </summary>
        [Cloneable(CloneType.CollectionCloneItems)]
        [XmlArray(ElementName="TableColumns", IsNullable=true)]
        [XmlArrayItem(ElementName="ColumnAttribute")]
        public ExtendedAttributeCollection<TElementType> TableColumns
        {
            // Null is replaced by an empty collection on read, so a null assigned by the
            // serializer never reaches the caller.
            get
            {
                if (_tableColumns == null)
                {
                    _tableColumns = new ExtendedAttributeCollection<TElementType>();
                }
                return _tableColumns;
            }
            set
            {
                _tableColumns = value;
            }
        }

        /// <summary>
        /// This element is used to define over which element type should be exposed this attribute.
        /// E.g. it makes no sense to have a user type attribute over a start event.
        /// </summary>
        [XmlArray(ElementName = "ElementTypes", IsNullable = true)]
        [XmlArrayItem(ElementName = "AttributeElementType")]
        public AttributeElementCollection<TElementType> ElementTypes
        {
            // Created lazily in the same way as TableColumns, so reads never return null.
            get
            {
                if (_elementTypes == null)
                {
                    _elementTypes = new AttributeElementCollection<TElementType>();
                }
                return _elementTypes;
            }
            set
            {
                _elementTypes = value;
            }
        }
        #endregion
        #region Methods
        #region Public

        #endregion
        #region Private
        #endregion
        #endregion
        #region Constructors
        public ExtendedAttribute()
        {
            _elementTypes = new AttributeElementCollection<TElementType>();
            _options = new List<string>();
            _tableColumns = new ExtendedAttributeCollection<TElementType>();
        }
        #endregion

        #region Cross cutting implementation

        #region ICopiable members
        /// <summary>
        /// ModifiedBy and ModificationDate are not copied, so a clone keeps an empty ModifiedBy and
        /// a default date.
        /// </summary>
        public void CopyFrom(object obj)
        {
            // An argument of another type, or null, is ignored silently and leaves this instance
            // unchanged.
            ExtendedAttribute<TElementType> extendedAttribute = obj as ExtendedAttribute<TElementType>;
            if (extendedAttribute != null)
            {
                AttributeType = extendedAttribute.AttributeType;
                Description = extendedAttribute.Description;
                Id = extendedAttribute.Id;
                Name = extendedAttribute.Name;                
                ExportAsTable = extendedAttribute.ExportAsTable;
                

                // Clear comes first so that copying onto an existing instance replaces the options
                // instead of appending to them.
                Options.Clear();
                Options.AddRange(extendedAttribute.Options);

                TableColumns.Clear();
                // Each column is cloned so that editing a column in the copy leaves the source
                // untouched.
                foreach (ExtendedAttribute<TElementType> column in extendedAttribute.TableColumns)
                {
                    TableColumns.Add((ExtendedAttribute<TElementType>)column.Clone());
                }

                ElementTypes.Clear();
                // Unlike the columns, the element type entries are added as they are, so both
                // attributes share the same item objects.
                ElementTypes.AddRange(extendedAttribute.ElementTypes);
            }
        }
        #endregion
        #region ICloneable members
        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public object Clone()
        {
            // Clone is built on CopyFrom, so any field that CopyFrom skips is also missing from
            // clones.
            ExtendedAttribute<TElementType> clone = new ExtendedAttribute<TElementType>();
            clone.CopyFrom(this);
            return clone;
        }
        #endregion
        #endregion      
    }
}
