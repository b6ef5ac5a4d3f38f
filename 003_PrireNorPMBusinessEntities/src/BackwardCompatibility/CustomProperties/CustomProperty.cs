/*
 * Describes a legacy custom property: its id, name, description, type, option list and, for
 * table-type properties, a nested collection of column properties that are CustomProperty objects
 * themselves. It converts to and from ExtendedAttribute<ElementType>, recursing into table columns
 * in both directions, and supports deep copying and ordering. The custom artifact type id is kept
 * as a nullable Guid and exposed to XML as a string attribute. Setting it through the typed
 * property pushes the value down to every column.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    public class CustomProperty : ICopiable, ICloneable, IComparable
    {
        #region Attributes
        protected Guid _id;
        protected String _name;
        protected String _description;
        protected CustomPropertyType _customPropertyType;
        /// <summary>
        /// Options and table columns are created on first access through their getters, so callers
        /// never get null from them, though the fields themselves may still be null.
        /// </summary>
        protected List<String> _options;
        protected CustomPropertyCollection _tableColumns;
        protected bool _exportTable;
        protected Guid? _customArtifactTypeId;
        #endregion
        public CustomProperty()
        {

        }

        #region Properties
        [XmlAttribute(AttributeName = "Id")]
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [XmlAttribute(AttributeName = "Name")]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement(ElementName = "Description")]
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [XmlAttribute(AttributeName = "Type")]
        public CustomPropertyType CustomPropertyType
        {
            get { return _customPropertyType; }
            set { _customPropertyType = value; }
        }

        [XmlArray(ElementName="Options")]
        public List<String> Options
        {
            get 
            {
                if (_options == null)
                {
                    _options = new List<String>();
                }
                return _options;
            }
            set { _options = value; }
        }

        [XmlArray(ElementName = "TableColumns", IsNullable=true)]
        [XmlArrayItem(ElementName = "ColumnProperty")]
        public CustomPropertyCollection TableColumns
        {
            get 
            {
                if (_tableColumns == null)
                {
                    _tableColumns = new CustomPropertyCollection();
                }
                return _tableColumns; 
            }
            set { _tableColumns = value; }
        }

        [XmlAttribute(AttributeName = "ExportTable")]
        public bool ExportTable
        {
            get { return _exportTable; }
            set { _exportTable = value; }
        }

        [XmlIgnore]
        public Guid? CustomArtifactTypeId
        {
            get { return _customArtifactTypeId; }
            set 
            { 
                _customArtifactTypeId = value;
                // Each column's setter repeats this for its own columns, so the value reaches
                // every level of nesting.
                foreach (CustomProperty tableColumn in this.TableColumns)
                {
                    tableColumn.CustomArtifactTypeId = value;
                }
            }
        }

        [XmlAttribute(AttributeName = "CustomArtifactTypeId")]
        public string SerializableCustomArtifactTypeId
        {
            get
            {
                // A missing id is returned as null, so XML serialization leaves the attribute out.
                return (this.CustomArtifactTypeId.HasValue) ? this.CustomArtifactTypeId.Value.ToString() : null;
            }
            set
            {
                // Writes the field directly, so unlike CustomArtifactTypeId it does not update the
                // table columns.
                this._customArtifactTypeId = new Guid(value);
            }
        }
        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Creates an ExtendedAttribute obtaining data from this CustomProperty
        /// </summary>
        /// <returns></returns>
        public PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<ElementType> CreateExtendendeAttribute()
        {
            PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<ElementType> newAttribute = new PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<ElementType>();

            newAttribute.Id = this.Id;
            newAttribute.Name = this.Name;
            newAttribute.Description = this.Description;
            newAttribute.ExportAsTable = this.ExportTable;
            // The type is mapped by enum member name, not by number. Enum.Parse throws if
            // ExtendedAttributeType has no member with the same name.
            newAttribute.AttributeType = (PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType)Enum.Parse(typeof(PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType), this.CustomPropertyType.ToString());
            newAttribute.Options.AddRange(this.Options);
            foreach (CustomProperty tableColumn in this.TableColumns)
            {
                // Columns are converted recursively, so nested columns become nested extended
                // attributes.
                newAttribute.TableColumns.Add(tableColumn.CreateExtendendeAttribute());
            }

            return newAttribute;
        }

        #region ICloneable Members

        public object Clone()
        {
            CustomProperty Result = new CustomProperty();
            Result.CopyFrom(this);
            return Result;
        }

        #endregion

        #region ICopiable Members

        public virtual void CopyFrom(object obj)
        {
            CustomProperty prototype = obj as CustomProperty;
            if (prototype != null)
            {
                this._customPropertyType = prototype._customPropertyType;
                this._description = prototype._description;
                this._id = prototype._id;
                this._name = prototype._name;
                this._exportTable = prototype._exportTable;

                // Each collection is copied only when the prototype's field exists; otherwise this
                // instance keeps its own items. Calling the TableColumns getter creates the list
                // if needed before items are added through the field. Each column is cloned, so
                // the copy is deep.
                if (prototype._tableColumns != null)
                {
                    this.TableColumns.Clear();
                    foreach (CustomProperty property in prototype._tableColumns)
                    {
                        this._tableColumns.Add((CustomProperty)property.Clone());
                    }
                }

                if (prototype._options != null)
                {
                    this.Options.Clear();
                    foreach (String option in prototype._options)
                    {
                        // Strings are immutable, so adding the same instances still gives an
                        // independent list.
                        this._options.Add(option);
                    }
                }
                // A prototype without an artifact type id leaves this instance's value unchanged
                // rather than clearing it.
                if (prototype._customArtifactTypeId.HasValue)
                {
                    this._customArtifactTypeId = prototype._customArtifactTypeId;
                }
            }
        }
       
        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            CustomProperty property = obj as CustomProperty;

            if (property != null)
            {
                // Orders first by Id. For equal Ids, a property without an artifact type id sorts
                // before one that has it, because false compares below true, and two that both
                // have ids are ordered by that Guid. For example, the same Id with a null id
                // against a set id returns -1. Anything that isn't a CustomProperty, including
                // null, also gives -1.
                if (this.Id.CompareTo(property.Id) == 0)
                {
                    if (this.CustomArtifactTypeId.HasValue == property.CustomArtifactTypeId.HasValue)
                    {
                        if (this.CustomArtifactTypeId.HasValue)
                        {
                            return this.CustomArtifactTypeId.Value.CompareTo(property.CustomArtifactTypeId.Value);
                        }
                        return 0;
                    }
                    return this.CustomArtifactTypeId.HasValue.CompareTo(property.CustomArtifactTypeId.HasValue);


                }
                return this.Id.CompareTo(property.Id);
            }
            return -1;
        }

        #endregion

        #endregion

        public static CustomProperty CreateFromExtendedAttribute(PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<ElementType> attribute)
        {
            CustomProperty property = new CustomProperty();

            property.Id = attribute.Id;
            property.Name = attribute.Name;
            property.Description = attribute.Description;
            property.ExportTable = attribute.ExportAsTable;
            property.Options.AddRange(attribute.Options);
            try
            {
                // Unlike the reverse conversion, a type name with no matching CustomPropertyType
                // falls back to LongText instead of throwing.
                property.CustomPropertyType = (CustomPropertyType)Enum.Parse(typeof(CustomPropertyType), attribute.AttributeType.ToString());
            }
            catch
            {
                property.CustomPropertyType = CustomPropertyType.LongText;
            }
            foreach (PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<ElementType> tableColumn in attribute.TableColumns)
            {
                // Recurses into columns, so nested columns are rebuilt at every level.
                property.TableColumns.Add(CreateFromExtendedAttribute(tableColumn));
            }

            return property;
        }

        #endregion
    }
}
