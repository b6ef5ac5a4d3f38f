// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{  
	/// <summary>
	/// XML shape of one element's BPSim parameters. Each parameter group is a child element, and
	/// XmlSerializer omits any group left null, so only filled groups reach the file.
	/// </summary>
	[Serializable]
	[XmlType(Namespace="http://www.bpsim.org/schemas/1.0")]
	public class ElementParameters
	{
		public ElementParameters()
		{
			// Only the two lists are created here, so callers can add properties and vendor
			// extensions right away. The five group properties start null.
			this.InstanceParameters = new List<InstanceParameters>();
			this.VendorExtensions = new List<VendorExtension>();
		}

		[XmlElement("TimeParameters")]
		[Cloneable]
		public TimeParameters TimeParameters
		{
			get;
			set;
		}

		[XmlElement("ControlParameters")]
		[Cloneable]
		public ControlParameters ControlParameters
		{
			get;
			set;
		}

		[Cloneable]
		[XmlElement("ResourceParameters")]
		public ResourceParameters ResourceParameters
		{
			get;
			set;
		}

		[Cloneable]
		[XmlElement("PriorityParameters")]
		public PriorityParameters PriorityParameters
		{
			get;
			set;
		}

		[XmlElement("CostParameters")]
		[Cloneable]
		public CostParameters CostParameters
		{
			get;
			set;
		}

		/// <summary>
		/// With XmlArrayItem and no XmlArray, the items go inside a wrapper element named
		/// InstanceParameters, each as a Property element. VendorExtensions below uses XmlElement
		/// and has no wrapper.
		/// </summary>
		[XmlArrayItem("Property", IsNullable = false)]
		[Cloneable(CloneType.CollectionCloneItems)]
		public List<InstanceParameters>InstanceParameters
		{
			get;
			set;
		}


		[XmlElement("VendorExtension")]
		[Cloneable(CloneType.CollectionCloneItems)]
		public List<VendorExtension> VendorExtensions
		{
			get;
			set;
		}

		[XmlAttribute(AttributeName="id", DataType="ID")]
		public string Id
		{
			get;
			set;
		}

		[XmlAttribute("elementRef")]
		public string ElementRef
		{
			get;
			set;
		}
	}
}
