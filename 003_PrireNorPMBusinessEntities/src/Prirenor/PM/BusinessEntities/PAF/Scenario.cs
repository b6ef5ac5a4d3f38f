/*
 * Holds one scenario's element parameters, calendars, vendor extensions and descriptive attributes
 * for XML serialization, with members marked Cloneable for its CloneableObject base.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlType(Namespace="http://paf/0.3")]
	public class Scenario : CloneableObject<Scenario>
	{
		public Scenario()
		{
		    // The prefix keeps the value a valid xs:ID, which cannot start with a digit as a bare
		    // GUID may. A deserialized scenario gets this Id first and then the one read from the
		    // XML.
		    this.Id = "Scenario_" + System.Guid.NewGuid().ToString();
			this.ElementParameters = new List<ElementParameters>();
			this.Calendar = new List<Calendar>();
			this.VendorExtensions = new List<VendorExtension>();
		}

		[Cloneable]
		public ScenarioParameters ScenarioParameters {get;set;}
		[XmlElement("ElementParameters")]
		[Cloneable(CloneType.CollectionCloneItems)]
		public List<ElementParameters> ElementParameters {get;set;}
		[XmlElement("Calendar")]
		[Cloneable(CloneType.CollectionCloneItems)]
		public List<Calendar> Calendar {get;set;}
		[XmlElement("VendorExtension")]
		[Cloneable(CloneType.CollectionCloneItems)]
		public List<VendorExtension> VendorExtensions {get;set;}

		[XmlAttribute(AttributeName="id",DataType="ID")]
		public string Id {get;set;}
		[XmlAttribute("name")]
		public string Name {get;set;}
		[XmlAttribute("description")]
		public string Description {get;set;}
		[XmlAttribute("author")]
		public string Author {get;set;}
		[XmlAttribute("version")]
		public string Version {get;set;}
		/// <summary>
		/// Inherits and Result are typed as IDREF, so each holds the id of another element in the
		/// same document.
		/// </summary>
		[XmlAttribute(AttributeName="inherits",DataType="IDREF")] 
		public string Inherits {get;set;}
		[XmlAttribute(AttributeName="result",DataType="IDREF")] 
		public string Result {get;set;}
		/// <summary>
		/// DateTime is a value type, so CreatedSpecified and ModifiedSpecified decide whether these
		/// attributes are written at all.
		/// </summary>
		[XmlAttribute("created")]
		public DateTime Created {get;set;}
		[XmlIgnore]
		public bool CreatedSpecified {get;set;}
		[XmlAttribute("modified")]
		public DateTime Modified {get;set;}
		[XmlIgnore]
		public bool ModifiedSpecified {get;set;}

        /// <summary>
        /// Kept only in memory; XmlIgnore keeps it out of the XML.
        /// </summary>
        [XmlIgnore]
        public string SimulationResult { get; set; }
	}
}
