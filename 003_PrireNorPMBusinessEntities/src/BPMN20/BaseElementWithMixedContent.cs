using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SelfCloneable()]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlInclude(typeof(Expression))]
    [XmlInclude(typeof(FormalExpression))]
    [XmlType(TypeName = "tBaseElementWithMixedContent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("baseElementWithMixedContent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public abstract class BaseElementWithMixedContent : ElementWithExtensionAttributes, ICopiable, ICloneable
    {
        private string _id;
        private List<Documentation> _documentation;

        public BaseElementWithMixedContent()
        {
            _id = "Expression_" + Guid.NewGuid().ToString();
            _documentation = new List<Documentation>();
        }

        [XmlElement("documentation")]
        public List<Documentation> BPMNDocumentation
        {
            get
            {
                return this._documentation;
            }
            set
            {
                this._documentation = CommonUtil.EnsureNotNull(value);
            }
        }

        [XmlElement("extensionElements")]
        public ExtensionElements ExtensionElements { get; set; }

        [XmlText]
        public string[] Text { get; set; }

        [XmlAttribute(AttributeName = "id", DataType = "ID")]
        public string Id
        {
            get { return this._id; }
            set { this._id = CommonUtil.EnsureNotNull(value); }
        }

        #region Extended Atributes

        [Cloneable(CloneType.NoCopy)]
        [Property(false, true, "General", 100, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public virtual string Documentation
        {
            get
            {
                if (_documentation.Count == 0)
                    return null;

                return _documentation[0].Text;
            }
            set
            {
                if (_documentation.Count == 0)
                    _documentation.Add(new Documentation());

                _documentation[0].Text = value;
            }
        }

        #endregion

        #region Methods

        public virtual void CopyFrom(object obj)
        {
            CloneUtil.CopyObject(obj, this);
        }

        public virtual object Clone()
        {
            return CloneUtil.Clone(this);
        }
        #endregion
    }
}
