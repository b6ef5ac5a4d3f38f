using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// ArtifactType specifies the type of an Artifact.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    public enum ArtifactType
    {
        /// <summary>
        /// A type of Artifact which represents information that is directed at a Flow Node.
        /// </summary>
        Association,
        /// <summary>
        /// A type of Artifact which represent descriptive information that is provided for a modeler.
        /// </summary>
        TextAnnotation,
        /// <summary>
        /// A type of Artifact which is an Artifact that provides a visual mechanism to group elements 
        /// received within the same Category inside a Process. 
        /// </summary>
        Group,
        /// <summary>
        /// A type of Artifact which is an Artifact that provides a mechanism to customize 
        /// any element received.
        /// </summary>
        Custom,
        /// <summary>
        /// A type of Artifact which is an Artifact that provides a mechanism to use 
        /// formatted text in any element received.
        /// </summary>
        FormattedText,
        /// <summary>
        /// A type of Artifact which is an Artifact that provides a mechanism to use a header in 
        /// any element received.
        /// </summary>
        Header,
        /// <summary>
        /// A type of Artifact which is an Artifact that provides a mechanism to use an 
        /// image in any element received.
        /// </summary>
        Image
    }
}
