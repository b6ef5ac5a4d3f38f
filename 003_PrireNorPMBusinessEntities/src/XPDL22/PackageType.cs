/*
 * Maps the root Package element of an XPDL 2.2 document. It holds header, conformance and script
 * data, package-level declarations such as participants, applications and data fields, and the
 * pools, flows, artifacts and workflow processes, plus id, name and language attributes. Several
 * member types, such as DataFields, Script and Pages, come from the XPDL namespace through the
 * aliases below rather than from XPDL22. Unknown child elements and attributes are kept in Any and
 * AnyAttr. OnlyOneProcess is written only when OnlyOneProcessSpecified is true, following the
 * XmlSerializer Specified convention.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using DataFields = PrireNor.PM.BusinessEntities.XPDL.DataFields;
using ExternalPackages = PrireNor.PM.BusinessEntities.XPDL.ExternalPackages;
using Pages = PrireNor.PM.BusinessEntities.XPDL.Pages;
using PartnerLinkTypes = PrireNor.PM.BusinessEntities.XPDL.PartnerLinkTypes;
using Script = PrireNor.PM.BusinessEntities.XPDL.Script;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// XmlRoot renames the type to Package, so a serialized instance starts with a Package element
    /// in the XPDL 2.2 namespace.
    /// </summary>
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute("Package", Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class PackageType
    {
        #region Public Properties
        /// <summary>
        /// XmlArrayItem writes the list inside an ExtendedAttributes wrapper element, with one
        /// ExtendedAttribute child per entry.
        /// </summary>
        [XmlArrayItemAttribute("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes
        {
            get
            {
                // Created on first read so the getter never returns null; a null given to the
                // setter is replaced by an empty list on the next read.
                if (this._extendedAttributes == null)
                {
                    this._extendedAttributes = new List<ExtendedAttribute>();
                }
                return this._extendedAttributes;
            }
            set
            {
                this._extendedAttributes = value;
            }
        }

        /// <remarks/>
        public PackageHeader PackageHeader;

        /// <remarks/>
        public RedefinableHeader RedefinableHeader;

        /// <remarks/>
        public ConformanceClass ConformanceClass;

        /// <remarks/>
        public Script Script;

        /// <remarks/>
        public ExternalPackages ExternalPackages;

        /// <remarks/>
        public TypeDeclarations TypeDeclarations;

        /// <remarks/>
        public Participants Participants;

        /// <remarks/>
        public Applications Applications;

        /// <remarks/>
        public DataFields DataFields;

        /// <remarks/>
        public PartnerLinkTypes PartnerLinkTypes;

        /// <remarks/>
        public Pages Pages;

        /// <remarks/>
        public GlobalActivities GlobalActivities;

        /// <remarks/>
        public DataStores DataStores;

        /// <remarks/>
        public Pools Pools;

        /// <remarks/>
        public MessageFlows MessageFlows;

        /// <remarks/>
        public Associations Associations;

        /// <remarks/>
        public Artifacts Artifacts;

        /// <remarks/>
        public WorkflowProcesses WorkflowProcesses;

        /// <remarks/>
        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Name;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Language;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string QueryLanguage;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool OnlyOneProcess;

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool OnlyOneProcessSpecified;

        /// <remarks/>
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        #endregion

        #region Member Variables
        /// <summary>
        /// Backing list for ExtendedAttributes.
        /// </summary>
        private List<ExtendedAttribute> _extendedAttributes;
        #endregion
    }
}
