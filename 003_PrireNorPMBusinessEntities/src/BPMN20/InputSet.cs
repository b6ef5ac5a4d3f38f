using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tInputSet", Namespace = Namespaces.BPMN20)]
    [XmlRoot("inputSet", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [Serializable]
    public class InputSet : BaseElement
    {
        private ElementCollection<DataInput> _dataInputs;
        public InputSet()
        {
            this._dataInputs = new ElementCollection<DataInput>();
        }

        /// <remarks/>
        [XmlElement("dataInputRefs", DataType = "IDREF")]
        public string[] DataInputRefs { get; set; }

        /// <remarks/>
        [XmlElement("optionalInputRefs", DataType = "IDREF")]
        public string[] OptionalInputRefs { get; set; }

        /// <remarks/>
        [XmlElement("whileExecutingInputRefs", DataType = "IDREF")]
        public string[] WhileExecutingInputRefs { get; set; }

        /// <remarks/>
        [XmlElement("outputSetRefs", DataType = "IDREF")]
        public string[] OutputSetRefs { get; set; }

        /// <remarks/>
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlIgnore()]
        public ElementCollection<DataInput> DataInputs
        {
            get { return this._dataInputs; }
            set { this._dataInputs = CommonUtil.EnsureNotNull(value); }
        }
    

        #region Overrides
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
        #endregion
    }

}
