using System;
using System.Xml.Serialization ;
using System.Collections.Generic ;

// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.bpsim.org/schemas/1.0")]
	public partial class VendorExtension {
		
		/// <summary>
		/// Marked NonSerialized because XmlElement and XmlAttribute are not binary-serializable.
		/// Binary serialization therefore leaves Any and AnyAttr null, while XML serialization
		/// still round-trips them.
		/// </summary>
		[NonSerialized]
		private System.Xml.XmlElement anyField;
		
		private string nameField;
		
		[NonSerialized]
		private System.Xml.XmlAttribute[] anyAttrField;
		
		/// <summary>
		/// Holds one unknown child element from a vendor extension, kept as raw XML.
		/// </summary>
		[System.Xml.Serialization.XmlAnyElementAttribute()]
		public System.Xml.XmlElement Any {
			get {
				return this.anyField;
			}
			set {
				this.anyField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("name")]
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		/// <summary>
		/// Collects every attribute not mapped to a named property, so vendor attributes survive a
		/// read followed by a write.
		/// </summary>
		[System.Xml.Serialization.XmlAnyAttributeAttribute()]
		public System.Xml.XmlAttribute[] AnyAttr {
			get {
				return this.anyAttrField;
			}
			set {
				this.anyAttrField = value;
			}
		}
	}
}
