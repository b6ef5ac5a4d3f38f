using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20 
{
    /// <summary>
    /// Represents an object where a process can retrieve or update information.
    /// There are two types of data stores: Data Stores that exist beyond the scope an process
    /// and have an impact on other processes and Data Objects that are destroyed once a process
    /// ends.
    /// </summary>
    [Serializable, DesignerCategory("code")]
    [XmlType(TypeName = "tDataStore", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("dataStore", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DataStore : RootElement, IItemAwareElement, IElement
    {
        private DataState _dataState;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DataStore():base()
        {
            _dataState = new DataState();
            IsUnlimited = true;
        }

        [XmlElement("dataState")]
        public DataState DataState
        {
            get
            {
                return _dataState;
            }
            set
            {
                _dataState = CommonUtil.EnsureNotNull(value);
            }
        }
        
        [XmlAttribute(AttributeName = "name")]
        public override String DisplayName { get; set; }
        
        [XmlAttribute(AttributeName = "capacity", DataType = "integer")]
        public String Capacity { get; set; }
        
        [XmlAttribute(AttributeName = "isUnlimited")]
        [DefaultValue(true)]
        public Boolean IsUnlimited { get; set; }
          
        [XmlAttribute(AttributeName = "itemSubjectRef")]
        public XmlQualifiedName ItemSubjectRefId { get; set; }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return ElementType.Other;
            }
        }

        [XmlIgnore()]
        public ItemDefinition ItemSubjectRef { get; set; }
       
    }
}
