/*
 * Maps an XPDL package document onto classes for XmlSerializer, with PackageType as the root and
 * one public field per child section, plus page, category and block-activity types. Each class
 * carries Any and AnyAttr arrays that collect elements and attributes no field matches, so a
 * read-then-write keeps them. Value-type attributes are paired with Specified flags that decide
 * whether the attribute is written at all.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    #region PackageType

    /// <summary>
    /// The root element is named Package whatever the class is called; IsNullable false means a
    /// null root is not written as xsi:nil.
    /// </summary>
    [XmlRoot("Package", IsNullable = false)]
    public class PackageType
    {
        /// <summary>
        /// Each public field becomes a child element named after the field, written in declaration
        /// order; a null field is left out of the output.
        /// </summary>
        public PackageHeader PackageHeader;
        public RedefinableHeader RedefinableHeader;
        public ConformanceClass ConformanceClass;
        public Script Script;
        public ExternalPackages ExternalPackages;
        public TypeDeclarations TypeDeclarations;
        public Participants Participants;
        public Applications Applications;
        public DataFields DataFields;
        public PartnerLinkTypes PartnerLinkTypes;
        public Pools Pools;
        public MessageFlows MessageFlows;
        public Associations Associations;
        public Artifacts Artifacts;
        public WorkflowProcesses WorkflowProcesses;

        /// <summary>
        /// Written as an ExtendedAttributes wrapper holding one item element per entry; IsNullable
        /// false means null entries produce no nil item.
        /// </summary>
        [XmlArrayItem(IsNullable = false)]
        public ExtendedAttribute[] ExtendedAttributes;

        /// <summary>
        /// On read, child elements that match no field land here; on write they are emitted again.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [XmlAttribute]
        public string Name;

        /// <remarks/>
        [XmlAttribute]
        public bool MainPackage;

        /// <summary>
        /// XmlSerializer writes MainPackage only when this is true and sets it when the attribute
        /// is read. Without it, a false value could not be told apart from a missing attribute.
        /// </summary>
        [XmlIgnore]
        public bool MainPackageSpecified;

        /// <remarks/>
        [XmlAttribute]
        public bool OnlyOneProcess;

        /// <summary>
        /// Follows the same Specified rule for OnlyOneProcess.
        /// </summary>
        [XmlIgnore]
        public bool OnlyOneProcessSpecified;

        /// <summary>
        /// These are declared after the attribute fields, so as elements they are written after
        /// WorkflowProcesses and ExtendedAttributes.
        /// </summary>
        public Pages Pages;
        public string Language;
        public string QueryLanguage;

        /// <summary>
        /// The serializer neither reads nor writes this flag, so it only lives on the object in
        /// memory.
        /// </summary>
        [XmlIgnore]
        public bool HasUnicodeChars;

        /// <summary>
        /// Attributes on the Package element that match no attribute field are kept here.
        /// </summary>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    #endregion

    #region Pages

    /// <remarks/>
    [Serializable]
    public class Pages
    {
        /// <remarks/>
        [XmlElement("Page")]
        public Page[] Page;

        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    #endregion

    #region Page

    /// <remarks/>
    [Serializable]
    public class Page
    {
        /// <summary>
        /// Every child element of a Page is kept here, since Page maps no child elements of its
        /// own.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAttribute]
        public string Name;

        /// <remarks/>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [XmlAttribute]
        public double Height;

        /// <summary>
        /// Height is written only when this is true. For example, a page with Height 0 and this
        /// flag false gets no Height attribute.
        /// </summary>
        [XmlIgnore]
        public bool HeightSpecified;

        /// <remarks/>
        [XmlAttribute]
        public double Width;

        /// <summary>
        /// Width follows the same rule as Height.
        /// </summary>
        [XmlIgnore]
        public bool WidthSpecified;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    #endregion

    #region Category

    /// <remarks/>
    [Serializable]
    [XmlRoot(IsNullable = false)]
    public class Category
    {
        /// <summary>
        /// Category maps only Id and Name attributes, so every child element is kept here.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [XmlAttribute]
        public string Name;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    #endregion

    #region Categories

    /// <remarks/>
    [XmlRoot(IsNullable = false)]
    public class Categories
    {
        /// <remarks/>
        [XmlElement("Category")]
        public Category[] Category;

        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    #endregion

    #region BlockActivity

    /// <remarks/>
    [XmlRoot(IsNullable = false)]
    public class BlockActivity
    {
        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string ActivitySetId;

        /// <remarks/>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string StartActivityId;

        /// <remarks/>
        [XmlAttribute]
        [DefaultValue(BlockActivityView.COLLAPSED)]
        public BlockActivityView View;

        /// <summary>
        /// Gets or sets any attr.
        /// </summary>
        /// <value>Any attr.</value>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    #endregion
}
