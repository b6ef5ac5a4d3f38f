/*
 * Maps the XPDL participant type element. The Type attribute holds the enum value, while Any and
 * AnyAttr capture unknown child elements and attributes.
 */
using System;  using System.Xml;  using System.Collections;  using System.ComponentModel;  using System.Xml.Serialization;  
namespace PrireNor.PM.BusinessEntities.XPDL
{   
  [System.Xml.Serialization.XmlRoot(IsNullable=false)]
  public partial class ParticipantType {        
    [System.Xml.Serialization.XmlAnyElementAttribute()]  
    public System.Xml.XmlElement[] Any;      
    [System.Xml.Serialization.XmlAttributeAttribute()]  
    public ParticipantTypeType Type;        
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]  
    public System.Xml.XmlAttribute[] AnyAttr;    } 
}
