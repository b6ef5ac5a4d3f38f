// Data types of the CMIS 1.0 web services (OASIS CMIS 1.0 WSDL/XSD, namespaces core/200908 and
// messaging/200908), written in the form wsdl.exe gives them; the generated file of this proxy is
// not in the tree. Only the types and members the content manager uses.
namespace PrireNor.ContentManager.CMIS.CMIS10.VersioningService {
    using System;

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/")]
    public partial class cmisExtensionType {
        /// <summary>
        /// Any unknown child elements of an extension are kept here as raw XML.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyBoolean))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyId))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyInteger))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyDateTime))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyDecimal))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyHtml))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyUri))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisProperty {
        /// <summary>
        /// propertyDefinitionId and the names below are XML attributes, not elements.
        /// propertyDefinitionId is the key that ties a value to the definition with the same id
        /// from the repository service's type definitions.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string propertyDefinitionId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string localName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string queryName { get; set; }

        /// <summary>
        /// Unrecognised attributes on a property element are kept here rather than discarded.
        /// </summary>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyBoolean : cmisProperty {
        /// <summary>
        /// Values are always an array of repeated value elements, even for single properties: a
        /// single true arrives as an array of length one, and no value elements means the property
        /// has no value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public bool[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyId : cmisProperty {
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public string[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyInteger : cmisProperty {
        /// <summary>
        /// Integers are kept as decimal text because xs:integer is unbounded. A value of 42 arrives
        /// as "42" and must be parsed by the caller into a type large enough.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public string[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyDateTime : cmisProperty {
        /// <summary>
        /// A value element marked nil deserializes as a null entry, so a date list can hold gaps;
        /// the same holds for decimals below.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("value", IsNullable=true)]
        public System.Nullable<System.DateTime>[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyDecimal : cmisProperty {
        [System.Xml.Serialization.XmlElementAttribute("value", IsNullable=true)]
        public System.Nullable<decimal>[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyHtml : cmisProperty {
        /// <summary>
        /// HTML, string and URI values are all carried as plain text, without escaping or checking
        /// beyond what XML itself needs.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public string[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyString : cmisProperty {
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public string[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyUri : cmisProperty {
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public string[] value { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertiesType {
        /// <summary>
        /// The element name chooses the subclass on reading, and the runtime type chooses the
        /// element name on writing: a cmisPropertyString is sent as propertyString. An item whose
        /// type is the bare base cmisProperty has no element name here, so serializing it fails.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("propertyBoolean", typeof(cmisPropertyBoolean))]
        [System.Xml.Serialization.XmlElementAttribute("propertyId", typeof(cmisPropertyId))]
        [System.Xml.Serialization.XmlElementAttribute("propertyInteger", typeof(cmisPropertyInteger))]
        [System.Xml.Serialization.XmlElementAttribute("propertyDateTime", typeof(cmisPropertyDateTime))]
        [System.Xml.Serialization.XmlElementAttribute("propertyDecimal", typeof(cmisPropertyDecimal))]
        [System.Xml.Serialization.XmlElementAttribute("propertyHtml", typeof(cmisPropertyHtml))]
        [System.Xml.Serialization.XmlElementAttribute("propertyString", typeof(cmisPropertyString))]
        [System.Xml.Serialization.XmlElementAttribute("propertyUri", typeof(cmisPropertyUri))]
        public cmisProperty[] Items { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisObjectType {
        public cmisPropertiesType properties { get; set; }

        /// <summary>
        /// Filled only when the request asked for allowable actions; otherwise it stays null.
        /// </summary>
        public cmisAllowableActionsType allowableActions { get; set; }

        /// <summary>
        /// Relationships are themselves objects, so this array can nest further objects in turn.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("relationship")]
        public cmisObjectType[] relationship { get; set; }

        public cmisAccessControlListType acl { get; set; }

        /// <summary>
        /// exactACL uses the Specified pattern: read it only when exactACLSpecified is true, since
        /// false alone cannot tell a reported false from an absent element.
        /// </summary>
        public bool exactACL { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool exactACLSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("rendition")]
        public cmisRenditionType[] rendition { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisAllowableActionsType {
        /// <summary>
        /// Each action flag pairs with a Specified flag. For example, canCheckOut is meaningful
        /// only when canCheckOutSpecified is true, and an unspecified flag means the server did not
        /// report that action, not that it was denied.
        /// </summary>
        public bool canDeleteObject { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canDeleteObjectSpecified { get; set; }

        public bool canUpdateProperties { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canUpdatePropertiesSpecified { get; set; }

        public bool canGetProperties { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canGetPropertiesSpecified { get; set; }

        public bool canGetContentStream { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canGetContentStreamSpecified { get; set; }

        public bool canCheckOut { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canCheckOutSpecified { get; set; }

        public bool canCancelCheckOut { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canCancelCheckOutSpecified { get; set; }

        public bool canCheckIn { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool canCheckInSpecified { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisAccessControlListType {
        /// <summary>
        /// Each entry grants one principal a set of permissions on the object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("permission")]
        public cmisAccessControlEntryType[] permission { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisAccessControlEntryType {
        public cmisAccessControlPrincipalType principal { get; set; }

        /// <summary>
        /// Permission names are plain strings such as cmis:read, compared as text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("permission")]
        public string[] permission { get; set; }

        /// <summary>
        /// direct is true when the entry is set on the object itself and false when it comes from
        /// elsewhere, such as a parent.
        /// </summary>
        public bool direct { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisAccessControlPrincipalType {
        public string principalId { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisRenditionType {
        public string streamId { get; set; }

        public string mimetype { get; set; }

        /// <summary>
        /// length is the rendition size as decimal text, parsed by the caller when needed.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string length { get; set; }

        public string kind { get; set; }

        public string title { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    /// <summary>
    /// Chooses which relationships come back with an object: none, those where it is the source,
    /// those where it is the target, or both.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public enum enumIncludeRelationships {
        none,
        source,
        target,
        both
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/")]
    public partial class cmisContentStreamType {
        /// <summary>
        /// length, when set, is the byte count as decimal text: a 2048-byte stream gives "2048".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string length { get; set; }

        public string mimeType { get; set; }

        public string filename { get; set; }

        /// <summary>
        /// The whole content is held in memory and base64-encoded into the SOAP body, which grows
        /// it by about a third: 3000 bytes become 4000 characters on the wire.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] stream { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }
}
