/*
 * Maps an XPDL signal trigger or result: a name, a catch-or-throw attribute, and property
 * expressions each written as a Properties element. Any and AnyAttr hold unknown content.
 */
using System;  using System.Xml;  using System.Collections;  using System.ComponentModel;  using System.Xml.Serialization;  
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
namespace PrireNor.PM.BusinessEntities.XPDL
{   
  [System.Xml.Serialization.XmlRoot(IsNullable=false)]
  public partial class TriggerResultSignal {        
    [System.Xml.Serialization.XmlAttribute]  
    public string Name;        
    /// <summary>
    /// Because of the DefaultValue, XmlSerializer leaves the CatchThrow attribute out when writing
    /// whenever its value equals CATCH.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute] 
    [DefaultValue(TriggerResultSignalCatchThrow.CATCH)]  
    public TriggerResultSignalCatchThrow CatchThrow;          
    [System.Xml.Serialization.XmlElement("Properties")]  
    public ExpressionType[] Properties;      
    [System.Xml.Serialization.XmlAnyElementAttribute()]  
    [System.ComponentModel.DefaultValueAttribute(TriggerResultSignalCatchThrow.CATCH)]  
    public System.Xml.XmlElement[] Any;        
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]  
    public System.Xml.XmlAttribute[] AnyAttr;    } 
}
