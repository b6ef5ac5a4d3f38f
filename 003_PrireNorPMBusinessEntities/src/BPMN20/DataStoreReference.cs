namespace PrireNor.PM.BusinessEntities.BPMN20
{
    using System;
    using System.Xml.Serialization;
    using Common;
    using System.Drawing;

    /// <summary>
    /// BPMN 2.0 Representation of the DataStoreReference
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tDataStoreReference", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("dataStoreReference", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public partial class DataStoreReference : FlowElement, IItemAwareElement, IElement
    {
        /// <summary>
        /// Specifies the dataState property
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dataState")]
        public DataState DataState {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="itemSubjectRef")]
        public System.Xml.XmlQualifiedName ItemSubjectRefId {get; set;}
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="dataStoreRef")]
        public System.Xml.XmlQualifiedName DataStoreRef {get; set;}

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public override ElementType ElementType
        {
            get { return ElementType.DataStoreReference; }
        }

        /// <summary>
        /// Gets or sets the data store.
        /// </summary>
        /// <value>The data store.</value>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public DataStore DataStore{ get; set;}

        /// <summary>
        /// Gets or sets the itemSubjectRef.
        /// </summary>
        /// <value>The item subject reference.</value>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public ItemDefinition ItemSubjectRef { get; set; }


        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties graphics = base.DefaultGraphicalProperties;
                graphics.BorderColor = Color.FromArgb (102, 102, 102);
                graphics.BackgroundColor = Color.FromArgb (240, 240, 240);
                graphics.Size = new SizeF(50, 50);
                return graphics;
            }
        }

        /// <summary>
        /// Gets minimum size.
        /// </summary>
        /// <value>
        /// the minimum size
        /// </value>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public override SizeF MinimumSize
        {
            get { 
                return new SizeF(50, 50); 
            }
        }

        /// <summary>
        /// Gets maximum size.
        /// </summary>
        /// <value>
        /// the maximum size
        /// </value>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public override SizeF MaximumSize
        {
            get { 
                return new SizeF(80, 80); 
            }
        }
    }
}
