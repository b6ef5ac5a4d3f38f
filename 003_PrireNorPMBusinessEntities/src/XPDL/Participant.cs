/*
 * Maps an XPDL participant to XML through public fields. Id and Name become attributes, and the
 * other typed fields become child elements. Unknown elements and attributes are captured in Any
 * and AnyAttr, so they are written back on serialization.
 */
using System;  using System.Xml;  using System.Collections;  using System.ComponentModel;  using System.Xml.Serialization;  
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using ExternalReference = PrireNor.PM.BusinessEntities.XPDL22.ExternalReference;
namespace PrireNor.PM.BusinessEntities.XPDL
{   
  [System.Xml.Serialization.XmlRoot(IsNullable=false)]
  public partial class Participant {        
    public ParticipantType ParticipantType;        
    public Description Description;        
    public ExternalReference ExternalReference;    
    /// <summary>
    /// Each extended attribute is written as its own item element inside a wrapper element. Null
    /// entries are skipped rather than written as nil.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]    
    public ExtendedAttribute[] ExtendedAttributes;      
    [System.Xml.Serialization.XmlAnyElementAttribute()]  
    public System.Xml.XmlElement[] Any;        
    /// <summary>
    /// Id is serialized as an XML name token.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]  
    public string Id;        
    [System.Xml.Serialization.XmlAttributeAttribute()]  
    public string Name;        
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]  
    public System.Xml.XmlAttribute[] AnyAttr;    }
}
