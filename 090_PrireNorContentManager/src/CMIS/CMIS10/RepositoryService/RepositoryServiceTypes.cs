// Data types of the CMIS 1.0 web services (OASIS CMIS 1.0 WSDL/XSD, namespaces core/200908 and
// messaging/200908), written in the form wsdl.exe gives them; the generated file of this proxy is
// not in the tree. Only the types and members the content manager uses.
namespace PrireNor.ContentManager.CMIS.CMIS10.RepositoryService {
    using System;

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/")]
    public partial class cmisExtensionType {
        /// <summary>
        /// Collects every child element the server adds to an extension, so vendor data survives
        /// deserialization instead of being dropped.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/")]
    public partial class cmisRepositoryEntryType {
        /// <summary>
        /// repositoryId is the key every other operation takes, and repositoryName is only for
        /// display.
        /// </summary>
        public string repositoryId { get; set; }

        public string repositoryName { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisRepositoryInfoType {
        /// <summary>
        /// repositoryId here should equal the id from getRepositories that was used to request this
        /// info.
        /// </summary>
        public string repositoryId { get; set; }

        public string repositoryName { get; set; }

        public string repositoryDescription { get; set; }

        public string vendorName { get; set; }

        public string productName { get; set; }

        public string productVersion { get; set; }

        /// <summary>
        /// rootFolderId is the object id of the top of the folder tree, the starting point for any
        /// folder walk.
        /// </summary>
        public string rootFolderId { get; set; }

        public string latestChangeLogToken { get; set; }

        public string cmisVersionSupported { get; set; }

        /// <summary>
        /// Elements of the repository info that have no property here, such as its capabilities,
        /// land in this array as raw XML rather than being lost.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisTypeDefinitionType {
        public string id { get; set; }

        public string localName { get; set; }

        public string localNamespace { get; set; }

        public string displayName { get; set; }

        public string queryName { get; set; }

        public string description { get; set; }

        /// <summary>
        /// baseId names the base type this type derives from, and parentId is empty for the base
        /// types themselves.
        /// </summary>
        public string baseId { get; set; }

        public string parentId { get; set; }

        /// <summary>
        /// These are plain bools with no Specified flag, so an element missing from the reply reads
        /// as false and they are always written when serialized.
        /// </summary>
        public bool creatable { get; set; }

        public bool fileable { get; set; }

        public bool queryable { get; set; }

        /// <summary>
        /// The element name chooses the subclass: a propertyStringDefinition element becomes a
        /// cmisPropertyStringDefinitionType and a propertyIdDefinition element a
        /// cmisPropertyIdDefinitionType. Document order is kept in the array, and a caller tells
        /// kinds apart by runtime type or by propertyType.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("propertyBooleanDefinition", typeof(cmisPropertyBooleanDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyIdDefinition", typeof(cmisPropertyIdDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyIntegerDefinition", typeof(cmisPropertyIntegerDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyDateTimeDefinition", typeof(cmisPropertyDateTimeDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyDecimalDefinition", typeof(cmisPropertyDecimalDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyHtmlDefinition", typeof(cmisPropertyHtmlDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyStringDefinition", typeof(cmisPropertyStringDefinitionType))]
        [System.Xml.Serialization.XmlElementAttribute("propertyUriDefinition", typeof(cmisPropertyUriDefinitionType))]
        public cmisPropertyDefinitionType[] Items { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyBooleanDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyIdDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyIntegerDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyDateTimeDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyDecimalDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyHtmlDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyStringDefinitionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisPropertyUriDefinitionType))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyDefinitionType {
        /// <summary>
        /// id is the property definition id that property values refer to through their
        /// propertyDefinitionId.
        /// </summary>
        public string id { get; set; }

        public string localName { get; set; }

        public string localNamespace { get; set; }

        public string displayName { get; set; }

        public string queryName { get; set; }

        public string description { get; set; }

        /// <summary>
        /// propertyType duplicates the kind already given by the subclass, for callers that hold
        /// only the base type.
        /// </summary>
        public enumPropertyType propertyType { get; set; }

        public enumCardinality cardinality { get; set; }

        /// <summary>
        /// updatability says when a value may change. readwrite properties can be set at any time,
        /// whencheckedout ones only on a working copy, oncreate ones only when the object is
        /// created, and readonly ones never by the client.
        /// </summary>
        public enumUpdatability updatability { get; set; }

        /// <summary>
        /// inherited uses the Specified pattern. The serializer writes inherited only when
        /// inheritedSpecified is true, and on reading sets inheritedSpecified to true only if the
        /// element was present, so false with inheritedSpecified false means the server did not
        /// say.
        /// </summary>
        public bool inherited { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inheritedSpecified { get; set; }

        /// <summary>
        /// required, queryable and orderable have no Specified flag, so an absent element reads as
        /// false.
        /// </summary>
        public bool required { get; set; }

        public bool queryable { get; set; }

        public bool orderable { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyBooleanDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyIdDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyIntegerDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyDateTimeDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyDecimalDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyHtmlDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyStringDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public partial class cmisPropertyUriDefinitionType : cmisPropertyDefinitionType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/")]
    public partial class cmisTypeDefinitionListType {
        /// <summary>
        /// The types elements are repeated directly inside the list rather than under a wrapper,
        /// matching XmlElement on an array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("types")]
        public cmisTypeDefinitionType[] types { get; set; }

        /// <summary>
        /// hasMoreItems being true means another page exists past skipCount plus the items
        /// returned, so the caller should raise skipCount by the page size and ask again.
        /// </summary>
        public bool hasMoreItems { get; set; }

        /// <summary>
        /// numItems is the total count as decimal text, kept as a string because xs:integer has no
        /// fixed size. It may be absent when the server does not know the total, so parse only when
        /// it is not null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string numItems { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any { get; set; }

    }

    /// <summary>
    /// XmlSerializer writes and reads these values by member name, so renaming a member changes the
    /// text sent and breaks matching with the server.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public enum enumUpdatability {
        /// <summary>
        /// The @ prefix only escapes the C# keyword; the text on the wire is readonly.
        /// </summary>
        @readonly,
        readwrite,
        whencheckedout,
        oncreate
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public enum enumPropertyType {
        boolean,
        id,
        integer,
        datetime,
        @decimal,
        html,
        @string,
        uri
    }

    /// <summary>
    /// single properties carry one value and multi properties a list, though both arrive as arrays
    /// in the property value types.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://docs.oasis-open.org/ns/cmis/core/200908/")]
    public enum enumCardinality {
        single,
        multi
    }
}
