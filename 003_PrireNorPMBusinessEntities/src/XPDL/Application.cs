/*
 * Maps XPDL application definitions to XML. An Application holds its description, its
 * ApplicationType and one of two child element kinds, and Applications wraps a list of them.
 * ApplicationType picks one of seven implementation kinds by element name, and a web-service
 * implementation carries the operation, the fault catches and the message names. Unknown content
 * goes into Any and AnyAttr.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using ApplicationTypeBusinessRule = PrireNor.PM.BusinessEntities.XPDL22.ApplicationTypeBusinessRule;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
using FormalParameters = PrireNor.PM.BusinessEntities.XPDL22.FormalParameters;
using WebServiceFaultCatch = PrireNor.PM.BusinessEntities.XPDL22.WebServiceFaultCatch;
using ApplicationTypeScript = PrireNor.PM.BusinessEntities.XPDL22.ApplicationTypeScript;
using ApplicationTypeXslt = PrireNor.PM.BusinessEntities.XPDL22.ApplicationTypeXslt;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using ExternalReference = PrireNor.PM.BusinessEntities.XPDL22.ExternalReference;
using WebServiceOperation = PrireNor.PM.BusinessEntities.XPDL22.WebServiceOperation;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    public class ApplicationTypeWebService
    {
        public WebServiceOperation WebServiceOperation;

        /// <summary>
        /// Written as repeated WebServiceFaultCatch elements with no wrapper, so a null array
        /// writes none.
        /// </summary>
        [XmlElement("WebServiceFaultCatch")]
        public WebServiceFaultCatch[] WebServiceFaultCatch;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        /// <summary>
        /// The message names are plain attributes that are left out when null.
        /// </summary>
        [XmlAttributeAttribute()]
        public string InputMsgName;
        
        [XmlAttributeAttribute()]
        public string OutputMsgName;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class Application
    {
        public Description Description;
        
        public ApplicationType Type;
        
        /// <summary>
        /// Holds either an ExternalReference or a FormalParameters element. The element name
        /// decides which type is read, and the value must be one of those two types when writing.
        /// </summary>
        [XmlElement("ExternalReference", typeof(ExternalReference))]
        [XmlElement("FormalParameters", typeof(FormalParameters))]
        public object Item;
        
        /// <summary>
        /// Array items are declared non-nillable, so entries are not written with xsi:nil.
        /// </summary>
        [XmlArrayItem(IsNullable=false)]
        public ExtendedAttribute[] ExtendedAttributes;
        
        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;
        
        [XmlAttributeAttribute()]
        public string Name;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    public class ApplicationType
    {
        /// <summary>
        /// Holds one implementation element. WebService maps to the class above, and Form, Ejb and
        /// Pojo resolve in this namespace. BusinessRule, Script and Xslt come from XPDL22 by alias.
        /// </summary>
        [XmlElement("BusinessRule", typeof(ApplicationTypeBusinessRule))]
        [XmlElement("Form", typeof(ApplicationTypeForm))]
        [XmlElement("WebService", typeof(ApplicationTypeWebService))]
        [XmlElement("Ejb", typeof(ApplicationTypeEjb))]
        [XmlElement("Script", typeof(ApplicationTypeScript))]
        [XmlElement("Pojo", typeof(ApplicationTypePojo))]
        [XmlElement("Xslt", typeof(ApplicationTypeXslt))]
        public object Item;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class Applications
    {
        [XmlElement("Application")]
        public Application[] Application;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class ActualParameters
    {
        /// <summary>
        /// Each parameter is written as its own ActualParameter element holding an expression, in
        /// array order.
        /// </summary>
        [XmlElement("ActualParameter")]
        public ExpressionType[] ActualParameter;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
