/*
 * The abstract BPMN 2.0 tBaseElement from which the model's elements inherit an XML id,
 * documentation entries and extension elements. It also carries a model Guid and a display name,
 * both kept out of XML. Both ids are made in the constructor, so a new element is ready to
 * serialize. Copying and cloning are handed to CloneUtil.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// tBaseElement: id, documentation and extension elements of every BPMN 2.0 element.
    /// </summary>
    [SelfCloneable()]
    [Serializable()]
    [XmlType(TypeName = "tBaseElement", Namespace = Namespaces.BPMN20)]
    public abstract class BaseElement : ElementWithExtensionAttributes, IElement, ICopiable, ICloneable
    {
        private string _bpmnId;
        private Guid _id;
        private List<Documentation> _documentation;

        protected BaseElement()
        {
            _id = Guid.NewGuid();
            // The XML id is the runtime class name plus the Guid, for example "CallActivity_"
            // followed by the Guid text. It is not updated if Id is changed later.
            _bpmnId = this.GetType().Name + "_" + _id.ToString();
            _documentation = new List<Documentation>();
        }

        [XmlElement("documentation")]
        public List<Documentation> BPMNDocumentation
        {
            get { return this._documentation; }
            set { this._documentation = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("extensionElements")]
        public ExtensionElements ExtensionElements { get; set; }

        /// <summary>
        /// The element's id in the BPMN 2.0 file.
        /// </summary>
        [XmlAttribute(AttributeName = "id", DataType = "ID")]
        public string BpmnId
        {
            get { return this._bpmnId; }
            set { this._bpmnId = value; }
        }

        /// <summary>
        /// The element's id in the model.
        /// </summary>
        [XmlIgnore]
        public virtual Guid Id
        {
            get
            {
                // An empty Guid is replaced with a new one on first read, so Id never returns
                // Guid.Empty.
                if (this._id == Guid.Empty)
                {
                    this._id = Guid.NewGuid();
                }
                return this._id;
            }
            set { this._id = value; }
        }

        [XmlIgnore]
        public virtual string DisplayName { get; set; }

        [XmlIgnore]
        public abstract ElementType ElementType { get; }

        [Cloneable(CloneType.NoCopy)]
        [Property(false, true, "General", 100, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public virtual string Documentation
        {
            get
            {
                // Only the first documentation entry is exposed; any further entries stay in
                // BPMNDocumentation untouched.
                if (_documentation.Count == 0)
                    return null;

                return _documentation[0].Text;
            }
            set
            {
                // Setting on an empty list creates the first entry, so even a null value adds one.
                if (_documentation.Count == 0)
                    _documentation.Add(new Documentation());

                _documentation[0].Text = value;
            }
        }

        public virtual void CopyFrom(object obj)
        {
            CloneUtil.CopyObject(obj, this);
        }

        public virtual object Clone()
        {
            return CloneUtil.Clone(this);
        }

        public override string ToString()
        {
            // Falls back to the base ToString when DisplayName is null.
            return this.DisplayName ?? base.ToString();
        }

        /// <summary>
        /// The element's name (same as DisplayName).
        /// </summary>
        [XmlIgnore]
        public virtual string Name
        {
            // Because Name delegates here, overriding DisplayName, as DataOutput does, changes
            // Name too.
            get { return this.DisplayName; }
            set { this.DisplayName = value; }
        }
    }
}
